/*
 * Checks the player side of the example level: hunger and its effect on health, armour, death and
 * the game-over screen, building previews and placement, saved buildings, and walking, turning,
 * looking, jumping, sliding and swimming. Each test starts from a freshly built level through Play
 * and drives it with text commands such as "axis Pitch 1", "look Farm" or "wait 0.6". Positions,
 * meter values and widget states are then read back and compared with the expected numbers.
 */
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
    /// <summary>
    /// The preview's material float _CanBuild reads 1 where placement is allowed and 0 where it is
    /// not.
    /// </summary>
    static float CanBuild(string preview) { return G(preview).GetComponent<Renderer>().material.GetFloat("_CanBuild"); }
    /// <summary>
    /// One whole placement: use the item, aim at a named target, give the preview 0.6 s to settle,
    /// then commit.
    /// </summary>
    void Build(string item, string at) { Use(item); Cmds("look " + at, "wait 0.6", "tap Commit", "wait 0.1"); }
    /// <summary>
    /// The top of the character's capsule in world y: its position plus the controller's centre
    /// height plus half its height.
    /// </summary>
    float Head { get { var c = level.Player.GetComponent<CharacterController>(); return P.y + c.center.y + c.height / 2; } }

    [Fact]
    public void HungerHealingArmourAndDeath()
    {
        var inv = level.Inventory;
        // Hunger first drops between 4.9 s and 5.1 s, from 100 to 99, and the hunger slider
        // mirrors it.
        Cmd("wait 4.9");
        Assert.Equal(100f, inv.Hunger);
        Cmd("wait 0.2");
        Assert.Equal(99f, inv.Hunger);
        Assert.Equal(99f, inv.GUIex.value);
        // Level.Set writes the private hp field directly, past the HP setter's cap and armour.
        Level.Set(inv, "hp", 50f);
        Cmd("wait 1");
        // Worked: 5 ticks in 1 s, each healing 0.99 at hunger 99, adds 4.95.
        Assert.Equal(50f + 5 * 0.99f, inv.HP, 2); // 1 % of hunger every 0.2 s
        Use("LeatherArmor");
        Cmd("tap Close");
        inv.Hunger = 0;
        // HP is captured after the armour is on, so only the starving damage is measured.
        float hp = inv.HP;
        Cmd("wait 5");
        Assert.Equal(0f, inv.Hunger);
        Assert.Equal(hp - 2.5f, inv.HP, 3); // 5 a tick at hunger 0, Protection 50 halves it
        Assert.Equal(inv.HP, inv.GUIhp.value);
        Assert.False(level.GameOverGUI.activeSelf);
        // Starting at 2, five seconds of starving take HP below zero: it reads 0 and the game-over
        // screen opens.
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
        // The setter caps health at 100.
        inv.HP = 150f;
        Assert.Equal(100f, inv.HP);
        inv.HP -= 10f;
        Assert.Equal(90f, inv.HP);
        Use("LeatherArmor");
        Cmd("tap Close");
        Level.Set(inv, "hp", 40f);
        // Healing is not reduced by armour: 40 plus 10 gives 50.
        inv.HP += 10f;
        Assert.Equal(50f, inv.HP);
        // Damage is halved by the armour: 50 minus half of 100 is exactly 0.
        inv.HP -= 100f;
        Assert.Equal(0f, inv.HP);
        Assert.False(level.GameOverGUI.activeSelf); // exactly 0 is not below 0
        // Half of 1 takes HP to -0.5, below zero, which triggers game over while HP still reads 0.
        inv.HP -= 1f;
        Assert.True(level.GameOverGUI.activeSelf);
    }

    [Fact]
    public void BuildFloorWallRoofAndFarmFloor()
    {
        // Using a building item swaps the inventory screen for the building screen.
        Use("WoodFloor");
        Assert.False(level.InventoryGUI.activeSelf);
        Assert.True(level.BuildingGUI.activeSelf);
        Cmds("look BuildSpot", "wait 0.6");
        var preview = G("FloorPreview(Clone)").transform;
        var at = preview.position;
        // Snapping leaves whole-number x and z and puts y at 0.
        Assert.Equal((0f, 0f, 0f), (at.x % 1, at.y, at.z % 1)); // snapped on the terrain's top
        Assert.True((at - G("BuildSpot").transform.position).magnitude < 1.5f);
        Assert.Equal(1f, CanBuild("FloorPreview(Clone)"));
        Cmds("axis Pitch 1", "wait 2", "axis Pitch 0"); // the sky: nothing hit
        // With nothing hit, the preview is parked at y -1000 and marked unbuildable.
        Assert.Equal(-1000f, preview.position.y);
        Assert.Equal(0f, CanBuild("FloorPreview(Clone)"));
        Cmds("look Farm", "wait 0.6"); // the farm's box is in the way
        Assert.True(preview.position.y > -1);
        Assert.Equal(0f, CanBuild("FloorPreview(Clone)"));
        Cmds("look BuildSpot", "wait 0.6", "tap Commit", "wait 0.1");
        // Commit places the real prefab at the snapped spot, removes the preview, closes the
        // building screen and uses one WoodFloor, leaving one.
        Assert.Equal(at, G("WoodFloorPrefab(Clone)").transform.position);
        Assert.Null(G("FloorPreview(Clone)"));
        Assert.False(level.BuildingGUI.activeSelf);
        Assert.Equal(1, Held("WoodFloor"));

        Use("WoodWall");
        Cmds("look N", "wait 0.6");
        // Walls snap onto the position of the anchor object they are aimed at, here N.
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
        // The farm floor is placed on the same spot as the wood floor, at the same snapped
        // position.
        Cmds("look BuildSpot", "wait 0.6", "tap Commit", "wait 0.1");
        Assert.Equal(at, G("FarmFloorPrefab(Clone)").transform.position);
        Assert.Equal(0, Held("FarmFloor"));

        Use("WoodFloor");
        // Abort removes the preview, closes the screen and keeps the item.
        Cmds("wait 0.1", "tap Abort", "wait 0.1");
        Assert.Null(G("FloorPreview(Clone)"));
        Assert.False(level.BuildingGUI.activeSelf);
        Assert.Equal(1, Held("WoodFloor"));
        // The floor, wall, roof and farm floor are saved; the aborted session adds nothing.
        Assert.Equal(4, SaveManager.self.buildings.Count);
        for (int session = 0; session < 2; session++) // the action button aborts each session, not only the first
        {
            Use("WoodFloor");
            // Pressing Action while aiming at the chest ends the session and does not open the
            // chest's container screen.
            Cmds("look Chest", "wait 0.6", "tap Action", "wait 0.1");
            Assert.Null(G("FloorPreview(Clone)"));
            Assert.False(level.ContainerGUI.activeSelf);
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SavedBuildingsComeBackUntilErased()
    {
        // The save file is deleted and the list cleared, so only this test's floor is saved.
        var file = Path.Combine(Application.persistentDataPath, "buildings.sav");
        File.Delete(file);
        SaveManager.self.buildings.Clear();
        Build("WoodFloor", "BuildSpot");
        var floor = G("WoodFloorPrefab(Clone)").transform;
        var (at, turn) = (floor.position, floor.rotation);
        // Quitting writes the save, and the rebuilt level brings the floor back with the same
        // position, rotation and layer 10.
        Host.ApplicationQuit();
        Level.Build();
        Host.Step();
        floor = G("WoodFloorPrefab(Clone)").transform;
        Assert.Equal((at, turn), (floor.position, floor.rotation));
        Assert.Equal(10, floor.gameObject.layer);
        Assert.Single(SaveManager.self.buildings);
        // Erase deletes the file and empties the list.
        Cmd("tap Erase");
        Assert.False(File.Exists(file));
        Assert.Empty(SaveManager.self.buildings);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EachBuildingTypePlacesAndRestoresItsPrefab()
    {
        var d = new BuildingData { type = BT.WallWindowStone, position = new Vector3(1.5f, -2f, 3.25f), rotation = Quaternion.Euler(0f, 90f, 0f) };
        // Packing takes 32 bytes, and unpacking restores type, position and rotation exactly.
        var bytes = d.zip();
        Assert.Equal(32, bytes.Length);
        Assert.Equal(0x25, BitConverter.ToInt32(bytes, 0));
        var back = new BuildingData();
        back.unzip(bytes);
        Assert.Equal((d.type, d.position, d.rotation), (back.type, back.position, back.rotation));

        Build("StoneFloor", "BuildSpot");
        Build("StoneDoor", "S");
        Build("WoodWindow", "N");
        // The saved list keeps the order in which things were built.
        Assert.Equal(new[] { BT.FloorStone, BT.WallDoorStone, BT.WallWindowWood }, SaveManager.self.buildings.Select(b => b.type));
        Assert.Equal(G("S").transform.position, G("StoneDoorPrefab(Clone)").transform.position);
        Assert.Equal(G("N").transform.position, G("WoodWindowPrefab(Clone)").transform.position);

        var all = new[] { (BT.FloorWood, "WoodFloor"), (BT.FloorStone, "StoneFloor"), (BT.FloorFarm, "FarmFloor"), (BT.WallWood, "WoodWall"),
            (BT.WallStone, "StoneWall"), (BT.WallDoorWood, "WoodDoor"), (BT.WallDoorStone, "StoneDoor"), (BT.WallWindowWood, "WoodWindow"),
            (BT.WallWindowStone, "StoneWindow"), (BT.Roof, "Roof") };
        // Each type is placed at its own spot, 3 units apart along x at z 30. A ray cast down from
        // 5 above for 4.9 then keeps only root objects, and exactly one hit must be named after
        // the item's prefab. Single throws on zero or several hits. Mismatches are collected so
        // that one failure lists every wrong type.
        var wrong = all.Where((b, i) =>
        {
            var p = new Vector3(30f + 3 * i, 0f, 30f);
            level.Interaction.Emplace(new BuildingData { type = b.Item1, position = p, rotation = Quaternion.identity });
            var hit = Physics.RaycastAll(p + Vector3.up * 5, Vector3.down, 4.9f).Select(h => h.collider.gameObject).Where(g => g.transform.parent == null);
            return hit.Single().name != b.Item2 + "Prefab(Clone)";
        }).Select(b => b.Item2).ToList();
        Assert.Empty(wrong);
    }

    [Fact]
    public void WalkTurnPitchLookJumpAndFall()
    {
        var eyes = level.Eyes.transform;
        // Yaw 3 held for 1 s turns the body to about 180 degrees.
        Cmds("axis Yaw 3", "wait 1", "axis Yaw 0");
        Assert.InRange(level.Player.transform.eulerAngles.y, 178f, 182f);
        Cmds("axis Vertical 1", "wait 1", "axis Vertical 0");
        // Now facing -z, the player moves 3 units in 1 s and stands at y 0.92.
        Assert.Equal((0f, 0.92f, -3f), (MathF.Round(P.x, 1), MathF.Round(P.y, 2), MathF.Round(P.z, 1)));
        Cmds("axis Horizontal 1", "wait 1", "axis Horizontal 0");
        // Horizontal strafes to the side: 3 units to x -3 in 1 s.
        Assert.Equal((-3f, -3f), (MathF.Round(P.x, 1), MathF.Round(P.z, 1)));
        foreach (var pitch in new[] { 1, -1 })
        {
            // Pitch held for 4 s stops at about 90 degrees from the body's forward, up for 1 and
            // down for -1.
            Cmds("axis Pitch " + pitch, "wait 4");
            Assert.InRange(Vector3.Angle(eyes.forward, level.Player.transform.forward), 89f, 90f);
            Assert.Equal(pitch, Math.Sign(eyes.forward.y));
        }
        // Turning toward a looked-at target is gradual: after 0.25 s the body is still 20 to 100
        // degrees off, and after 0.6 s both body and eyes are within 1 degree.
        Cmds("axis Pitch 0", "look Farm", "wait 0.25");
        var farm = G("Farm").transform.position - P;
        farm.y = 0;
        Assert.InRange(Vector3.Angle(level.Player.transform.forward, farm), 20f, 100f);
        Cmd("wait 0.35");
        Assert.InRange(Vector3.Angle(level.Player.transform.forward, farm), 0f, 1f);
        Assert.InRange(Vector3.Angle(eyes.forward, G("Farm").transform.position - eyes.position), 0f, 1f);

        float top = 0;
        // A 0.05 s tap, then 30 steps of 0.05 s track the highest point before landing back at
        // 0.92.
        Cmds("axis Jump 1", "wait 0.05", "axis Jump 0");
        for (int i = 0; i < 30; i++) { Cmd("wait 0.05"); top = Math.Max(top, P.y); }
        Assert.True(top > 1.5f, "a jump tap rises only to y " + top);
        Assert.Equal(0.92f, P.y, 0.09f);
        // A drop from 4 above lands back at standing height within 2 s.
        Teleport(P + Vector3.up * 4);
        Cmd("wait 2");
        Assert.Equal(0.92f, P.y, 0.09f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SlidesOnSteepGroundAndStopsAtCeiling()
    {
        // On this steep spot, holding jump never raises y, and the player slides toward +z.
        Teleport(new Vector3(6f, 2.5f, -14f));
        Cmd("axis Jump 1");
        for (float y = P.y, i = 0; i < 10; i++, y = P.y)
        {
            Cmd("wait 0.05");
            Assert.True(P.y <= y, "no jump on the slope");
        }
        Assert.True(P.z > -13.75f, "slides downhill " + P.z);
        Cmd("axis Jump 0");
        // A flat spot under a ledge, just above the 0.92 standing height.
        Teleport(new Vector3(8f, 0.9201f, -8f));
        Cmd("wait 0.2");
        Cmd("axis Jump 1");
        float top = 0;
        for (int i = 0; i < 10; i++) { Cmd("wait 0.05"); top = Math.Max(top, Head); }
        Assert.InRange(top, 2.3f, 2.4001f); // under the ledge's bottom at 2.4
        Cmds("axis Jump 0", "wait 1");
        // Hitting the ceiling must not hold the player against it.
        Assert.Equal(0.92f, P.y, 0.09f); // the speed reverses: back down
    }

    [Fact]
    public void SwimFogOxygenAndTorch()
    {
        var fog = level.Eyes.GetComponent<CameraTriggerFog>();
        var (inv, me) = (level.Inventory, level.Interaction);
        Use("Torch");
        Cmd("tap Close");
        Assert.NotNull(inv.PassiveSlot);
        // Walking into the lake for 4.5 s starts swimming, copies the camera's fog settings into
        // RenderSettings and drops the torch from the passive slot.
        Cmds("look Lake", "wait 0.6", "axis Vertical 1", "wait 4.5", "axis Vertical 0");
        Assert.True(level.Movement.swim);
        Assert.Equal((fog.fogColor, fog.fogDistance), (RenderSettings.fogColor, RenderSettings.fogEndDistance));
        Assert.Null(inv.PassiveSlot);
        float ox = me.oxygen;
        Cmd("wait 2");
        // Worked: 2 s under water takes 4 steps of 0.015, and the oxygen meter shows the same
        // value.
        Assert.Equal(ox - 4 * 0.015f, me.oxygen, 4);
        Assert.Equal(me.oxygen, me.GUIox.Value);
        Level.Set(inv, "hp", 50f);
        inv.Hunger = 2; // heals 0.02 a tick
        me.oxygen = 0.01f;
        Cmd("wait 1");
        Assert.Equal(0f, me.oxygen);
        // Once oxygen is gone, health falls from 50 to about 40 within 1 s despite the small
        // healing.
        Assert.Equal(40f, inv.HP, 0);
        // Back on land, oxygen refills to 1 and the fog returns to its values from before
        // swimming.
        Teleport(new Vector3(0f, 0.9201f, -3f));
        Cmd("wait 0.6");
        Assert.False(level.Movement.swim);
        Assert.Equal(1f, me.oxygen);
        Assert.Equal((fog.preFog, fog.preDistance), (RenderSettings.fogColor, RenderSettings.fogEndDistance));
        Assert.Empty(Host.Errors);
    }
}
