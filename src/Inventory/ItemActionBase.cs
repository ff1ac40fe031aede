/*
 * Abstract actions tied to an item and to the GameObject using it. MineAction leaves Action empty
 * and takes a Ray in Mine instead.
 */
using UnityEngine;

namespace Inventory {
    [System.Serializable]
    public abstract class ItemActionBase {
        public Item item;
        public GameObject actor;
        public abstract void Action();
    }

    public abstract class PassiveAction:ItemActionBase {
        
    }

    public abstract class MineAction: ItemActionBase {
        public float miningRange;
        public abstract void Mine(Ray value);

        public override void Action () {
            return;
        }
    }
}
