/*
 * Shows world objects as markers on a scrollable map. marks holds the tracked transforms, and a
 * holder under content holds their markers in the same order, so mark i matches holder child i.
 * mark_names maps a name to that index. Update repositions and tints every marker from its
 * IMapMarker each frame, and CenterView scrolls the viewport to a mark.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GUIMapView : MonoBehaviour {

	public RectTransform content;
	public List<Transform> marks;
	public ScrollRect viewport;

	private Transform markerObjects;

	public GameObject markerTemplate;

	protected Dictionary<string, int> mark_names = new Dictionary<string, int>();
	public void CenterView(int index)
	{
		// Positions are map coordinates relative to the centre of content. Adding 0.5 makes a mark
		// at the centre give 0.5, the middle of the scroll range.
		Vector2 center = content.rect.center + localPosition(marks[index].position);
		
		viewport.verticalNormalizedPosition = (center.y * 1.2f) / content.rect.height + 0.5f;
		viewport.horizontalNormalizedPosition = (center.x * 1.2f) / content.rect.width + 0.5f;
	}

	public void CenterView(string name)
	{
		if (mark_names.ContainsKey(name))
			CenterView(mark_names[name]);
	}
	
	private Vector2 localPosition(Vector3 worldPosition)
	{
		// World x and z, scaled, become map x and y, and height is ignored: x 100, z 100 maps to
		// 45, 46.
		return new Vector2(worldPosition.x * 0.45f, worldPosition.z * 0.46f);
	}

	void Start () {
	}

	protected Transform MarkerObjects
	{
		// The first access creates the holder and adds a marker for each mark already in the list,
		// so the children stay aligned with marks.
		get {
			if (markerObjects != null)
				return markerObjects;

			markerObjects = new GameObject("MarkersHolder").transform;
			markerObjects.SetParent(content);
			markerObjects.transform.localPosition = Vector3.zero;
			
			foreach (var mark in marks)
				AddMarker(mark);

			return markerObjects;
		}
	}

	void AddMarker(Transform mark)
	{
		if (mark.GetComponent<IMapMarker>() == null)
			return;
		var marker = Instantiate(markerTemplate);
		marker.transform.SetParent(MarkerObjects.transform);
		marker.SetActive(true);
	}
	
	public int AddMark(string name, Transform m)
	{
		var holder = MarkerObjects;
		if (m.GetComponent<IMapMarker>() == null)
			return -1;
		marks.Add(m);
		var marker = Instantiate(markerTemplate);
		marker.transform.SetParent(holder.transform);
		marker.SetActive(true);
		mark_names[name] = marks.Count - 1;
		return marks.Count - 1;
	}

	public void RemoveMark(int index)
	{
		marks.RemoveAt(index);
		try
		{
			// First throws when no name maps to this index, and the empty catch lets unnamed marks
			// still be removed.
			mark_names.Remove(mark_names.First(x => x.Value == index).Key);
		}
		catch
		{
		}
		shiftNames(index);
		Destroy(MarkerObjects.GetChild(index).gameObject);
	}

	/// <summary>
	/// Names of the marks after a removed one move down one index, as the marks do.
	/// </summary>
	void shiftNames(int removed)
	{
		foreach (var key in mark_names.Keys.ToList())
			if (mark_names[key] > removed)
				mark_names[key]--;
	}

	public void RemoveMark(string name)
	{
		if (!mark_names.ContainsKey(name))
			return;
		var visindex = mark_names[name];
		marks.RemoveAt(visindex);
		mark_names.Remove(name);
		shiftNames(visindex);
		Destroy(MarkerObjects.GetChild(visindex).gameObject);
	}

	public void RemoveMark(Transform m)
	{
		var index = marks.IndexOf(m);
		RemoveMark(index);
	}

	public bool ContainsMark(string mark)
	{
		return mark_names.ContainsKey(mark);
	}

	void Update () {
		for (int i = 0; i < marks.Count; i++)
		{
			var comp = marks[i].GetComponent<IMapMarker>();
			var image = MarkerObjects.GetChild(i).GetComponent<Image>();
			if (comp.Icon != null)
				image.sprite = comp.Icon;
			image.color = comp.Color;
			MarkerObjects.GetChild(i).transform.localPosition = localPosition(comp.WorldPosition) + content.rect.center;
		}
	}
}
