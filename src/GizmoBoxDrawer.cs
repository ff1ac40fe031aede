using UnityEngine;

public class GizmoBoxDrawer : MonoBehaviour
{
	public bool drawForward;
	public Color color = Color.red;
    public float size = 5f;

    /// <summary>
    /// The forward line is always green and drawn at 1.5 times the cube size; only the cube uses
    /// the chosen color.
    /// </summary>
    public void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        if(drawForward)
        {
            Gizmos.DrawLine(transform.position, transform.position + transform.forward * 1.5f * size);
        }
        Gizmos.color = color;
        Gizmos.DrawCube(transform.position, new Vector3(size, size, size));        
    }
}
