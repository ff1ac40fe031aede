/*
 * Describes one item kind through its Item object, icon sprite and path, and description text,
 * converting to and from an XML Item element. Import builds the Item through ItemFactory from the
 * name and type attributes and loads the icon at once, while Icon loads it lazily when only the
 * path is set. Name resolves the type code through Item.TypeHelper, which must already be loaded.
 */
using System;
using System.Xml.Linq;
using UnityEngine;

namespace Inventory {
    [Serializable]
    public class ItemData {
        Item item;

        public ItemData ()
        {
            
        }

        public Item Type { 
            get {
                return item;
            }
            set {
                item = value;
            }
        }

        public Sprite icon;
        public String icon_path;
        public String description;

        public Sprite Icon { get 
            {
                // Caches the sprite in icon; a load that throws gives null, and because
                // Resources.Load returns null for a missing sprite, the load is retried on the
                // next read.
                if (icon == null) {
                    try {
                        return icon = Resources.Load<Sprite>(icon_path);
                    }
                    catch (Exception e) {
                        return null;
                    }
                }
                else {
                    return icon;
                }
                
            } }

        public String Name { get 
            {
                // Any exception, including a NullReferenceException when no Item is set, gives an
                // empty string.
                try {
                    return Item.TypeHelper.Get(item.typecode);
                }
                catch (Exception e) {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Private; reached only through the implicit XElement conversion.
        /// </summary>
        XElement Export ()
        {
            XElement element = new XElement ("Item");
            element.RemoveNodes ();

            element.Add (new XAttribute ("name", Name));
            element.Add (new XAttribute ("type", ItemFactory.GetType (Type)));
            element.Add (new XElement ("Icon", icon_path));
            element.Add (new XElement ("Description", description));

            return element;
        }

        public void Import (XElement element)
        {
            Type = ItemFactory.Create (element.Attribute ("name").Value,
                element.Attribute ("type").Value);
            // The path is stored and used for the load in one step, so icon_path always matches
            // the element just read.
            icon = Resources.Load<Sprite>(icon_path = element.Element ("Icon").Value);
            description = element.Element ("Description").Value;
        }

        public static implicit operator XElement (ItemData d)
        {
            return d.Export ();
        }

        public static explicit operator ItemData (XElement d)
        {
            ItemData data = new ItemData ();
            data.Import (d);
            return data;
        }
    }
}
