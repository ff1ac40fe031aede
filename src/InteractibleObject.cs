/*
 * Base for world objects the player acts on. Activate checks the interaction code, advances stage
 * and reports progress to the actor. Trigger fires the tag event and posts a success message from
 * OnSuccess. Return values are -1 for a rejected code, 0 for progress, and tag_code on completion.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class TriggerEventType : UnityEvent<string>
{
    
}

public class InteractibleObject : MonoBehaviour, ITrigger
{
    public InteractionCode code;
    public string Name;
    public float stage;
    public int tag_code;
    public int level;
    public string triggerTag;
    private TriggerEventType trigger;

    public float toughness = 0.93f;

    public string TriggerTag
    {
        get { return triggerTag; }
        set { triggerTag = value; }
    }

    public TriggerEventType Event
    {
        // The event is created on first access, so callers never get null.
        get { return trigger = trigger ?? new TriggerEventType(); }
    }

    public virtual void Trigger()
    {
        // The event fires only for a non-empty tag that the controller both accepts and completes.
        if(triggerTag != null && triggerTag != string.Empty && TriggerEventController.self.CheckAndComplete(triggerTag))
        {
            Event.Invoke(triggerTag);
        }
        string s = OnSuccess();
        if(s != null && s != string.Empty)
        {
            GUIGlobal.self.eventHappened.Name = s;
        }
    }

    protected virtual string OnSuccess()
    {
        return string.Empty;
    }

    protected void DisplayProgress(Interaction actor)
    {
        actor.progressbar.Name = this.Name;
        // Converts stage from the 0–100 range to the 0–1 range the bar uses.
        actor.progressbar.Value = this.stage * 0.01f;
    }

    public virtual int Activate(Interaction actor, InteractionCode code, float effect)
    {
        if (code != this.code && code != InteractionCode.Any) return -1;
        // With toughness 0.93, the gain per unit of effect is 1.125 at level 0 and 1.055 at level
        // 1. It shrinks toward 0.125 as level rises.
        stage += effect * (0.125f + Mathf.Pow(toughness,level));
        DisplayProgress(actor);
        if (stage > 100f)
        {
            stage = 0;
            level++;
            return this.tag_code;
        }
        return 0;
    }
}
