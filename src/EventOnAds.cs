/*
 * Invokes onEnabledAds once at Start; nothing here invokes onDisabledAds.
 */
using UnityEngine;

public class EventOnAds : MonoBehaviour
{
    public UnityEngine.Events.UnityEvent onEnabledAds;
    public UnityEngine.Events.UnityEvent onDisabledAds;

    // Use this for initialization
    void Start () {
        onEnabledAds.Invoke();
	}
}
