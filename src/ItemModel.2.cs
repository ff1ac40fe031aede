using UnityEngine;

[System.Serializable]
public class ItemModel
{
    public string item_name;
    public MaterialPicker model;
    public enum Type
    {
        Onehand,
        Bow,
        Crossbow,
        Torch
    }
    public Type type;
    public int stage;
    public void UpdateState()
    {
        if (model)
        {
            // Stages above 5 spill into the jewel material. Stage 7 gives blade 5 and jewel 2;
            // stage 3 gives blade 3 and jewel 0.
            model.blade_mat = Mathf.Min(stage, 5);
            model.jewel_mat = (stage > 5 ? stage - 5 : 0);
            model.UpdateState();
        }
    }
}
