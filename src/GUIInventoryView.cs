/*
 * Lays out the slots of an inventory holder's container as a grid of GUIItemSlot cells, width
 * columns wide. The container comes from the IInventoryHolder component on the owner object, and
 * setting Owner swaps that object and rebuilds. UpdateState subscribes Parent.UpdateState to the
 * container's onChange, sizes the content and deletes the old cells. It then spawns one cell per
 * slot. Clicking a cell sets Selected, which moves the highlight and raises onSelect.
 */
using System;
using Inventory;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GUIInventoryView : MonoBehaviour, IUpdatable
{
	private Inventory.Container Inventory
	{
		get
		{
			IInventoryHolder invowner;
			if (owner != null && (invowner = owner.GetComponent<IInventoryHolder>()) != null)
				return invowner.Inv;
			return null;
		}
	}
	
	public RectTransform container;
	public GUIItemSlot elementTemplate;

	[SerializeField]
	public GameObject owner;
	public IUpdatable parent;

	[Serializable]
	public class OnSelectEventType: UnityEvent<Slot> { } 
	public OnSelectEventType onSelect;

	public IInventoryHolder Owner
	{
		get { return owner.GetComponent<IInventoryHolder>(); }
		set
		{
			try
			{
				// A null value, or one that is not a Component, throws here and leaves owner null.
				owner = (value as Component).gameObject;
			}
			catch (Exception)
			{
				owner = null;
			}
			UpdateState();
		}
	}
	public GUIItemSlot selected;

	public GUIItemSlot Selected
	{
		get { return selected; }
		set
		{
			if (selected == value)
				return;
			
			if (selected)
				selected.Selected = false;
			if (value != null) 
				onSelect.Invoke(value.Item);
			else 
				onSelect.Invoke(null);
			
			selected = value;
			if (selected)
				selected.Selected = true;
		}
	}

	public IUpdatable Parent { get { return parent; } set { parent = value; } }

	private void Start()
	{
		UpdateState();
	}
	
	public int width;
	private int height;

	private void OnRectTransformDimensionsChange()
	{
		if (this.Inventory == null) return;
		// Rows are the slot count divided by width, rounded up: 10 slots over 4 columns gives 2 +
		// 1 = 3 rows. The content is rows times one column width tall, so the cells stay square.
		height = Inventory.Count / width + (Inventory.Count % width == 0 ? 0 : 1);
		container.sizeDelta = new Vector2(1, height * (container.parent as RectTransform).rect.width / width);
	}

	public void UpdateState()
	{
		int currentX = 0, currentY = 0;
		
		if (this.Inventory == null)
			return;
		
		// Removing all listeners before adding Parent's leaves exactly one subscription. Parent
		// must be set, or building this delegate throws.
		this.Inventory.onChange.RemoveAllListeners();
		this.Inventory.onChange.AddListener(Parent.UpdateState);
		
		height = this.Inventory.Count / width + (this.Inventory.Count % width == 0 ? 0 : 1);
		OnRectTransformDimensionsChange();

		Vector2 size = new Vector2((float) 1/width, (float) 1/height);

		foreach (Transform t in container)
			Destroy(t.gameObject);
		
		foreach(Slot item in Inventory)
		{
			if(currentX >= width)
			{
				currentX -= width;
				currentY ++;
			}
		
			var cell = Instantiate(elementTemplate.gameObject);
			cell.SetActive(true);
			var cell_rect = cell.transform as RectTransform;
			cell_rect.SetParent(container);

			cell_rect.anchorMin = new Vector2(size.x * currentX, 1 - size.y * (currentY + 1));
			cell_rect.anchorMax = new Vector2(size.x * (currentX + 1), 1 - size.y * currentY);

			cell_rect.sizeDelta = Vector2.one;

			cell_rect.offsetMax = Vector3.zero;
			cell_rect.offsetMin = Vector3.zero;
			currentX++;
			
			var slot = cell.GetComponent<GUIItemSlot>();
			slot.Item = item;
			slot.onClick.AddListener(() =>
				{
					Selected = slot;
				});
		}
	}
}
