/*
 * Contract for objects that fire an action tagged with a TriggerEventType.
 */
using UnityEngine;

public interface ITrigger
{
    TriggerEventType Event { get; }
    void Trigger();
}
