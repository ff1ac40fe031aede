using UnityEngine;

/// <summary>
/// An animal that chases the player while the player is within range of its BasePoint, bites when
/// close enough, and otherwise walks back to the BasePoint.
/// </summary>
public class NPCController : MonoBehaviour, IDamageable, IDamager {
    public Transform BasePoint;
    public Transform player;
    [SerializeField] float hp = 100f;
    public float maxHP = 100f;
    public float damage = 10f;
    public float speed = 1.5f;
    public float range = 10f;
    public float reach = 1.5f;
    public float biteInterval = 1f;
    private float nextBite;

    public float HP {
        get { return hp; }
        set {
            hp = value;
            if (hp <= 0f)
                Destroy(gameObject);
        }
    }
    public float MaxHP {
        get { return maxHP; }
    }
    public float DamageValue {
        get { return damage; }
        set { damage = value; }
    }

    void Update() {
        if (BasePoint == null || player == null)
            return;
        bool chase = Vector3.Distance(player.position, BasePoint.position) <= range;
        Vector3 pos = transform.position;
        Vector3 goal = chase ? player.position : BasePoint.position;
        Vector3 dir = new Vector3(goal.x, pos.y, goal.z) - pos;
        if (chase && dir.magnitude <= reach) {
            // In reach it stops and bites, at most once per biteInterval.
            if (Time.time >= nextBite) {
                nextBite = Time.time + biteInterval;
                Damager.Spawn(transform, gameObject, reach * 2f);
            }
            return;
        }
        if (dir != Vector3.zero)
            transform.rotation = Quaternion.LookRotation(dir);
        transform.position = Vector3.MoveTowards(pos, pos + dir, speed * Time.deltaTime);
    }
}
