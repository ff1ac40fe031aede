/*
 * Declares the concrete item kinds. Resource, Useable and Active items carry an enum subtype.
 * Active and Armor items also carry stats and override Export and Import to write and read them as
 * children of a Properties element, while the other kinds keep the base empty Properties.
 */
using UnityEngine;
using System.Xml.Linq;

namespace Inventory {
    [System.Serializable]
    public class ResourceItem:Item {
        public enum Type {
            Wood, Stone, Copper, Iron, Gold, Platinum, Diamond, Emerald, Sapphire, Ruby, Seeds, Branches, Leather
        }
        public Type type;
    }

    [System.Serializable]
    public class UseableItem:Item {
        /// <summary>
        /// The values are explicit, so the number behind each name stays fixed if the members are
        /// reordered.
        /// </summary>
        public enum Type { Food = 16, Building = 32, Floor = 33, Walls = 34, Roof = 35 }
        public Type type;
    }

    [System.Serializable]
    public class MiscItem:Item {

    }

    [System.Serializable]
    public class WearableItem:Item {

    }

    [System.Serializable]
    public class ActiveItem:WearableItem {
        public enum Type { Axe, Pickaxe, Weapon, Ranged }
        public Type type;
        public float Damage;
        public float Efficiency;
        public bool DoubleHanded;

        public override XElement Export() {
            // XElement writes the float and bool values in invariant form, which matches the
            // invariant parsing in Import, so an export reads back unchanged.
            return new XElement("Properties",
                new XElement("Type", type.ToString()),
                new XElement("Damage", Damage),
                new XElement("Efficiency", Efficiency),
                new XElement("DoubleHanded", DoubleHanded));
        }

        public override void Import(XElement e) {
            // A missing child element makes Element return null, and the Value access then throws
            // NullReferenceException.
            type = (Type)System.Enum.Parse(typeof(Type), e.Element("Type").Value);
            Damage = float.Parse(e.Element("Damage").Value, System.Globalization.CultureInfo.InvariantCulture);
            Efficiency = float.Parse(e.Element("Efficiency").Value, System.Globalization.CultureInfo.InvariantCulture);
            DoubleHanded = bool.Parse(e.Element("DoubleHanded").Value);
        }
    }

    [System.Serializable]
    public class ArmorItem:WearableItem {
        public int MaxDurability;
        /// <summary>
        /// ActivatorInventory's HP setter reads this as the percentage of damage that gets through.
        /// </summary>
        public float Protection;

        public override XElement Export() {
            return new XElement("Properties",
                new XElement("MaxDurability", MaxDurability.ToString()),
                new XElement("Protection", Protection));
        }

        public override void Import(XElement e) {
            MaxDurability = int.Parse(e.Element("MaxDurability").Value);
            Protection = float.Parse(e.Element("Protection").Value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    [System.Serializable]
    public class PassiveItem:WearableItem {

    }
}
