/*
 * Panel for taking items out of a container inventory (Owner) into the target object's inventory.
 * Show opens it with a caption and an owner, and the inner GUIInventoryView lists the items and
 * tracks the selection. Grab moves the selected item and GrabAll moves everything. After each
 * transfer and each UpdateState, the owner's ITrigger, when present, is triggered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Inventory;

public class GUIContainerView : MonoBehaviour, IUpdatable
{
    public GUIInventoryView view;

    [SerializeField]
    private UnityEngine.UI.Text caption;

    [SerializeField]
    private GameObject target;

    private IUpdatable parent;

    public string Caption
    {
        get
        {
            return caption.text;
        }

        set
        {
            caption.text = value;
        }
    }

    public IInventoryHolder Owner
    {
        get
        {
            return view.Owner;
        }
        set
        {
            view.Owner = value;
        }
    }

    public IInventoryHolder Target
    {
        get
        {
            // The target object must carry an IInventoryHolder component, looked up on every
            // access.
            return target.GetComponent<IInventoryHolder>();
        }
    }

    public ITrigger OwnerTrigger
    {
        get
        {
            // Owner must be a Component, or this throws.
            return (Owner as Component).GetComponent<ITrigger>();
        }
    }

    public void Show(string caption, IInventoryHolder owner)
    {
        this.view.Parent = this;
        gameObject.SetActive(true);
        Caption = caption;
        Owner = owner;
    }

    private void Awake()
    {
        this.view.Parent = this;
    }

    public IUpdatable Parent
    {
        get
        {
            return parent;
        }

        set
        {
            parent = value;
        }
    }

    public void Grab()
    {
        if (view.Selected != null)
        {
            // The item is added to the target before it is removed from the owner.
            Target.Inv.Add(view.Selected.Item);
            Owner.Inv.Remove(view.Selected.Item);
            if (OwnerTrigger != null)
            {
                OwnerTrigger.Trigger();

            }
        }
    }

    public void GrabAll()
    {
        // The items are copied before the source is cleared; clearing first would leave nothing to
        // copy.
        Target.Inv.AddRange(Owner.Inv);
        Owner.Inv.Clear();
        if (OwnerTrigger != null)
        {
            OwnerTrigger.Trigger();
        }
    }

    public void UpdateState()
    {
        view.UpdateState();
        if (OwnerTrigger != null)
        {
            OwnerTrigger.Trigger();
        }
    }
}
