/*
 * Pushes a hand model's stage into its MaterialPicker; stage 7, for example, gives tier 7, blade 5
 * and jewel 2.
 */
using UnityEngine;

public partial class ItemModel {
	public MaterialPicker model;
	public Type type;
	public int stage;
	public void UpdateState() {
		if(model) {
			model.tier = stage;
			model.Dirty = true;
			model.blade_mat = Mathf.Min(stage, 5);
			model.jewel_mat = (stage > 5 ? stage - 5 : 0);
			model.UpdateState();
		}
	}
	public enum Type {
		Bow,
		Crossbow,
		Onehand,
		Torch
	}
}
