/*
 * Loads the crafting recipe list at Start from the text resource named by Global.CraftingResource,
 * replacing any list set in the inspector. Save can write the list back as XML to the path in
 * Global.Crafting.
 */
using System.Xml.Linq;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Inventory;

namespace Inventory {
    [RequireComponent ( typeof ( ItemDataManager ) )]
    public class CraftingManager:MonoBehaviour {
        public List<CraftRecipe> recipes;

        void Start () {
            Load();
        }

        void Save() {
            XDocument save = new XDocument();
            XElement root = new XElement("Recipes");
            foreach(var r in recipes)
                root.Add((XElement)r);
            save.Add(root);
            save.Save(Global.Crafting);
        }

        void Load() {
            XDocument source = XDocument.Load(new StringReader(Resources.Load<TextAsset>(Global.CraftingResource).text));
            // Each Recipe element goes through CraftRecipe's XElement conversion, so its item
            // names must already be registered in TypeHelper.
            recipes = new List<CraftRecipe>(source.Element("Recipes").Elements().Select(x => (CraftRecipe)x));
        }
    }
}
