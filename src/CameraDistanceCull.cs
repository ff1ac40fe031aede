/*
 * Each frame writes per-layer cull distances onto the camera, pairing layers and range by index
 * and ignoring extra entries in the longer list.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraDistanceCull : MonoBehaviour {

    public List<LayerMask> layers;

    public List<float> range;

    // Update is called once per frame
    void Update()
    {
        Camera camera = GetComponent<Camera>();
        float[] distances = camera.layerCullDistances;
        for (int i = 0; i < layers.Count && i < range.Count; i++)
        {
            for (int l = 0; l < 32; l++)
            {
                // Every layer bit set in the mask gets that entry's range; when masks overlap,
                // later entries overwrite earlier ones.
                if ((layers[i].value & (1 << l)) != 0)
                    distances[l] = range[i];
            }
        }
        camera.layerCullDistances = distances;
    }
}
