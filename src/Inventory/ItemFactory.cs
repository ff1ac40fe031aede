/*
 * Turns items into category strings and builds new item assets back from a typecode plus such a
 * string. GetType writes Category.Subtype for kinds with an enum subtype and only the category for
 * the rest. Create splits the string, picks a helper by its first token and parses the second
 * token into the matching enum, using a default when it is absent. Each helper creates a
 * ScriptableObject instance and sets its typecode.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Inventory {
    public class ItemPicker:PropertyAttribute {

    }

    [System.Serializable]
    public static class ItemFactory {
        public static string[] Types = { "Resource", "Active", "Passive", "Armor", "Useable", "Miscellaneous" };
        static Dictionary<string,int> counter;
        /// <summary>
        /// None of the item classes shown derive from each other, so the order of the tests does
        /// not change the result. A plain Item or WearableItem gives Unknown.
        /// </summary>
        public static string GetType ( Item item ) {
            if(item is PassiveItem)
                return "Passive";
            if(item is ActiveItem)
                return "Active." + ( item as ActiveItem ).type.ToString ();
            if(item is ArmorItem)
                return "Armor";
            if(item is ResourceItem)
                return "Resource." + ( item as ResourceItem ).type.ToString ();
            if(item is UseableItem)
                return "Useable." + ( item as UseableItem ).type.ToString ();
            if(item is MiscItem)
                return "Miscellaneous";
            return "Unknown";
        }

        public static Item Create(string typename, string type) {
            // The item name is resolved through TypeHelper, which logs and throws for any name
            // that is not registered.
            return Create(Item.TypeHelper.Get(typename), type);
        }

        public static Item Create ( int typecode, string type ) {
            // Any of these separators works, so Active.Pickaxe, Active:Pickaxe and Active_Pickaxe
            // all give the tokens Active and Pickaxe.
            var tokens = type.Split ( '.', ':', ',', ' ', '_' );
            // A missing subtype defaults to Wood, Axe or Food. Torch is an alias for Passive, and
            // an unrecognised first token, including an empty string, returns null.
            switch(tokens[0]) {
                case "Resource":
                    return _createResource(typecode, tokens.Length > 1 ? tokens[1] : ResourceItem.Type.Wood.ToString());
                case "Active":
                    return _createActive(typecode, tokens.Length > 1 ? tokens[1] : ActiveItem.Type.Axe.ToString());
                case "Passive":
                case "Torch":
                    return _createPassive(typecode);
                case "Armor":
                    return _createArmor(typecode);
                case "Useable":
                    return _createUseable(typecode, tokens.Length > 1 ? tokens[1] : UseableItem.Type.Food.ToString());
                case "Miscellaneous":
                    return _createMisc(typecode);
                default:
                    return null;
            }
        }

        static Item _createResource(int typecode, string type) {
            var item = (ResourceItem)ScriptableObject.CreateInstance(typeof(ResourceItem));
            item.typecode = typecode;
            // Enum.Parse is case-sensitive and throws ArgumentException for an unknown subtype
            // name; it also accepts numeric strings.
            item.type = (ResourceItem.Type)System.Enum.Parse(typeof(ResourceItem.Type), type);
            return item;
        }

        static Item _createActive ( int typecode, string type ) {
            var item = (ActiveItem)ScriptableObject.CreateInstance ( typeof ( ActiveItem ) );
            item.typecode = typecode;
            item.type = (ActiveItem.Type)System.Enum.Parse ( typeof ( ActiveItem.Type ), type );
            return item;
        }

        static Item _createPassive ( int typecode ) {
            var item = (PassiveItem)ScriptableObject.CreateInstance ( typeof ( PassiveItem ) );
            item.typecode = typecode;
            return item;
        }

        static Item _createArmor ( int typecode ) {
            var item = (ArmorItem)ScriptableObject.CreateInstance ( typeof ( ArmorItem ) );
            item.typecode = typecode;
            return item;
        }

        static Item _createUseable ( int typecode, string type ) {
            var item = (UseableItem)ScriptableObject.CreateInstance ( typeof ( UseableItem ) );
            item.typecode = typecode;
            item.type = (UseableItem.Type)System.Enum.Parse ( typeof ( UseableItem.Type ), type );
            return item;
        }

        static Item _createMisc ( int typecode ) {
            var item = (MiscItem)ScriptableObject.CreateInstance ( typeof ( MiscItem ) );
            item.typecode = typecode;
            return item;
        }
    }
}
