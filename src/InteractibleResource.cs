/// <summary>
/// A gatherable resource that advances like its base class. On each accepted hit it plays sound 0
/// for Wood and sound 1 otherwise. When stage passes 100 it resets stage, raises level and fires
/// Trigger before returning tag_code.
/// </summary>
public class InteractibleResource : InteractibleObject
{
    public override int Activate(Interaction actor, InteractionCode code, float effect)
    {
        if (code != this.code && code != InteractionCode.Any) return -1;
        stage += effect * (0.125f + UnityEngine.Mathf.Pow(toughness, level));
        DisplayProgress(actor);
        if(this.code == InteractionCode.Wood)
        {
            SoundController.self.PlaySound(0);
        }
        else
        {
            SoundController.self.PlaySound(1);
        }

        if(stage > 100f)
        {
            stage = 0;
            level++;
            Trigger();
            return this.tag_code;
        }
        return 0;
    }
}
