/*
 * At start, adds an InteractibleResource to every direct child of container, or of this object
 * when none is set, and copies code, tag_code and Name into each.
 */
using UnityEngine;

public class InteractionMaker : MonoBehaviour {
    public Transform container;
    public InteractionCode code;
    public int tag_code;
    public string Name;

	void Start () {
        if (container == null)
            container = transform;
        foreach (Transform t in container) {
            var g = t.gameObject;
            var r = g.AddComponent<InteractibleResource>();
            r.code = code;
            r.tag_code = tag_code;
            r.Name = Name;
        }
	}
}
