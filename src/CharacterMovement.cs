/*
 * Drives first-person movement on a CharacterController in FixedUpdate. Stick input yaws the body,
 * pitches the child camera and walks relative to facing, unless LookAt has started a timed turn
 * toward a target, which ignores input until it completes. Layer-4 (Water) triggers switch to
 * swimming, where motion follows the camera's full rotation and Jump rises. On land, gravity, a
 * short ground raycast, steep-slope sliding and jumping apply. zSpeed carries vertical speed from
 * one step to the next.
 */
using UnityEngine;
using CnControls;

[RequireComponent(typeof(CharacterController))]
public class CharacterMovement : MonoBehaviour {

    public float Sensitivity = 10.0f;

    public float Speed = 2.0f;

    public float gravity = 50.0f;

    public float swimGravity = 50.0f;

    public float jumpForce = 20.0f;

    public float swimForce = 20.0f;

    public Camera pov;

    private bool free_view = true;

    public bool swim = false;

    private Quaternion current;

    private Quaternion currentPov;

    private Vector3 target;

    private float time;

    public float viewTime;

    [SerializeField]
    private float zSpeed;

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 4)
            swim = true;
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == 4)
            swim = false;
    }

    private void Awake()
    {
        if (pov == null)
        {
            if ((pov = transform.GetComponentInChildren<Camera>()) == null)
            {
                Debug.Log("Camera in CharacterMovement component not found!");
                // Without a camera the component removes itself, since every step reads pov.
                Destroy(this);
            }
        }
    }

    public void LookAt(GameObject position)
    {
        // Saves the start rotations so FixedUpdate can Lerp from them while time runs from 0 to 1
        // over viewTime seconds.
        current = transform.rotation;
        currentPov = pov.transform.localRotation;
        target = position.transform.position;
        free_view = false;
        time = 0;
    }

	void FixedUpdate ()
    {
        float z = 0f;
        float x = 0f;

        if (free_view)
        {
            // Axes are scaled by the physics step here and by Speed when moving, so walking speed
            // is Speed times the axis value per second.
            z = Time.fixedDeltaTime * CnInputManager.GetAxis("Vertical");
            x = Time.fixedDeltaTime * CnInputManager.GetAxis("Horizontal");

            float xAxisValue = Time.fixedDeltaTime * CnInputManager.GetAxis("Pitch");
            float yAxisValue = Time.fixedDeltaTime * CnInputManager.GetAxis("Yaw");

            // Local pitch reads back in 0 to 360, with downward tilt positive, so the clamps below
            // keep the view within 89.9 degrees of level either way.
            float euler = pov.transform.localRotation.eulerAngles.x;
            euler -= Sensitivity * xAxisValue;
            // Example: 300 (60 degrees up) stays; 200 is clamped to 270.1, that is 89.9 degrees
            // up, so the view never flips past vertical.
            if (euler < 270.1f && euler >= 180)
                euler = 270.1f;
            if (euler > 89.9f && euler < 180)
                euler = 89.9f;

            pov.transform.localRotation = Quaternion.Euler(euler, 0f, 0f);
            transform.Rotate(0, Sensitivity * yAxisValue, 0f);
        } else
        {
            // Example: viewTime 0.5 with a 0.02 s step adds 0.04 per step, so the turn completes
            // after about 25 steps.
            time += Time.fixedDeltaTime / viewTime;
            Vector3 difference = target - transform.position;
            Vector3 xzDif = new Vector3(difference.x, 0, difference.z);

            // The target offset is flattened to the ground plane, so the body only turns around
            // the vertical axis.
            transform.rotation = Quaternion.Lerp(current, Quaternion.LookRotation(xzDif, Vector3.up), time);

            difference = target - pov.transform.position;
            xzDif = new Vector3(difference.x, 0, difference.z);
            // Building the look direction from height difference and horizontal distance yields a
            // pure local pitch toward the target.
            pov.transform.localRotation = Quaternion.Lerp(currentPov, Quaternion.LookRotation(new Vector3(0, difference.y, xzDif.magnitude), Vector3.up), time);

            // Lerp clamps time to 1, so the last step lands exactly on the target before input
            // returns.
            if (time > 1) free_view = true;
        }
        

        if (swim)
        {
            // Moving along the camera's rotation lets the player swim up or down by pitching the
            // view; zSpeed comes from the previous step.
            GetComponent<CharacterController>().Move(Speed * (pov.transform.rotation * new Vector3(x, 0, z)) + new Vector3(0, zSpeed * Time.deltaTime, 0));

            // Jump sets a fixed rise speed; otherwise the speed becomes a small sink scaled by
            // swimGravity and the frame time.
            if (CnInputManager.GetButton("Jump"))
                zSpeed = swimForce;
            else
                zSpeed = -swimGravity * Time.deltaTime;
        } else
        {
            zSpeed -= gravity * Time.deltaTime;

            Vector3 slideForce = new Vector3(0, 0, 0);

            RaycastHit hit;

            // A 1-unit ray along the body's down axis detects ground on the Terrain, Default or
            // Buildings layers.
            if(Physics.Raycast(transform.position, -transform.up, out hit, 1, LayerMask.GetMask("Terrain", "Default", "Buildings")))
            {
                // When grounded, a tiny downward speed replaces the accumulated fall speed,
                // keeping the controller pressed to the ground.
                zSpeed = -0.01f;
                // down plus the normal is zero on flat ground and grows with slope: its squared
                // length is 2-2cos(angle), so 45 degrees gives 0.59 (jumping allowed) and 60
                // degrees gives 1.0 (slide).
                Vector3 up = Vector3.down + hit.normal.normalized;
                if (up.sqrMagnitude > 0.7f)
                {
                    // Steep ground pushes the controller downhill and outward along that vector,
                    // and jumping is only possible on walkable ground.
                    slideForce = up * gravity * 0.25f * Time.fixedDeltaTime;
                }
                else if (CnInputManager.GetButton("Jump")) zSpeed = jumpForce;
            }

            var flags = GetComponent<CharacterController>()
                .Move(slideForce + Speed * (transform.rotation * new Vector3(x, 0, z)) + new Vector3(0, zSpeed * Time.deltaTime, 0));

            // Hitting a ceiling replaces any upward speed with a downward one.
            if ((flags & CollisionFlags.Above) != 0)
                zSpeed = -gravity * 0.125f;
        }
    }
}
