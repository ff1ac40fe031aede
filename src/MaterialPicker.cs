/*
 * Sets the main texture of every listed skinned mesh to materials[tier]. Setting Dirty defers the
 * swap to the next Update, which applies it once and clears the flag; NextTier and PreviousTier
 * clamp tier within materials.
 */
using UnityEngine;

public partial class MaterialPicker : MonoBehaviour {
	public Texture2D[] materials;
	internal int tier = 0;
	void Awake() {
		Dirty = false;
	}
	void Update () 
	{	
		if(Dirty) {
			foreach(var o in models) {
				if(o) o.material.mainTexture = materials[tier];
			}
			Dirty = false;
		}
	}
	public void NextTier() {
		tier++;
		if(tier >= materials.Length) tier = materials.Length - 1;
		Dirty = true;
	}
	public void PreviousTier() {
		tier--;
		if(tier < 0) tier = 0;
		Dirty = true;
	}
	public bool Dirty {
		set;
		get;
	}
	public SkinnedMeshRenderer[] models;
}
