/*
 * Tracks an inventory as a map from item type code to count, handed to callers as Slot pairs of
 * item and count. Each add or remove with a nonzero count, and each clear, fires the lazily
 * created onChange event so listeners can refresh after every change. The Slot and range overloads
 * all funnel into the integer Add, Contains and Remove, which hold the counting rules.
 * SlotEnumerator adapts the dictionary for enumeration, and the conversion operators write and
 * read the counts as XML, naming items through Item.TypeHelper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Inventory {
    [Serializable]
    public class Container : IEnumerable<Slot>, ICollection<Slot>, INotifyChanged {
        /// <summary>
        /// Key is the item type code and value its stored count; Remove drops a key once its count
        /// reaches exactly zero.
        /// </summary>
        public Dictionary<int, int> slots;
        public UnityEvent changed;

        public Container ()
        {
            slots = new Dictionary<int, int> ();
            // Reading onChange creates the event; a brand new event has no listeners, so this call
            // notifies nobody.
            onChange.Invoke ();
        }

        public Container (IEnumerable<Slot> c)
        {
            slots = new Dictionary<int, int> ();
            // Each slot goes through Add, so repeated item codes are summed into one entry.
            foreach (var v in c)
                Add (v);
        }

        IEnumerator<Slot>IEnumerable<Slot>.GetEnumerator ()
        {
            return new SlotEnumerator (slots);
        }

        public UnityEvent onChange {
            get {
                // Creates the event on first access, so the changed field can stay null until
                // something reads onChange.
                return changed ?? (changed = new UnityEvent ());
            }
        }

        public void Pop()
        {
            // Removes the whole count of the last pair in dictionary enumeration order; on an
            // empty container Last throws InvalidOperationException.
            var last = slots.ToList().Last();
            Remove(last.Key, last.Value);
        }

        public List<Slot> Slots { get 
            {
                // Builds fresh Slot values in a new list, so editing the list does not touch the
                // container.
                return slots.Select(x => new Slot(x.Key, x.Value)).ToList();
            }
        }

        public void Add (int item, int count)
        {
            // An existing entry is adjusted by count as given, while a new entry is only created
            // for a nonzero count; Add(5, 3) on an empty container stores {5: 3}, and Add(5, 2)
            // then makes it {5: 5}.
            if (slots.ContainsKey (item))
                slots [item] += count;
            else if (count != 0)
                slots [item] = count;
            // A zero count changes nothing and fires no event.
            if (count != 0)
                onChange.Invoke ();
        }

        public bool AddRange (IEnumerable<Slot> range)
        {
            foreach (var slot in range)
                Add (slot);

            return true;
        }

        public bool Contains (int item, int count)
        {
            if (!slots.ContainsKey (item))
                return false;
            // Holding at least count is enough: with {5: 5}, Contains(5, 5) is true and
            // Contains(5, 6) is false.
            if (slots [item] < count)
                return false;
            return true;
        }

        public bool ContainsRange (IEnumerable<Slot> range)
        {
            foreach (var slot in range)
                if (!Contains (slot))
                    return false;
            return true;
        }

        public void Remove (int item, int count)
        {
            // This check runs before any change, so a failed removal leaves the container as it
            // was.
            if (!slots.ContainsKey (item) ||
                slots [item] < count)
                throw new NotEnoughException ("Failed to remove item", item);
            if(count != 0) {
                // The entry is removed only when the subtraction lands exactly on zero; with {5:
                // 5}, Remove(5, 2) leaves {5: 3}, and Remove(5, 3) then deletes key 5.
                if (0 == (slots [item] -= count))
                    slots.Remove (item);
                onChange.Invoke ();
            }
        }

        /// <summary>
        /// With safe false, a NotEnoughException from Remove escapes mid-loop and the removals
        /// already made stay applied.
        /// </summary>
        public bool RemoveRange (IEnumerable<Slot> range, bool safe = true)
        {
            if (safe) {
                // Each slot is checked on its own against current counts, and any failed check
                // returns false before anything is removed.
                if (ContainsRange (range))
                    foreach (var slot in range)
                        Remove(slot);
                else
                    return false;
            } else
                foreach (var slot in range)
                    Remove(slot.item, slot.count);

            return true;
        }

        public int Count {
            get {
                // Counts distinct item codes, not the sum of their quantities.
                return slots.Count;
            }
        }

        public bool IsReadOnly {
            get {
                return false;
            }
        }

        public IEnumerator GetEnumerator ()
        {
            // Routes through the explicit generic method, so both interfaces yield a
            // SlotEnumerator.
            return ((IEnumerable<Slot>)this).GetEnumerator ();
        }

        public void Add (Slot item)
        {
            Add (item.item, item.count);
        }

        public void Clear ()
        {
            slots.Clear ();
            onChange.Invoke ();
        }

        public bool Contains (Slot item)
        {
            return Contains (item.item, item.count);
        }

        public void CopyTo (Slot[] array, int arrayIndex)
        {
            slots.ToArray().Select(x => new Slot(x.Key, x.Value)).ToArray().CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Turns a shortfall into false, as ICollection&lt;Slot&gt;.Remove expects, while the
        /// integer overload throws.
        /// </summary>
        public bool Remove (Slot item)
        {
            try {
                Remove (item.item, item.count);
            } catch (NotEnoughException) {
                return false;
            }
            return true;
        }

        public class SlotEnumerator : IDisposable, IEnumerator, IEnumerator<Slot>  {
            Dictionary<int, int> container;
            /// <summary>
            /// The dictionary enumerator is a struct kept in a mutable field, so MoveNext advances
            /// this stored copy rather than a temporary one.
            /// </summary>
            Dictionary<int, int>.Enumerator current;

            public SlotEnumerator (Dictionary<int, int> container)
            {
                this.container = container;
                this.current = container.GetEnumerator ();
			}

            object IEnumerator.Current {
                get {
                    return new Slot(current.Current.Key, current.Current.Value);
                }
            }

            public Slot Current {
                get {
                    return new Slot(current.Current.Key, current.Current.Value);
                }
            }

            public void Dispose ()
            {
                current.Dispose ();
            }

            public bool MoveNext ()
            {
                return current.MoveNext ();
            }

            public void Reset ()
            {
                // Takes a fresh enumerator from the dictionary rather than resetting the old one.
                current = container.GetEnumerator ();
            }
        }

        public static implicit operator XElement (Container c)
        {
            XElement e = new XElement ("Elements");

            // Each slot becomes an Item child with the count as text and the name and type_code as
            // attributes; {5: 3} gives an Item with text 3 and type_code 5.
            foreach (Slot slot in c)
                e.Add (
                    new XElement ("Item",
                        new XAttribute ("name", Item.TypeHelper.Get (slot.item)),
                        slot.count,
                        new XAttribute ("type_code", slot.item)));

            return e;
        }

        public static explicit operator Container (XElement d)
        {
            var container = new Container ();

            // Reads a child named Elements of d, resolves each type from the name attribute rather
            // than type_code, and parses the count from the element text.
            foreach (var i in d.Element ("Elements").Elements ()) {
                var name = i.Attribute ("name").Value;
                var type = Item.TypeHelper.Get (name);
                container.Add (type, int.Parse (i.Value));
            }

            return container;
        }
    }
}
