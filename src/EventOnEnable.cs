/*
 * Forwards enabling and disabling of this component or object to the action and disable
 * UnityEvents.
 */
using UnityEngine;

public class EventOnEnable : MonoBehaviour {

    public UnityEngine.Events.UnityEvent action;
    public UnityEngine.Events.UnityEvent disable;

    private void OnEnable()
    {
        action.Invoke();
    }

    private void OnDisable()
    {
        disable.Invoke();
    }
}
