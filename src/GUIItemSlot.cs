/*
 * Displays one inventory Slot. Setting Item looks up the slot's data and fills the caption, icon
 * and count, hiding the caption or count when its flag is off. The slot's button click is
 * forwarded to onClick.
 */
using System.Collections;
using Inventory;
using UnityEngine;
using UnityEngine.UI;

public class GUIItemSlot : MonoBehaviour, IUpdatable
{
	[SerializeField]
	protected Slot item;

	public UnityEngine.Events.UnityEvent onClick;

	public Slot Item
	{
		get { return item; }
		set
		{
			item = value;
			UpdateState();
		}
	}

	
	public Text caption;
	public Text count;
	public Image icon;
	public Button button;
	public Image selected;

	public bool ShowCaption = true;
	public bool ShowCount = true;

	public bool Selected
	{
		get
		{
			return selected.gameObject.activeSelf;
		}
		set
		{
			selected.gameObject.SetActive(value);
		}
	}

	public IUpdatable Parent { get { return null; } set { } }

	
	private void OnEnable()
	{
	}

	private IEnumerator delay_set()
	{
		yield return new WaitForEndOfFrame();
		UpdateState();
	}

	public void UpdateState()
	{
		// item must be set before this runs, because its item code drives the lookup.
		var itemdata = ItemDataManager.self.Library.Get(item.item);
		
		if (ShowCaption) {
			caption.gameObject.SetActive(true);
			caption.text = itemdata.Name;
		} else
			caption.gameObject.SetActive(false);

		icon.sprite = itemdata.icon;

		if (ShowCount) {
			count.gameObject.SetActive(true);
			count.text = item.count.ToString();
		} else
			count.gameObject.SetActive(false);
		
		// Clearing first keeps a single forwarding listener, however often the slot is refreshed.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(onClick.Invoke);
	}
}
