/*
 * Pushes a value into a named property of this object's MeshRenderer material, choosing the setter
 * according to the configured type.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(MeshRenderer))]
public class ShaderParameterBinder : MonoBehaviour {

    public enum Type
    {
        Float,
        Int,
        Vector4,
        Color
    }

    public string Name;

    public Type type;

    /// <summary>
    /// The value is unboxed with a direct cast, so it must hold exactly the matching type; for
    /// example, a boxed double given for Float throws InvalidCastException.
    /// </summary>
    public object Value {
        set {
            switch (type)
            {
                case Type.Float: GetComponent<MeshRenderer>().material.SetFloat(Name, (float)value); break;
                case Type.Vector4: GetComponent<MeshRenderer>().material.SetVector(Name, (Vector4)value); break;
                case Type.Color: GetComponent<MeshRenderer>().material.SetColor(Name, (Color)value); break;
                case Type.Int:
                // Int, and any value outside the listed cases, falls back to SetInt.
                default:
                    GetComponent<MeshRenderer>().material.SetInt(Name, (int)value); break;
            }
        }
    }
}
