/*
 * A detail panel for the selected inventory slot, refreshed whenever Selected is set. A null
 * selection hides it. Otherwise it shows the item's name and description and binds the action
 * button to owner.UseAction for the item's type, then refreshes the parent.
 */
using Inventory;
using UnityEngine;
using UnityEngine.UI;

public class GUIInfoBoard : MonoBehaviour, IUpdatable
{
	[SerializeField]
	private Slot selected;

	public Slot Selected
	{
		get { return selected; }
		set
		{
			selected = value;
			UpdateState();
		}
	}

	public Interaction owner;
	public Button action;
	public Text caption;
	public Text info;

	[Header("Sprites for actions")]
	public Sprite eat, build, equip, handle;

	private void Start()
	{
	}

	public IUpdatable Parent { get { return parent; } set { parent = value; } }
	public IUpdatable parent;

	public void UpdateState()
	{
		if (selected == null)
		{
			gameObject.SetActive(false);
			return;
		}
		
		gameObject.SetActive(true);

		// Clearing the listeners first stops repeated refreshes from stacking several UseAction
		// calls on one click.
		action.onClick.RemoveAllListeners();

		var data = ItemDataManager.self.Library.Get(selected.item);
		action.onClick.AddListener(() =>
			{
				owner.UseAction(data.Type);
				if (parent != null)
					parent.UpdateState();
			});

		caption.text = data.Name;

		info.text = data.description; 

		action.gameObject.SetActive(true);
		Item item = ItemDataManager.self.Library.Get(selected.item).Type;
		// Wearable items get the equip icon, food gets the eat icon and other useable items get
		// the build icon. Anything else hides the button.
		if (item is WearableItem)
			action.GetComponent<GUIIconButton>().Item = equip;
		else if ((item as UseableItem) != null)
		{
			if ((item as UseableItem).type == UseableItem.Type.Food)
				action.GetComponent<GUIIconButton>().Item = eat;
			else action.GetComponent<GUIIconButton>().Item = build;
		}
		else
			action.gameObject.SetActive(false);
    }
}
