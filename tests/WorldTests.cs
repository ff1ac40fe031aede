/*
 * Exercises gameplay of a loaded level through command strings such as "tap X" and "wait N",
 * checking component state, visible objects and held item counts afterwards. It covers gathering
 * with tools, melee and bow combat against a bear, chest looting and refilling, farm growth,
 * trader dialog, quest completion, the journal map and the animal spawner. Small helpers wrap
 * equipping, turning to a named object, and reading the progress bar, audio play counts and the
 * latest event text. Every test except WrongToolHidesBarAndMakerCoversEachChild ends by asserting
 * that the host logged no errors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : Play
{
    /// <summary>
    /// Uses the item, then closes the inventory and waits 0.1 so each test carries on with the
    /// inventory panel shut.
    /// </summary>
    void Equip(string item) { Use(item); Cmds("tap CloseInventory", "wait 0.1"); }
    void Face(string name) { Cmds("look " + name, "wait 0.6"); }
    /// <summary>
    /// True only when Host.Find returns an object of that name; tests use it to check whether
    /// buttons and spawned objects exist.
    /// </summary>
    bool Shown(string name) { return Host.Find(name) != null; }
    GUIFadeoutProgressbar Bar => level.Interaction.progressbar;
    /// <summary>
    /// Takes the first AudioSource on the managers object whose clip has the given name; First
    /// throws if none matches, so the clip must be present in the level.
    /// </summary>
    int Played(string clip) { return level.Managers.GetComponents<AudioSource>().First(a => a.clip != null && a.clip.name == clip).playCount; }
    /// <summary>
    /// Text of the last text element under "Events", or null when there is none.
    /// </summary>
    string Event() { return Texts(Host.Find("Events").gameObject).LastOrDefault(); }
    /// <summary>
    /// Clones the Bear prefab and makes its own transform the BasePoint, so the bear stays anchored
    /// where it was placed instead of at a spawner.
    /// </summary>
    NPCController Bear(Vector3 at)
    {
        var b = Object.Instantiate(level.Prefabs.transform.Find("Bear").gameObject);
        b.transform.position = at;
        b.GetComponent<NPCController>().BasePoint = b.transform;
        return b.GetComponent<NPCController>();
    }

    [Fact]
    public void ChopAndMine()
    {
        // A fixed seed makes the random gathering yields repeat on every run.
        Random.InitState(7);
        Equip("WoodAxe");
        Face("Tree");
        var tree = Find<InteractibleResource>("Tree");
        int wood = Held("Wood"), seen = 0;
        for (int i = 0; i < 4; i++)
        {
            Cmds("tap Attack", "wait 0.1");
            Assert.Equal("Tree", Bar.Name);
            // While the tree is partly chopped the bar shows stage times 0.01, e.g. stage 40 gives
            // 0.4; seen counts the taps where this held.
            if (tree.stage > 0) { Assert.Equal(tree.stage * 0.01f, Bar.Value, 3); seen++; }
        }
        Assert.True(seen > 0 && tree.level > 0);
        // Each completed level gives one to four wood, matching the "+1" to "+4 Wood" event, and
        // plays the gather clip once.
        Assert.InRange(Held("Wood") - wood, tree.level, 4 * tree.level);
        Assert.Matches(@"^\+[1-4] Wood$", Event());
        Assert.Equal(tree.level, Played("gather"));
        Equip("StonePickaxe");
        Face("StoneRock");
        // Stops tapping as soon as the stone count moves off its starting value of 6, with at most
        // three taps.
        for (int i = 0; i < 3 && Held("Stone") == 6; i++) Cmds("tap Attack", "wait 0.1");
        Assert.InRange(Held("Stone") - 6, 1, 5);
        Assert.Equal("Stone rock", Bar.Name);
        Face("GoldRock");
        for (int i = 0; i < 3 && Held("Gold") == 0; i++) Cmds("tap Attack", "wait 0.1");
        Assert.InRange(Held("Gold"), 1, 2);
        // The stone and gold gathers each add one play of the gather clip to the tree's count.
        Assert.Equal(tree.level + 2, Played("gather"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WrongToolHidesBarAndMakerCoversEachChild()
    {
        // No tool equipped, so attacking the tree must not show the bar.
        Face("Tree");
        Cmd("tap Attack");
        Assert.False(Bar.gameObject.activeSelf);
        Equip("WoodAxe");
        Cmd("tap Attack");
        Assert.True(Bar.gameObject.activeSelf);
        Face("StoneRock");
        Cmd("tap Attack");
        Assert.False(Bar.gameObject.activeSelf);
        // A sword on a tree neither shows the bar nor yields wood.
        Equip("IronSword");
        Face("Tree");
        int wood = Held("Wood");
        Cmd("tap Attack");
        Assert.False(Bar.gameObject.activeSelf);
        Assert.Equal(wood, Held("Wood"));
        var grove = new GameObject("Grove");
        var kids = Enumerable.Range(0, 2).Select(i => new GameObject("Rock" + i)).ToList();
        kids.ForEach(k => k.transform.SetParent(grove.transform));
        // The maker gives each child an InteractibleResource with its code, tag and name, but not
        // the parent; the 0.1 wait lets it run.
        var maker = grove.AddComponent<InteractionMaker>();
        maker.code = InteractionCode.Mine; maker.tag_code = 2; maker.Name = "Copper rock";
        Cmd("wait 0.1");
        Assert.All(kids, k => { var r = k.GetComponent<InteractibleResource>(); Assert.Equal((InteractionCode.Mine, 2, "Copper rock"), (r.code, r.tag_code, r.Name)); });
        Assert.Null(grove.GetComponent<InteractibleResource>());
    }

    [Fact]
    public void FightBear()
    {
        Equip("LeatherArmor");
        Equip("IronSword");
        // Placed 1.3 units ahead so it can bite; armor was equipped first, so the first hit taken
        // is half the bear's DamageValue.
        var bear = Bear(new Vector3(0f, 0f, 1.3f));
        bear.gameObject.name = "Bear";
        bear.GetComponent<AttackableObject>().level = 1;
        Face("Bear");
        var hp = new List<float>();
        float last = level.Inventory.HP;
        // Steps 120 frames and records every drop in player HP as one hit.
        for (int i = 0; i < 120; i++) { Host.Step(); if (level.Inventory.HP < last) hp.Add(last - level.Inventory.HP); last = level.Inventory.HP; }
        Assert.NotEmpty(hp);
        Assert.Equal(bear.DamageValue * 0.5f, hp[0], 3);
        Assert.Equal(0, bear.transform.childCount); // each bite's trigger object is gone
        Assert.Equal(60f, bear.HP);
        Cmd("tap Attack");
        // One sword hit removes 30 * 1.58 = 47.4 of the bear's 60 HP, leaving 12.6, so the bar
        // reads 12.6 / 60 = 0.21.
        Assert.Equal(60f - 30f * 1.58f, bear.HP, 3);
        Assert.Equal("Bear", Bar.Name);
        Assert.Equal(bear.HP / 60f, Bar.Value, 3);
        Cmds("wait 0.1", "tap Attack", "wait 0.1");
        // The second hit destroys the bear, and a destroyed Unity object compares equal to null.
        Assert.True(bear == null);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ShootBearAndMiss()
    {
        Equip("WoodBow");
        var bear = Bear(new Vector3(0f, 0f, -5f));
        bear.gameObject.name = "Bear";
        Face("Bear");
        Cmd("tap Attack");
        var arrow = Host.Find("Arrow(Clone)");
        Assert.NotNull(arrow);
        // The arrow spawns at arrowPoint and the ArrowPoint marker stays visible while aiming.
        Assert.Equal(level.Interaction.arrowPoint.position, arrow.transform.position);
        Assert.True(Shown("ArrowPoint"));
        Assert.Equal(60f, bear.HP);
        Cmd("wait 0.3");
        // The arrow reaches the bear within 0.3 s and deals 15 * 1.65 = 24.75, leaving 35.25.
        Assert.Equal(60f - 15f * 1.65f, bear.HP, 3);
        Cmd("wait 0.4");
        Assert.False(Shown("Arrow(Clone)"));
        Object.Destroy(bear.gameObject);
        // With nothing to hit, the arrow is below y 0.5 one second after the shot, still exists at
        // 5.4 s and is gone by 6.2 s.
        Face("BuildSpot");
        Cmds("tap Attack", "wait 1");
        arrow = Host.Find("Arrow(Clone)");
        Assert.True(arrow.transform.position.y < 0.5f);
        Cmd("wait 4.4");
        Assert.True(Shown("Arrow(Clone)"));
        Cmd("wait 0.8");
        Assert.False(Shown("Arrow(Clone)"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LootChest()
    {
        Face("Chest");
        Assert.True(Shown("Action"));
        Cmds("tap Action", "wait 0.1");
        Assert.True(level.ContainerGUI.activeSelf);
        var grid = Texts(Host.Find("ContainerGrid"));
        Assert.Equal("Chest", Find<UnityEngine.UI.Text>("ContainerCaption").text);
        Assert.Contains("Apple", grid);
        Assert.Contains("Stone", grid);
        Cmds("tap Apple", "tap Grab", "wait 0.1");
        // Taking the apple leaves stone at 6; Grab all then adds the chest's 3 stones, giving 9.
        Assert.Equal((4, 6), (Held("Apple"), Held("Stone")));
        Assert.DoesNotContain("Apple", Texts(Host.Find("ContainerGrid")));
        Cmds("tap Grab all", "wait 0.1");
        Assert.Equal((4, 9), (Held("Apple"), Held("Stone")));
        var chest = Find<ReplenishableContainer>("Chest");
        Assert.Empty(chest.Inv);
        // After 61 seconds closed, an emptied chest holds all its configured Items again.
        Cmds("tap CloseContainer", "wait 61");
        Assert.True(chest.Inv.ContainsRange(chest.Items));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LockedChestAndPartlyEmptiedChest()
    {
        Face("LockedChest");
        // A locked chest shows no Action button, the tap command fails, and neither a direct
        // PressAction nor an attack opens it.
        Assert.False(Shown("Action"));
        Assert.False(Program.Run(level, new[] { "tap", "Action" }));
        level.Interaction.PressAction();
        Cmds("tap Attack", "wait 0.1");
        Assert.False(level.ContainerGUI.activeSelf);
        Assert.Single(Find<InteractibleContainer>("LockedChest").Inv);
        Face("Trader");
        // The trader still offers Action, so the missing button belongs to the locked chest only.
        Assert.True(Shown("Action"));
        Face("Chest");
        // Taking only the stone leaves two apples, and 61 seconds later the chest still holds just
        // those: a partly emptied chest is not refilled.
        Cmds("tap Action", "wait 0.1", "tap Stone", "tap Grab", "tap CloseContainer", "wait 61");
        var inv = Find<ReplenishableContainer>("Chest").Inv;
        Assert.Equal((1, true), (inv.Count, inv.Contains(new Inventory.Slot("Apple", 2))));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Farm()
    {
        Face("Farm");
        var farm = Find<Farm>("Farm");
        // After 95 s the pumpkin is at 0.9 to 0.99 scale and cannot be harvested; 8 more seconds
        // bring it to full size and the Action button.
        Cmd("wait 95");
        Assert.False(Shown("Action"));
        level.Interaction.PressAction();
        Assert.False(level.ContainerGUI.activeSelf);
        Assert.InRange(farm.pumpkin.localScale.x, 0.9f, 0.99f);
        Cmd("wait 8");
        Assert.InRange(farm.pumpkin.localScale.x, 1f, 1.02f);
        Assert.True(Shown("Action"));
        Cmds("tap Action", "wait 0.1");
        Assert.True(level.ContainerGUI.activeSelf);
        Assert.Equal("Farm", Find<UnityEngine.UI.Text>("ContainerCaption").text);
        Assert.Contains("Pumpkin", Texts(Host.Find("ContainerGrid")));
        Cmds("tap Grab all", "tap CloseContainer");
        // Once harvested, PressAction no longer opens the farm; 1.5 s later the pumpkin is held,
        // the farm locked and the pumpkin shrunk to near zero.
        level.Interaction.PressAction();
        Assert.False(level.ContainerGUI.activeSelf);
        Cmd("wait 1.5");
        Assert.Equal(1, Held("Pumpkin"));
        Assert.True(farm.locked);
        Assert.False(Shown("Action"));
        Assert.InRange(farm.pumpkin.localScale.x, 0f, 0.02f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TalkToTrader()
    {
        Face("Trader");
        Cmds("tap Action", "wait 0.1");
        Assert.True(level.DialogGUI.activeSelf);
        Assert.Equal("Trader", Find<UnityEngine.UI.Text>("Speaker").text);
        Assert.Equal("Bring me a pumpkin from your farm.", Find<UnityEngine.UI.Text>("Message").text);
        // Without a pumpkin the trader only states the request and offers no OK button.
        Assert.False(Shown("OK"));
        Cmd("tap Bye");
        Assert.False(level.DialogGUI.activeSelf);
        Give("Pumpkin", 1);
        var quest = Find<QuestBase>("TalkQuest");
        // With a pumpkin in hand the attack tap reopens the dialog, and the quest completes only
        // when OK is tapped.
        Cmds("tap Attack", "wait 0.1");
        Assert.True(Shown("OK"));
        Assert.False(quest.Done);
        Cmd("tap OK");
        Assert.True(quest.Done);
        Assert.False(level.DialogGUI.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void JournalAndQuestTrigger()
    {
        var wood = Find<QuestBase>("WoodQuest");
        Face("Chest");
        Cmds("tap Action", "wait 0.1", "tap CloseContainer");
        // Opening the chest without enough wood leaves the quest open; after 10 more wood the next
        // opening completes it.
        Assert.False(wood.Done);
        Give("Wood", 10);
        Cmds("tap Action", "wait 0.1", "tap CloseContainer");
        Assert.True(wood.Done);
        Assert.Equal("Icons/ChestQuest", Find<UnityEngine.UI.Image>("QuestIcon").sprite.name);
        Cmds("tap Journal", "wait 0.1");
        var list = Host.Find("QuestList");
        // The pumpkin quest is listed first with the undone icon, the finished wood quest second
        // with the done icon.
        Assert.Equal(new[] { "Bring a pumpkin", "Gather wood" }, Texts(list));
        Assert.Equal(new[] { "Icons/QuestUndone", "Icons/QuestDone" }, list.GetComponentsInChildren<UnityEngine.UI.Image>().Select(i => i.sprite.name));
        var map = level.JournalGUI.GetComponent<GUIJournal>().map;
        void Centred(string at)
        {
            var r = map.content.rect; var p = Host.Find(at).transform.position;
            // Expected scroll position is (content centre + world x * 0.45) * 1.2 / width + 0.5,
            // and the same with z * 0.46 and height.
            Assert.Equal((r.center.x + p.x * 0.45f) * 1.2f / r.width + 0.5f, map.viewport.horizontalNormalizedPosition, 4);
            Assert.Equal((r.center.y + p.z * 0.46f) * 1.2f / r.height + 0.5f, map.viewport.verticalNormalizedPosition, 4);
        }
        // Selecting each quest shows its title and description and centres the map on its target
        // object.
        foreach (var (quest, text, at) in new[] { ("Gather wood", "Bring 20 wood to the chest.", "Chest"), ("Bring a pumpkin", "Grow a pumpkin and bring it to the trader.", "Trader") })
        {
            Cmds("tap " + quest, "wait 0.1");
            Assert.Equal(new[] { quest, text }, Texts(Host.Find("QuestRecord")));
            Centred(at);
        }
        Host.Find("Trader").transform.position = new Vector3(20f, 1f, -30f);
        Teleport(new Vector3(5f, 0.92f, 5f));
        Cmds("tap CloseJournal", "tap Journal", "wait 0.1");
        var marks = Host.Find("MarkersHolder").GetComponentsInChildren<UnityEngine.UI.Image>();
        Assert.Equal(3, marks.Length);
        var c = map.content.rect.center;
        // The moved trader at (20, -30) maps to (20 * 0.45, -30 * 0.46) = (9, -13.8) from the
        // content centre; the player at (5, 5) gives (2.25, 2.3).
        Assert.Equal((Vector3)(new Vector2(9f, -13.8f) + c), marks.Single(m => m.color == Color.yellow).transform.localPosition);
        Assert.Equal((Vector3)(new Vector2(2.25f, 2.3f) + c), marks.Single(m => m.color == Color.white).transform.localPosition);
        map.RemoveMark(level.Player.transform); // marks named after a removed one keep their marks
        map.CenterView("Bring a pumpkin");
        Centred("Trader");
        // Removing the pumpkin mark must still let the wood quest centre on the chest.
        map.RemoveMark("Bring a pumpkin");
        map.CenterView("Gather wood");
        Centred("Chest");
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SpawnerBringsAndRemovesBear()
    {
        var spawner = Find<AnimalSpawner>("Spawner");
        Teleport(new Vector3(0.5f, 0.92f, -13f));
        Cmd("wait 5.2");
        var bear = Host.Find("Bear(Clone)");
        Assert.NotNull(bear);
        // After 5.2 s near the spawner a bear appears anchored to the spawner and resting just
        // above the ground.
        Assert.Same(spawner.transform, bear.GetComponent<NPCController>().BasePoint);
        Assert.InRange(bear.transform.position.y, 0.0005f, 0.01f);
        Teleport(new Vector3(0.5f, 0.92f, 0f));
        // Moving the player back to z 0 removes the bear within 5 s.
        Cmd("wait 5");
        Assert.False(Shown("Bear(Clone)"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SpawnerTooCloseOrOffTerrain()
    {
        var spawner = Find<AnimalSpawner>("Spawner");
        Teleport(new Vector3(0.5f, 0.92f, -20f));
        Cmd("wait 5.2");
        // Standing at z -20, close to the spawner, no bear appears.
        Assert.False(Shown("Bear(Clone)"));
        // Off the terrain no bear spawns, and the spawner removes its AnimalSpawner component
        // while its object stays.
        spawner.transform.position = new Vector3(110f, 0.5f, -25f);
        Teleport(new Vector3(98f, 0.92f, -25f));
        Cmd("wait 5");
        Assert.False(Shown("Bear(Clone)"));
        Assert.Null(Host.Find("Spawner").GetComponent<AnimalSpawner>());
        Assert.True(Shown("Spawner"));
        Assert.Empty(Host.Errors);
    }
}
