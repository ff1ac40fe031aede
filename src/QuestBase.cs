using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A quest registered with TriggerEventController under its QuestTag. Its condition is met once
/// the player holds every required item.
/// </summary>
public class QuestBase : MonoBehaviour, IQuestInfo {
    public string QuestTag;
    [SerializeField] private string questName;
    [SerializeField] private string description;
    /// <summary>
    /// Optional; quests without a marker show no mark on the map.
    /// </summary>
    [SerializeField] private MapMarker marker;
    public Interaction player;
    public List<Inventory.Slot> required = new List<Inventory.Slot>();
    private bool done;

    void Start() {
        TriggerEventController.self.Register(this);
    }

    public IMapMarker Marker {
        // An unset or destroyed marker reads as null.
        get { return marker ? marker : null; }
    }
    public string Name {
        get { return questName; }
        set { questName = value; }
    }
    public string Description {
        get { return description; }
    }
    public bool Done {
        get { return done; }
        set { done = value; }
    }
    public bool Accomplished {
        get { return done; }
        set { done = value; }
    }
    public bool Condition {
        get { return player.Inv.ContainsRange(required); }
    }
    /// <summary>
    /// Share of the required entries the player holds in full, from 0 to 1.
    /// </summary>
    public float Progress {
        get {
            if (done || required == null || required.Count == 0)
                return 1f;
            return (float)required.Count(x => player.Inv.Contains(x)) / required.Count;
        }
    }
    public string FullName {
        get { return Name + " (" + Mathf.RoundToInt(Progress * 100f) + "%)"; }
    }
}
