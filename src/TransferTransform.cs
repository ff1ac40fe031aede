/*
 * Each frame, copies the target's world position and/or rotation onto this object, depending on
 * which of the two toggles are set.
 */
using UnityEngine;

public class TransferTransform : MonoBehaviour {

    public Transform target;

    public bool position, rotation;

	// Update is called once per frame
	void Update () {
        if (position)
        {
            transform.position = target.position;
        }
        if (rotation)
        {
            transform.rotation = target.rotation;
        }
	}
}
