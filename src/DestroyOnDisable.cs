/*
 * Destroys its whole GameObject when this component or the object is disabled.
 */
using UnityEngine;

public class DestroyOnDisable : MonoBehaviour {
    private void OnDisable()
    {
        Destroy(gameObject);
    }
}
