/*
 * Exposes a serialized color and sprite, plus this object's current position, for the map-marker
 * interface. The color can be changed at runtime; the icon cannot.
 */
using UnityEngine;

public class MapMarker : MonoBehaviour, IMapMarker {
    [SerializeField]
    private Color color;
    [SerializeField]
    private Sprite sprite;

    #region IMapMarker implemented

    public Color Color {
        get { return color; }
        set { color = value; }
    }
    public Sprite Icon {
        get { return sprite; }
    }
    public Vector3 WorldPosition {
        get { return transform.position; }
    }

    #endregion
}
