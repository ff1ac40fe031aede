/*
 * Rebuilds the equipment panel from an ActivatorInventory. UpdateState clears the left arm, right
 * arm and body containers and drops any equipped item the container no longer holds. InitSlot then
 * spawns one GUIItemSlot for each item still equipped. A double-handed active item fills both arm
 * containers, so the passive item is not shown. The active-slot button shows that item's icon, or
 * the default sprite when nothing is active.
 */
using Inventory;
using UnityEngine;

public class GUIEquipment : MonoBehaviour, IUpdatable
{
	public RectTransform leftArm;

	public RectTransform rightArm;

	public RectTransform body;

	public GUIItemSlot elementTemplate;

	public ActivatorInventory inventory;

	public GUIIconButton activeSlot;

	public Sprite defaultActiveSlot;

	public IUpdatable Parent { get { return null; } set { } }

	private void InitSlot(Transform parent, Item item)
	{
		if (item == null)
			return;
		
		var cell = Instantiate(elementTemplate.gameObject);
		cell.transform.SetParent(parent);

		cell.GetComponent<GUIItemSlot>().Item = new Slot(item);

		// Anchors stretched over the whole parent, with zero offsets, make the cell fill its
		// container exactly.
		var rect = cell.transform as RectTransform;
		rect.anchorMax = Vector2.one;
		rect.anchorMin = Vector2.zero;
		rect.offsetMin = Vector2.zero;
		rect.offsetMax = Vector2.zero;
		
		cell.SetActive(true); 
	}

	public void UpdateState()
	{
		// Destroy takes effect at the end of the frame, so the old children are still present
		// while the new cells are added.
		foreach (Transform t in leftArm)
			Destroy(t.gameObject);
		foreach (Transform t in rightArm)
			Destroy(t.gameObject);
		foreach (Transform t in body)
			Destroy(t.gameObject);

		if (inventory.ActiveSlot != null
		    && !inventory.Inv.Contains(inventory.ActiveSlot.typecode, 1))
			inventory.ActiveSlot = null;

		if (inventory.PassiveSlot != null
		    && !inventory.Inv.Contains(inventory.PassiveSlot.typecode, 1))
			inventory.PassiveSlot = null;

		if (inventory.BodySlot != null
		    && !inventory.Inv.Contains(inventory.BodySlot.typecode, 1))
			inventory.BodySlot = null;

		InitSlot(rightArm, inventory.ActiveSlot);
		if (inventory.ActiveSlot != null && inventory.ActiveSlot.DoubleHanded)
			InitSlot(leftArm, inventory.ActiveSlot);
		else
			InitSlot(leftArm, inventory.PassiveSlot);

		InitSlot(body, inventory.BodySlot);
		

		activeSlot.Item = inventory.ActiveSlot == null ? defaultActiveSlot : ItemDataManager.self.Library.Get(inventory.ActiveSlot.typecode).Icon;
	}
}
