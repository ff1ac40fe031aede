using System.Collections.Generic;
using System.Linq;
using Inventory;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the example's level for each test and plays it through the example's commands.</summary>
public abstract class Play
{
    protected readonly Level level;
    protected readonly List<string> log = new List<string>();

    protected Play()
    {
        Host.Output = log.Add;
        level = Level.Build();
        Host.Step();
    }

    /// <summary>One line of the example's input, e.g. "tap Grab all" or "wait 2".</summary>
    protected void Cmd(string line) { Assert.True(Program.Run(level, line.Split(' ')), line); }

    protected void Cmds(params string[] lines) { foreach (var l in lines) Cmd(l); }

    protected int Held(string item) { var c = Item.TypeHelper.Get(item); return level.Inventory.Inv.slots.TryGetValue(c, out var n) ? n : 0; }

    protected void Give(string item, int count) { level.Inventory.Inv.Add(new Slot(item, count)); }

    /// <summary>Puts the player at a place, as a level's spawn point would.</summary>
    protected void Teleport(Vector3 position) { level.Player.transform.position = position; }

    /// <summary>Opens the inventory, selects the item and presses its action button.</summary>
    protected void Use(string item) { Cmds("tap Inventory", "wait 0.1", "tap " + item, "tap Use"); }

    protected static T Find<T>(string name) where T : Component { return Host.Find(name).GetComponent<T>(); }

    protected static string[] Texts(GameObject root) { return root.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).ToArray(); }
}
