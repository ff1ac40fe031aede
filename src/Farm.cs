/*
 * A loot container that grows a pumpkin. A coroutine raises stage by 0.01 each second and scales
 * the pumpkin to match, keeping the farm locked until stage reaches 1. Harvesting adds one
 * Pumpkin, opens the container view and restarts growth.
 */
using System.Collections;
using UnityEngine;

public class Farm : InteractibleContainer
{
    public Transform pumpkin;

    protected override void Awake()
    {
        base.Awake();
        StartCoroutine(Growing());
    }

    IEnumerator Growing()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            // The scale is set before the increment, so it lags stage by one tick. Growing from 0
            // to full size takes roughly 100 seconds.
            pumpkin.localScale = new Vector3(stage, stage, stage);
            if (stage < 1f)
            {
                locked = true;
                stage += 0.01f;
            }
            else
            {
                locked = false;
            }
        }
    }

    public override int Activate(Interaction actor, InteractionCode code, float effect)
    {
        if (code != this.code && code != InteractionCode.Any) return -1;
        if (!locked)
        {
            Inv.Add(new Inventory.Slot("Pumpkin", 1));
            actor.containerView.Show(Name, this);
            Trigger();
            locked = true;
            // Setting stage back to 0 while locked makes the growth loop start over on its next
            // tick.
            stage = 0f;
            return this.tag_code;
        }
        return -1;
    }
}
