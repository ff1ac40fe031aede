/*
 * Creates a short-lived damage trigger. Spawn places a trigger box at a transform's position and
 * rotation under the owner. The first IDamageable it overlaps outside the owner's hierarchy loses
 * the owner's IDamager.DamageValue from HP, after which the box is removed. A box that hits
 * nothing destroys itself after two end-of-frame waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(Collider))]
class Damager : MonoBehaviour
{
    public GameObject owner;

    public static void Spawn(Transform position, GameObject owner, float diameter = 1f)
    {
        // A null owner spawns nothing.
        if (owner == null)
        {
            return;
        }

        GameObject ch = new GameObject();
        BoxCollider c = ch.AddComponent<BoxCollider>();
        c.size = new Vector3(diameter, diameter, diameter);
        c.isTrigger = true;
        ch.transform.position = position.position;
        ch.transform.rotation = position.rotation;
        ch.transform.SetParent(owner.transform);

        Damager d = ch.AddComponent<Damager>();
        d.owner = owner;
        owner.SetActive(true);
    }

    /// <summary>
    /// Each enable starts the self-destroy countdown.
    /// </summary>
    public void OnEnable()
    {
        StartCoroutine(DestroySelf());
    }

    IEnumerator DestroySelf()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Destroy(this.gameObject);
    }

    public void OnTriggerStay(Collider other)
    {
        // IsChildOf is also true for the owner itself, so neither the owner nor its children take
        // damage.
        if (other.transform.IsChildOf(owner.transform))
        {
            return;
        }
            IDamageable target;
        if ((target = other.GetComponent<IDamageable>()) != null)
        {
            IDamager o = owner.GetComponent<IDamager>();
            if (o == null)
            {
                // If the owner has no IDamager, nothing is applied and the box waits for its
                // countdown.
                return;
            }

            target.HP -= o.DamageValue;
            // Removes the whole trigger object, so damage lands once and nothing is left under the
            // owner.
            Destroy(this.gameObject);
        }
    }
}
