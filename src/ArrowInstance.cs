/*
 * A projectile that Shoot launches along its owner's forward direction. On its first collision it
 * either damages an AttackableObject outside the owner's hierarchy or destroys itself after a
 * delay.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class ArrowInstance : MonoBehaviour
{
    private Interaction owner;

    public float Damage;

    public void Shoot(Interaction owner, float damage)
    {
        this.owner = owner;
        Damage = damage;
        // The force is applied once, scaled by the forward unit vector, so the launch speed
        // depends on the Rigidbody's mass.
        GetComponent<Rigidbody>().AddForce(owner.transform.forward * 2000f);
    }

    public void OnCollisionEnter(Collision collision)
    {
        var ao = collision.collider.GetComponent<AttackableObject>();
        if (ao == null)
        {
            // When the hit object cannot be attacked, the arrow stays for 5.5 seconds. After a
            // successful hit it is removed after 0.5 seconds.
            StartCoroutine(destr(5.5f));
            return;
        }
        // Hits on the shooter's own hierarchy are ignored.
        if(ao.transform.IsChildOf(owner.transform.root))
        {
            return;
        }
        ao.Activate(owner, InteractionCode.None, Damage);
        StartCoroutine(destr(0.5f));
    }

    IEnumerator destr(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }
}
