/*
 * Holds a character's quests and gives the journal a live view of them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class QuestActor : MonoBehaviour {
    public List<QuestBase> AssignedQuests;
    public GUIJournal journal;

    public IEnumerable<IQuestInfo> Quests {
        // Cast is deferred, so quests added later through AddQuest appear the next time the
        // journal enumerates.
        get { return AssignedQuests.Cast<IQuestInfo>(); }
    }
	void Start () {
        journal.data = Quests;
	}

    public void AddQuest(QuestBase q) {
        AssignedQuests.Add(q);
    }
}
