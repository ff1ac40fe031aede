/*
 * Switches global fog between an underwater colour and distance and a normal pair. The switch
 * happens when this trigger enters and leaves colliders on layer 4, Unity's built-in Water layer,
 * and Underwater records the current state.
 */
using UnityEngine;

public class CameraTriggerFog : MonoBehaviour
{
    public Camera camera;

    public float fogDistance;

    public Color fogColor;

    public Color preFog;

    public float preDistance;

    public bool Underwater;

    private void Awake()
    {
        // An assigned camera is kept; otherwise this object's Camera is used, then any Camera in
        // the scene.
        if (camera) return;
        if ((camera = GetComponent<Camera>()) == null)
            camera = FindObjectOfType<Camera>();

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 4)
        {
            Underwater = true;
            RenderSettings.fogColor = fogColor;
            RenderSettings.fogEndDistance = fogDistance;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == 4)
        {
            Underwater = false;
            // Restores the inspector values preFog and preDistance, not values read from the fog
            // on entering.
            RenderSettings.fogColor = preFog;
            RenderSettings.fogEndDistance = preDistance;
        }
    }
}
