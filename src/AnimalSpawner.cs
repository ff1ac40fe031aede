/*
 * Keeps at most one spawned animal per spawner. Every five seconds it spawns a random template on
 * the terrain below the spawner when the player is between distance and twice distance away. It
 * destroys the spawned animal once the player is more than twice distance from that animal, which
 * frees the spawner to spawn again.
 */
using UnityEngine;
using System.Collections;

public class AnimalSpawner : MonoBehaviour
{
    public GameObject[] unit_template;

    public GameObject instance;

    public Transform player;

    public float distance;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(DistanceCheck());
    }

    public IEnumerator DistanceCheck()
    {
        while (true)
        {
            yield return new WaitForSeconds(5.0f);

            float dist = 0.0f;

            if (instance == null)
            {
                dist = Vector3.Distance(player.position, transform.position);
                // Example: with distance 20, spawning happens only while the player is 20 to 40
                // units away, so animals never appear right beside the player.
                if (dist < 2 * distance && dist > distance)
                {
                    RaycastHit hit;
                    // Looks for ground up to 10 units straight down on the "Terrain" layer; with
                    // no ground hit, the spawner removes this component, which also ends this
                    // coroutine.
                    if(Physics.Raycast(transform.position, -Vector3.up, out hit, 10f, LayerMask.GetMask("Terrain")))
                    {
                        GameObject g = Instantiate(unit_template[Random.Range(0, unit_template.Length)]);
                        // Lifts the spawn point a thousandth of a unit above the ground hit.
                        g.transform.position = hit.point + new Vector3(0, 0.001f, 0);
                        instance = g;
                        // Each template must carry an NPCController, which receives this spawner's
                        // transform as its base point.
                        instance.GetComponent<NPCController>().BasePoint = transform;
                    } else
                    {
                        Destroy(this);
                    }
                    // Skips the despawn check for the animal created in this same pass.
                    continue;
                }
            }
            if (instance != null && Vector3.Distance(player.position, instance.transform.position) > distance* 2f)
            {
                Destroy(instance);
            }
        }
    }
}
