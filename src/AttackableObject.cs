/*
 * A matching interaction code lowers the IDamageable's HP, shows the remaining HP as a percentage,
 * and fires Trigger once HP reaches zero.
 */
using UnityEngine;

[RequireComponent(typeof(IDamageable))]
class AttackableObject:InteractibleObject
{
    public override int Activate(Interaction actor, InteractionCode code, float effect)
    {
        if (code != this.code) return -1;
        var d = GetComponent<IDamageable>();
        // With toughness 0.93 and level 0 the multiplier is 0.65 + 1 = 1.65, so an effect of 10
        // removes 16.5 HP.
        d.HP -= effect * (0.65f + Mathf.Pow(this.toughness, level));
        stage = d.HP * 100f / d.MaxHP;
        DisplayProgress(actor);
        if (d.HP <= 0f)
        {
            Trigger();
        }
        return this.tag_code;
    }
}
