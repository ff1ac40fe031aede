using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the buildings the player has placed and stores them in a file under the persistent data
/// path: rebuilt on Start, written on quit.
/// </summary>
public class SaveManager : MonoBehaviour {
    public static SaveManager self;
    public List<BuildingData> buildings = new List<BuildingData>();
    public Interaction player;
    public string fileName = "buildings.sav";

    void Awake() {
        self = this;
    }

    /// <summary>
    /// Reads the file as a run of fixed-size records; a trailing partial record is ignored.
    /// </summary>
    void Start() {
        string path = Path.Combine(Application.persistentDataPath, fileName);
        if (!File.Exists(path))
            return;
        byte[] bytes = File.ReadAllBytes(path);
        int size = new BuildingData().Size;
        for (int i = 0; i + size <= bytes.Length; i += size) {
            byte[] record = new byte[size];
            Array.Copy(bytes, i, record, 0, size);
            BuildingData data = new BuildingData();
            data.unzip(record);
            player.Emplace(data);
            buildings.Add(data);
        }
    }

    void OnApplicationQuit() {
        List<byte> bytes = new List<byte>();
        foreach (var b in buildings)
            bytes.AddRange(b.zip());
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, fileName), bytes.ToArray());
    }

    public void Erase() {
        string path = Path.Combine(Application.persistentDataPath, fileName);
        buildings.Clear();
        if (File.Exists(path))
            File.Delete(path);
    }
}
