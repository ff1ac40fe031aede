using UnityEngine;

public class ItemModel {
	public MaterialPicker model;
	public Type type;
	public int stage;
	/// <summary>
	/// Sets the index without clamping, so stage must be below materials.Length.
	/// </summary>
	public void UpdateState() {
		model.i = stage;
		model.Dirty = true;
	}
	public enum Type {
		Bow,
		Crossbow,
		Onehand,
		Torch
	}
}
