/*
 * Contract for objects exposing an inventory Container through a read-only property.
 */
using Inventory;

public interface IInventoryHolder
{

    Container Inv { get;    }
}
