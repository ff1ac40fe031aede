/*
 * Gives the renderer one material per part, blade, jewel and handle, picked from that part's list
 * by its material number and placed at that part's slot index.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Renderer))]
[ExecuteInEditMode]
public partial class MaterialPicker : MonoBehaviour
{
    // Это списки, из которых берутся объекты по переданным номерам материалов (blade_mat и jewel_mat).
    public List<Material> blades;
    public List<Material> jewels;
    public List<Material> handles;
    public int blade_index;
    public int jewel_index;
    public int handle_index;
    public int blade_mat;
    public int jewel_mat;
    public int handle_mat;

    // Use this for initialization
    void Start()
    {
        UpdateState();
    }

    public void UpdateState()
    {
        // Only the three part slots are filled; any other slot of the new array stays null, and a
        // negative index skips its part.
        var mats = new Material[GetComponent<Renderer>().sharedMaterials.Length];

        if (blade_index >= 0)
            mats[blade_index] = blades[Mathf.Min(blade_mat, blades.Count - 1)];
        if (jewel_index >= 0)
            mats[jewel_index] = jewels[Mathf.Min(jewel_mat, jewels.Count - 1)];
        if (handle_index >= 0)
            mats[handle_index] = handles[Mathf.Min(handle_mat, handles.Count - 1)];

        GetComponent<Renderer>().materials = mats;
    }
}
