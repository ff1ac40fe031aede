/*
 * Flag values for allowed control axes; Both is Horizontal and Vertical combined (1 | 2).
 */
using UnityEngine;

namespace CnControls
{
    [System.Flags]
    public enum ControlMovementDirection
    {
        Horizontal = 1,
        Vertical = 2,
        Both = 3
    }
}
