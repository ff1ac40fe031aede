/*
 * A lootable object whose inventory is built in Awake from the serialized slot list. When
 * unlocked, activating it opens the actor's container view on it and fires Trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractibleContainer : InteractibleObject, IInventoryHolder
{
    public Inventory.Container items;
    public List<Inventory.Slot> _slots;

    public bool locked = true;

    public bool Locked
    {
        get
        {
            return locked;
        }
        set
        {
            locked = value;
        }
    }

    public Inventory.Container Inv
    {
        get { return items; }
    }

    protected virtual void Awake()
    {
        items = new Inventory.Container(_slots);
        _slots.Clear();
        // Awake forces the Loot code, replacing whatever was set in the inspector.
        code = InteractionCode.Loot;
    }

    public override int Activate(Interaction actor, InteractionCode code, float effect)
    {
        if (code != this.code && code != InteractionCode.Any) return -1;
        // locked starts true, so the container stays closed until something clears it. Activation
        // returns -1 both for a wrong code and while locked.
        if (!locked)
        {
            actor.containerView.Show(Name, this);
            Trigger();
            return this.tag_code;
        }
        return -1;
    }
}
