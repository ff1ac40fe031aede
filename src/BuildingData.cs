using System;
using UnityEngine;

/// <summary>
/// A placed building: its type and pose. The byte form is the type as an int, then position x, y,
/// z, then rotation x, y, z, w, 4 bytes each.
/// </summary>
[Serializable]
public class BuildingData : IZippable {
    public Interaction.BuildingType type;
    public Vector3 position;
    public Quaternion rotation;

    public BuildingData() {
    }

    public BuildingData(Transform t, Interaction.BuildingType type) {
        this.type = type;
        position = t.position;
        rotation = t.rotation;
    }

    public int Size {
        get { return 32; }
    }

    public byte[] zip() {
        byte[] b = new byte[Size];
        BitConverter.GetBytes((int)type).CopyTo(b, 0);
        BitConverter.GetBytes(position.x).CopyTo(b, 4);
        BitConverter.GetBytes(position.y).CopyTo(b, 8);
        BitConverter.GetBytes(position.z).CopyTo(b, 12);
        BitConverter.GetBytes(rotation.x).CopyTo(b, 16);
        BitConverter.GetBytes(rotation.y).CopyTo(b, 20);
        BitConverter.GetBytes(rotation.z).CopyTo(b, 24);
        BitConverter.GetBytes(rotation.w).CopyTo(b, 28);
        return b;
    }

    public void unzip(byte[] b) {
        type = (Interaction.BuildingType)BitConverter.ToInt32(b, 0);
        position = new Vector3(BitConverter.ToSingle(b, 4), BitConverter.ToSingle(b, 8), BitConverter.ToSingle(b, 12));
        rotation = new Quaternion(BitConverter.ToSingle(b, 16), BitConverter.ToSingle(b, 20), BitConverter.ToSingle(b, 24), BitConverter.ToSingle(b, 28));
    }
}
