/*
 * One journal row that wraps an IQuestInfo and passes its members through to it. Setting Info to a
 * quest shows the row and copies the quest's name and description into the labels. Setting it to
 * null hides the row. Clicking the attached Button raises onClick with this row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GUIJournalRecord: MonoBehaviour, IQuestInfo
{
	public Image Icon;
	public GameObject selected;
	public Text CaptionLabel;
	public Text DescriptionLabel;

	[Serializable]
	public class OnSelectEventType : UnityEngine.Events.UnityEvent<GUIJournalRecord>
	{
	}
	
	public OnSelectEventType onClick = new OnSelectEventType();

	[SerializeField]

	private IQuestInfo info;
	public string FullName
	{
		get { return Info.FullName; }
	}

	private void Start()
	{
		if (GetComponent<Button>())
			GetComponent<Button>().onClick.AddListener(() =>
			{
				onClick.Invoke(this);
			});
	}
	
	public IQuestInfo Info
	{
		get { return info; }
		set
		{
			info = value;
			if (info != null)
			{
				gameObject.SetActive(true);
				// Name's getter reads the quest while its setter writes the label, so this
				// assignment copies the quest name into CaptionLabel. The next line does the same
				// for the description.
				Name = Name;
				Description = Description;
			} 
			else 
				gameObject.SetActive(false);
		}
	}

	public IMapMarker Marker { get { return info.Marker; } }

	public string Name
	{
		get { return info.Name; }
		set { 
			if (CaptionLabel)
			CaptionLabel.text = value;
		}
	}

	public string Description
	{
		get { return info.Description; }
		set { if (DescriptionLabel)
			DescriptionLabel.text = value; }
	}
	
	public bool Done{
		get {
			return info.Done;
		}
	}
	
	public bool Condition{
		get {
			return true;
		}
	}

	public float Progress {get { return info.Progress; }}
	
	/// <summary>
	/// Accomplish quest.
	/// </summary>
	public bool Accomplished
	{
		get { return Info.Accomplished; }
		set { Info.Accomplished = value; }
	}
}
