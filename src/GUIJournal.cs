/*
 * Lists the quests in data as full-width rows, unfinished ones first, and keeps a map mark for
 * each quest that has a marker. UpdateState clears the info panel and sizes the content to one
 * template row per quest. It then replaces the old rows and wires each row's click to Selected.
 * Selecting a row moves the highlight and shows its quest in the information panel. It also
 * centres the map on the quest's mark, or on the first mark when the quest has none.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GUIJournal : MonoBehaviour, IUpdatable
{
	public RectTransform container;
	public IEnumerable<IQuestInfo> data;
	public GameObject elementTemplate;
	public IUpdatable parent;
	public GUIJournalRecord information;
	public GUIMapView map;
	
	[Header("Icons")]
	public Sprite questUndone;
	public Sprite questDone;

	public IUpdatable Parent { get { return parent; } set { parent = value; } }
	
	public int width;
	private GUIJournalRecord selected;

	private void Start()
	{
	}

	private void SetRowCount(int count)
	{
		// The height is the row count times the template's own height: 5 quests at 40 units gives
		// 200.
		container.sizeDelta = new Vector2(1, count * (elementTemplate.transform as RectTransform).rect.height);
	}
	
	public GUIJournalRecord Selected
	{
		set
		{
			if (selected != null && selected.selected != null)
				selected.selected.gameObject.SetActive(false);
			
			selected = value;
			
			if (selected != null && selected.selected != null)
			{
				selected.selected.gameObject.SetActive(true);
				information.Info = selected.Info;
				if (information.Info.Marker != null)
					map.CenterView(selected.Name);
				else
					map.CenterView(0);
			}
			else if (selected == null)
				information.Info = null;
		}
		get { return selected; }
	}

	public void UpdateState()
	{
		int currentY = 0;
		
		information.Info = null;
		
		if (data == null)
			return;
		int count = data.Count();
		SetRowCount(count);
		{
			Vector2 size = new Vector2(1, (float)1/ count);

			foreach (Transform t in container)
				Destroy(t.gameObject);
			
			// OrderBy on a bool puts false before true, so undone quests come first.
			foreach(var quest in data.OrderBy(x => x.Done))
			{
				var cell = Instantiate(elementTemplate);
				var cell_rect = cell.transform as RectTransform;
				cell_rect.SetParent(container);
				
				cell_rect.anchorMin = new Vector2(0, 1 - size.y * (currentY + 1));
				cell_rect.anchorMax = new Vector2(1, 1 - size.y * currentY);
				
				cell_rect.sizeDelta = Vector2.one;

				cell_rect.offsetMax = Vector3.zero;
				cell_rect.offsetMin = Vector3.zero;

				cell.SetActive(true);
				
				currentY++;

				var comp = cell.GetComponent<GUIJournalRecord>();
				comp.Info = quest;
				comp.Icon.sprite = quest.Done ? questDone : questUndone;

				comp.onClick.AddListener(x =>
				{
					Selected = x;
               });
			
				// Marks are keyed by quest name, so a name already on the map is not added again.
				if (!map.ContainsMark(quest.Name) && quest.Marker != null)
					map.AddMark(quest.Name, (quest.Marker as Component).transform);
			}
		}
	}
}
