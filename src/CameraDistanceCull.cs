using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The layers and range lists pair up by index.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraDistanceCull : MonoBehaviour {

    public List<LayerMask> layers;

    public List<float> range;

    // Update is called once per frame
    void Update()
    {
        
    }
}
