/*
 * Contract for inventory objects that expose a change UnityEvent for listeners to subscribe to.
 */
using UnityEngine.Events;

namespace Inventory 
{
    public interface INotifyChanged
    {
        UnityEvent onChange{get;}
    }
}
