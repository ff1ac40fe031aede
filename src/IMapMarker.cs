/*
 * Contract for map markers: a world position, a settable tint and an icon sprite.
 */
using UnityEngine;


public interface IMapMarker
{
    Vector3 WorldPosition { get; }
    Color Color { get; set; }
    Sprite Icon { get; }
}
