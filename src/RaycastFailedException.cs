/*
 * Declares a serializable exception type whose constructors only pass a message, an inner
 * exception or serialization data to Exception.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RaycastFailedException : Exception
{
    public RaycastFailedException() { }
    public RaycastFailedException(string message) : base(message) { }
    public RaycastFailedException(string message, Exception inner) : base(message, inner) { }
    /// <summary>
    /// The runtime calls this constructor when deserializing the exception.
    /// </summary>
    protected RaycastFailedException(
        SerializationInfo info,
        StreamingContext context) : base(info, context) { }
}
