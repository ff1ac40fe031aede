/*
 * Describes one crafting recipe as a named pair of ingredient and product containers. Craft swaps
 * ingredients for products in a given container, but only when all of them are present. The two
 * conversion operators map a recipe to and from a Recipe XML element, storing item names rather
 * than typecodes through Item.TypeHelper.
 */
using System.Collections.Generic;
using Inventory;
using System.Xml.Linq;
using System.Linq;

namespace Inventory {
    [System.Serializable]
    public class CraftRecipe {
        public string name;
        [UnityEngine.HideInInspector]
        public Container ingredients;
        [UnityEngine.HideInInspector]
        public Container products;

        public CraftRecipe () {
            name = "Default";
            ingredients = new Container();
            products = new Container();
        }

        public CraftRecipe(string n, IEnumerable<Slot> ingr, IEnumerable<Slot> prod) {
            name = n;
            ingredients = new Container(ingr);
            products = new Container(prod);
        }

        /// <summary>
        /// Hashes by name only, so two recipes with the same name hash alike whatever they contain.
        /// </summary>
        public override int GetHashCode () {
            return name.GetHashCode();
        }

        public override string ToString () {
            return "Recipe{" + name + "}";
        }

        public bool Availible ( Container inventory ) {
            return inventory.ContainsRange(ingredients);
        }

        public void Craft ( Container inventory ) {
            if(ingredients == null || products == null)
                return;
            // The presence check comes first, so a container that lacks any ingredient is left
            // untouched and gets no products.
            if(inventory.ContainsRange(ingredients)) {
                inventory.RemoveRange(ingredients, true);
                inventory.AddRange(products);
            }
        }

        public static explicit operator XElement(CraftRecipe recipe) {
            var element = new XElement("Recipe", new XAttribute("name", recipe.name));
            var ingr = new XElement("Ingredients");
            foreach(Slot slot in recipe.ingredients)
                ingr.Add(new XElement("Item", new XAttribute("name", Inventory.Item.TypeHelper.Get(slot.item)), slot.count));
            element.Add(ingr);
            var prod = new XElement("Products");
            foreach(Slot slot in recipe.products)
                prod.Add(new XElement("Item", new XAttribute("name", Inventory.Item.TypeHelper.Get(slot.item)), slot.count));
            element.Add(prod);
            return element;
        }

        /// <summary>
        /// Reads the layout written above. An unknown item name is logged and rethrown by
        /// TypeHelper.Get, and a count that is not a number makes int.Parse throw.
        /// </summary>
        public static implicit operator CraftRecipe(XElement recipe) {
            return new CraftRecipe {
                name = recipe.Attribute("name").Value,
                ingredients = new Container(
                    recipe.Element("Ingredients").Elements().Select(x => new Slot(Inventory.Item.TypeHelper.Get(x.Attribute("name").Value), int.Parse(x.Value)))),
                products = new Container(
                    recipe.Element("Products").Elements().Select(x => new Slot(Inventory.Item.TypeHelper.Get(x.Attribute("name").Value), int.Parse(x.Value))))
            };
        }
    }
}
