/*
 * Pairs an item typecode with a count, and Merge combines two slots of the same typecode into a
 * new one. NotEnoughException carries the item definition looked up in a shared static library.
 */
using System.Collections.Generic;

namespace Inventory {
    [System.Serializable]
    public class Slot {
        public int item;
        public int count;

        public Slot(int item, int count) {
            this.item = item;
            this.count = count;
        }
        public Slot(string item, int count) {
            this.item = Inventory.Item.TypeHelper.Get(item);
            this.count = count;
        }

        /// <summary>
        /// The count defaults to 1, so new Slot(item) stands for a single item.
        /// </summary>
        public Slot(Item item, int count = 1) {
            this.item = item.typecode;
            this.count = count;
        }
        public Slot(KeyValuePair<Item, int> kvp) {
            this.item = kvp.Key.typecode;
            this.count = kvp.Value;
        }

        public override int GetHashCode() {
            return item;
        }

        public Slot Merge(Slot slot) {
            // Returns a new slot and leaves both inputs unchanged: merging 3 of code 7 with 5 of
            // code 7 gives 8 of code 7, while different codes give null.
            if (item == slot.item)
                return new Slot ( item, count + slot.count );
            return null;
        }
    }

    [System.Serializable]
    public class NotEnoughException:System.Exception {
        public Item type;
        public static ItemDataCollection library;

        public NotEnoughException(string what, int item) : base(what) {
            // Uses the static library, which ItemDataManager.Awake sets once Load has built it.
            type = library.Get(item).Type;
        }
    }
}
