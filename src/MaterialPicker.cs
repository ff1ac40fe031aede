using UnityEngine;

public partial class MaterialPicker : MonoBehaviour {
	public Texture2D[] materials;
	internal int i = 0;
	void Awake() {
		Dirty = false;
	}
	/// <summary>
	/// Textures are pushed to the renderers at most once per frame, only after a change.
	/// </summary>
	void Update () 
	{	
		if(Dirty) {
			foreach(var o in models) {
				if(o) o.material.mainTexture = materials[i];
			}
			Dirty = false;
		}
	}
	/// <summary>
	/// The index is clamped to the materials range at both ends.
	/// </summary>
	public void NextTier() {
		i++;
		if(i >= materials.Length) i = materials.Length - 1;
		Dirty = true;
	}
	public void PreviousTier() {
		i--;
		if(i < 0) i = 0;
		Dirty = true;
	}
	public bool Dirty {
		set;
		get;
	}
	public SkinnedMeshRenderer[] models;
}
