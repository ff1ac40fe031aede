/*
 * Singleton that maps trigger codes to quests and marks a quest done when its trigger fires and
 * its condition holds.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerEventController:MonoBehaviour {
    public static TriggerEventController self;
    void Awake() {
        self = this;
    }
    Dictionary<string, QuestBase> quests;
    public Dictionary<string, QuestBase> Quests { get { return quests ?? (quests = new Dictionary<string, QuestBase>()); } }
    public bool CheckAndComplete(string triggerCode) {
        // A code with no registered quest is not gated and returns true.
        if (!Quests.ContainsKey(triggerCode))
            return true;
        if (Quests[triggerCode].Condition)
            return Quests[triggerCode].Done = true;
        return false;
    }
    public bool Check(string triggerCode) {
        if (!Quests.ContainsKey(triggerCode))
            return true;
        return Quests[triggerCode].Condition;
    }


    public void Register(QuestBase quest) {
        // Dictionary.Add throws ArgumentException if another quest already uses the same QuestTag.
        Quests.Add(quest.QuestTag, quest);
    }
}
