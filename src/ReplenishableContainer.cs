/*
 * A container that refills itself. After each wait of between TimePeriod and twice TimePeriod
 * seconds, Items are added back only if the inventory is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReplenishableContainer : InteractibleContainer
{
    public float TimePeriod;
    public List<Inventory.Slot> Items;

    protected override void Awake()
    {
        base.Awake();
        StartCoroutine(Replenish());
    }

    IEnumerator Replenish()
    {
        while(true)
        {
            // With a TimePeriod of 10, each wait lasts between 10 and 20 seconds.
            yield return new WaitForSeconds(TimePeriod + Random.Range(0f, TimePeriod));
            if(Inv.Count == 0)
            {
                Inv.AddRange(Items);
            }
        }
    }
}
