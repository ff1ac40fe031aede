using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using BT = Interaction.BuildingType;

public class PlayerTests : Play
{
    Vector3 P => level.Player.transform.position;
    static GameObject G(string name) { return Host.Find(name); }
    static float CanBuild(string preview) { return G(preview).GetComponent<Renderer>().material.GetFloat("_CanBuild"); }
    void Build(string item, string at) { Use(item); Cmds("look " + at, "wait 0.6", "tap Commit", "wait 0.1"); }
    float Head { get { var c = level.Player.GetComponent<CharacterController>(); return P.y + c.center.y + c.height / 2; } }

    [Fact]
    public void HungerHealingArmourAndDeath()
    {
        var inv = level.Inventory;
        Cmd("wait 4.9");
        Assert.Equal(100f, inv.Hunger);
        Cmd("wait 0.2");
        Assert.Equal(99f, inv.Hunger);
        Assert.Equal(99f, inv.GUIex.value);
        Level.Set(inv, "hp", 50f);
        Cmd("wait 1");
        Assert.Equal(50f + 5 * 0.99f, inv.HP, 2); // 1 % of hunger every 0.2 s
        Use("LeatherArmor");
        Cmd("tap Close");
        inv.Hunger = 0;
        float hp = inv.HP;
        Cmd("wait 5");
        Assert.Equal(0f, inv.Hunger);
        Assert.Equal(hp - 2.5f, inv.HP, 3); // 5 a tick at hunger 0, Protection 50 halves it
        Assert.Equal(inv.HP, inv.GUIhp.value);
        Assert.False(level.GameOverGUI.activeSelf);
        Level.Set(inv, "hp", 2f);
        Cmd("wait 5");
        Assert.Equal(0f, inv.HP);
        Assert.True(level.GameOverGUI.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HealthCapsArmourOnlyOnDamageAndDeathBelowZero()
    {
        var inv = level.Inventory;
        inv.HP = 150f;
        Assert.Equal(100f, inv.HP);
        inv.HP -= 10f;
        Assert.Equal(90f, inv.HP);
        Use("LeatherArmor");
        Cmd("tap Close");
        Level.Set(inv, "hp", 40f);
        inv.HP += 10f;
        Assert.Equal(50f, inv.HP);
        inv.HP -= 100f;
        Assert.Equal(0f, inv.HP);
        Assert.False(level.GameOverGUI.activeSelf); // exactly 0 is not below 0
        inv.HP -= 1f;
        Assert.True(level.GameOverGUI.activeSelf);
    }

    [Fact]
    public void BuildFloorWallRoofAndFarmFloor()
    {
        Use("WoodFloor");
        Assert.False(level.InventoryGUI.activeSelf);
        Assert.True(level.BuildingGUI.activeSelf);
        Cmds("look BuildSpot", "wait 0.6");
        var preview = G("FloorPreview(Clone)").transform;
        var at = preview.position;
        Assert.Equal((0f, 0f, 0f), (at.x % 1, at.y, at.z % 1)); // snapped on the terrain's top
        Assert.True((at - G("BuildSpot").transform.position).magnitude < 1.5f);
        Assert.Equal(1f, CanBuild("FloorPreview(Clone)"));
        Cmds("axis Pitch 1", "wait 2", "axis Pitch 0"); // the sky: nothing hit
        Assert.Equal(-1000f, preview.position.y);
        Assert.Equal(0f, CanBuild("FloorPreview(Clone)"));
        Cmds("look Farm", "wait 0.6"); // the farm's box is in the way
        Assert.True(preview.position.y > -1);
        Assert.Equal(0f, CanBuild("FloorPreview(Clone)"));
        Cmds("look BuildSpot", "wait 0.6", "tap Commit", "wait 0.1");
        Assert.Equal(at, G("WoodFloorPrefab(Clone)").transform.position);
        Assert.Null(G("FloorPreview(Clone)"));
        Assert.False(level.BuildingGUI.activeSelf);
        Assert.Equal(1, Held("WoodFloor"));

        Use("WoodWall");
        Cmds("look N", "wait 0.6");
        Assert.Equal(G("N").transform.position, G("WallPreview(Clone)").transform.position);
        Assert.Equal(1f, CanBuild("WallPreview(Clone)"));
        Cmds("tap Commit", "wait 0.1");
        Assert.Equal(G("N").transform.position, G("WoodWallPrefab(Clone)").transform.position);
        Assert.Equal(1, Held("WoodWall"));
        var roofPoint = G("Roof").transform.position;
        Build("Roof", "Roof");
        Assert.Equal(roofPoint, G("RoofPrefab(Clone)").transform.position);
        Assert.Equal(0, Held("Roof"));
        Use("FarmFloor");
        Assert.NotNull(G("FarmPreview(Clone)"));
        Cmds("look BuildSpot", "wait 0.6", "tap Commit", "wait 0.1");
        Assert.Equal(at, G("FarmFloorPrefab(Clone)").transform.position);
        Assert.Equal(0, Held("FarmFloor"));

        Use("WoodFloor");
        Cmds("wait 0.1", "tap Abort", "wait 0.1");
        Assert.Null(G("FloorPreview(Clone)"));
        Assert.False(level.BuildingGUI.activeSelf);
        Assert.Equal(1, Held("WoodFloor"));
        Assert.Equal(4, SaveManager.self.buildings.Count);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SavedBuildingsComeBackUntilErased()
    {
        var file = Path.Combine(Application.persistentDataPath, "buildings.sav");
        File.Delete(file);
        Build("WoodFloor", "BuildSpot");
        var floor = G("WoodFloorPrefab(Clone)").transform;
        var (at, turn) = (floor.position, floor.rotation);
        Host.ApplicationQuit();
        Level.Build();
        Host.Step();
        floor = G("WoodFloorPrefab(Clone)").transform;
        Assert.Equal((at, turn), (floor.position, floor.rotation));
        Assert.Equal(10, floor.gameObject.layer);
        Assert.Single(SaveManager.self.buildings);
        Cmd("tap Erase");
        Assert.False(File.Exists(file));
        Assert.Empty(SaveManager.self.buildings);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EachBuildingTypePlacesAndRestoresItsPrefab()
    {
        var d = new BuildingData { type = BT.WallWindowStone, position = new Vector3(1.5f, -2f, 3.25f), rotation = Quaternion.Euler(0f, 90f, 0f) };
        var bytes = d.zip();
        Assert.Equal(32, bytes.Length);
        Assert.Equal(0x25, BitConverter.ToInt32(bytes, 0));
        var back = new BuildingData();
        back.unzip(bytes);
        Assert.Equal((d.type, d.position, d.rotation), (back.type, back.position, back.rotation));

        Build("StoneFloor", "BuildSpot");
        Build("WoodDoor", "E");
        Build("WoodWindow", "S");
        Assert.Equal(new[] { BT.FloorStone, BT.WallDoorWood, BT.WallWindowWood }, SaveManager.self.buildings.Select(b => b.type));
        Assert.Equal(G("E").transform.position, G("WoodDoorPrefab(Clone)").transform.position);
        Assert.Equal(G("S").transform.position, G("WoodWindowPrefab(Clone)").transform.position);

        var all = new[] { (BT.FloorWood, "WoodFloor"), (BT.FloorStone, "StoneFloor"), (BT.FloorFarm, "FarmFloor"), (BT.WallWood, "WoodWall"),
            (BT.WallStone, "StoneWall"), (BT.WallDoorWood, "WoodDoor"), (BT.WallDoorStone, "StoneDoor"), (BT.WallWindowWood, "WoodWindow"),
            (BT.WallWindowStone, "StoneWindow"), (BT.Roof, "Roof") };
        var wrong = all.Where((b, i) =>
        {
            var p = new Vector3(30f + 3 * i, 0f, 30f);
            level.Interaction.Emplace(new BuildingData { type = b.Item1, position = p, rotation = Quaternion.identity });
            var hit = Physics.RaycastAll(p + Vector3.up * 5, Vector3.down, 10f).Select(h => h.collider.gameObject).Where(g => g.transform.parent == null);
            return hit.Single().name != b.Item2 + "Prefab(Clone)";
        }).Select(b => b.Item2).ToList();
        Assert.Empty(wrong);

    }
}
