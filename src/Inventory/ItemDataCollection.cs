/*
 * Indexes ItemData entries by item name and converts the whole set to and from an ItemsDescription
 * XML element. The integer lookup maps a type code to its name through Item.TypeHelper before
 * reading the dictionary, so that mapping must agree with the names the entries were stored under.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

namespace Inventory {
    [Serializable]
    public class ItemDataCollection : IEnumerable, IEnumerable<KeyValuePair<string, ItemData>> {
        public Dictionary<string, ItemData> items = new Dictionary<string, ItemData> ();

        public ItemDataCollection ()
        {
            items = new Dictionary<string, ItemData> ();
        }

        public ItemDataCollection (IEnumerable<ItemData> data)
        {
            // Relies on the field initializer for the dictionary; a later entry with the same Name
            // replaces the earlier one.
            foreach (var d in data)
                items [d.Name] = d;
        }
        IEnumerator IEnumerable.GetEnumerator ()
        {
            return items.GetEnumerator ();
        }

        public IEnumerator<KeyValuePair<string, ItemData>> GetEnumerator ()
        {
            return items.GetEnumerator ();
        }

        /// <summary>
        /// A missing name throws KeyNotFoundException rather than returning null.
        /// </summary>
        public Item this [string s] { get { return items [s].Type; } }
        public ItemData Get (int i)
        {
            return items [Item.TypeHelper.Get (i)];
        }

        public static explicit operator XElement (ItemDataCollection d)
        {
            var full_collection = new XElement ("ItemsDescription");

            foreach (var datum in d.items) {
                full_collection.Add ((XElement)datum.Value);
            }

            return full_collection;
        }

        public static implicit operator ItemDataCollection (XElement d)
        {
            var full_collection = new ItemDataCollection ();

            // Expects d to contain an ItemsDescription child, so the parent element is passed in,
            // not that node itself.
            foreach (var xdatum in d.Element ("ItemsDescription").Elements()) {
                ItemData datum = (ItemData)xdatum;
                full_collection.items [datum.Name] = datum;
            }

            return full_collection;
        }
    }

}
