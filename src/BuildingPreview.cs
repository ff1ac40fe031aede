/*
 * Each physics step tests whether the preview's box overlaps any non-trigger collider on the
 * unmasked layers. Both that test and the externally set flag must pass for the material's
 * _CanBuild to be 1.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
[RequireComponent(typeof(BoxCollider))]
public class BuildingPreview : MonoBehaviour
{
    private bool canBuild;

    public bool CanBuild
    {
        get { return canBuild && test; }
        set { canBuild = value; }
    }

    private bool test;

    public void FixedUpdate()
    {
        var b = GetComponent<BoxCollider>();
        // ~0x300 clears bits 8 and 9, so layers 8 and 9 are left out of the overlap test.
        var lMask = ~0x300;
        test = !Physics.CheckBox(b.transform.position + b.center, b.size * 0.5f, b.transform.rotation, lMask, QueryTriggerInteraction.Ignore);
        GetComponent<Renderer>().material.SetFloat("_CanBuild", CanBuild ? 1f : 0f);
    }
}
