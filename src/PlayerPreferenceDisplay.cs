/*
 * Initiate reads a float from PlayerPrefs under playerPreferenceKeyName, falling back to
 * defaultValue when the key is absent, and passes it to the target event. Target creates the event
 * on first access when it is missing.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class PlayerPreferenceDisplay : MonoBehaviour
{
    [Serializable]
    public class FloatTarget : UnityEvent<float> { }

    public string playerPreferenceKeyName;

    public float defaultValue;

    public FloatTarget target;

    public FloatTarget Target
    {
        get
        {
            return target == null? target = new FloatTarget() : target;
        }
    }

    public void Initiate()
    {
        target.Invoke(PlayerPrefs.GetFloat(playerPreferenceKeyName, defaultValue));
    }
}
