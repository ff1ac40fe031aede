/*
 * A dialogue object. Awake sets the Talk code, and Activate opens the actor's dialog window on it,
 * passing whether the OK choice is allowed.
 */
using UnityEngine;

/// <summary>
/// A marker attribute for the flags field below; it carries no data.
/// </summary>
public class EnumFlagsAttribute : PropertyAttribute { }

public class TalkableObject : InteractibleObject
{
    [SerializeField]
    private string message;
    [EnumFlags]
    public TalkActions actions;

    public string Message
    {
        get { return message; }
        set { message = value; }
    }

    public bool AllowOk
    {
        get
        {
            // With no tag, OK is always allowed. Otherwise the controller's Check decides, without
            // completing the tag the way Trigger does.
            if(triggerTag != null && triggerTag != string.Empty)
            {
                return TriggerEventController.self.Check(triggerTag);
            }
            return true;
        }
    }

    public override void Trigger()
    {
        base.Trigger();
    }

    private void Awake()
    {
        code = InteractionCode.Talk;
    }

    public override int Activate(Interaction actor, InteractionCode code, float effect)
    {
        if (code != this.code && code != InteractionCode.Any) return -1;
        actor.dialogWindow.Show(AllowOk, this);
        // Every accepted activation returns tag_code, with no progress stage.
        return this.tag_code;
    }
}
