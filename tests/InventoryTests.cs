/*
 * Checks the inventory side of the example level: the item library read from the item_list XML
 * resource, the inventory screen's grid, info board and crafting list, eating, equipping and the
 * two hand slots, container shortages, the item factory and XML round trips. Each test gets a
 * freshly built level from Play and drives it with the same text commands as the example's input,
 * such as "tap Apple" or "wait 0.1". Results are read back from the level's components, the UI
 * widgets and Host. Some tests also require Host.Errors to stay empty, while the eating test
 * expects exactly one NotEnoughException there.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Inventory;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InventoryTests : Play
{
    /// <summary>
    /// Read on each access through the static ItemDataManager.self rather than through the level
    /// field.
    /// </summary>
    static ItemDataCollection Lib => ItemDataManager.self.Library;
    /// <summary>
    /// Turns name and count pairs into slots, e.g. S(("Wood", 3), ("Iron", 1)) gives two slots.
    /// </summary>
    static Slot[] S(params (string n, int c)[] s) => s.Select(x => new Slot(x.n, x.c)).ToArray();
    /// <summary>
    /// The true argument makes the search include inactive children, and First throws if no
    /// transform has that exact name.
    /// </summary>
    GameObject Part(string name) => level.InventoryGUI.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
    /// <summary>
    /// Called without the include-inactive flag, unlike Part, and keeps hierarchy order, which the
    /// crafting test relies on when it taps rows by position.
    /// </summary>
    string[] Recipes() => level.InventoryGUI.GetComponentsInChildren<GUICraftingRecipe>().Select(r => r.Recipe.name).ToArray();
    /// <summary>
    /// Each cell reads as "caption count", e.g. "Apple 2", so it can be compared with the
    /// container's slots turned back into names.
    /// </summary>
    string[] Grid() => Part("GridCells").GetComponentsInChildren<GUIItemSlot>().Select(c => c.caption.text + " " + c.count.text).ToArray();

    [Fact]
    public void ItemLibraryIsReadAtStart()
    {
        // The expected count comes from the ItemsDescription element of the resource, where each
        // child element is one item with name and type attributes and a Description child.
        var list = XDocument.Parse(Resources.Load<TextAsset>("item_list").text).Root.Element("ItemsDescription").Elements().ToList();
        Assert.Equal(33, list.Count);
        // Equal counts mean the library neither dropped a listed item nor added one the XML lacks.
        Assert.Equal(list.Count, Lib.items.Count);
        foreach (var x in list)
        {
            var name = x.Attribute("name").Value;
            var d = Lib.items[name];
            Assert.Equal(name, d.Name);
            // The item's typecode must be the code TypeHelper gives its name, tying the library to
            // the code table.
            Assert.Equal(Item.TypeHelper.Get(name), d.Type.typecode);
            // GetType must turn the built item back into the exact type string written in the XML.
            Assert.Equal(x.Attribute("type").Value, ItemFactory.GetType(d.Type));
            Assert.Equal(x.Element("Description").Value, d.description);
            Assert.NotNull(d.Icon);
            Assert.Equal("Icons/" + name, d.Icon.name);
        }
        var sword = (ActiveItem)Lib["IronSword"];
        // Tuples compare element by element, so one assertion checks every stat read for the
        // sword.
        Assert.Equal((ActiveItem.Type.Weapon, 30f, 25f, false), (sword.type, sword.Damage, sword.Efficiency, sword.DoubleHanded));
        var bow = (ActiveItem)Lib["IronCrossbow"];
        Assert.Equal((ActiveItem.Type.Ranged, 30f, true), (bow.type, bow.Damage, bow.DoubleHanded));
        Assert.True(((ActiveItem)Lib["StoneHammer"]).DoubleHanded);
        var armor = (ArmorItem)Lib["LeatherArmor"];
        Assert.Equal((100, 50f), (armor.MaxDurability, armor.Protection));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void InventoryScreenListsItemsAndShowsInfo()
    {
        // The short wait lets the opened screen fill its grid before it is read.
        Cmds("tap Inventory", "wait 0.1");
        // The grid must list the slots in the container's own order.
        Assert.Equal(level.Inventory.Inv.Select(s => Item.TypeHelper.Get(s.item) + " " + s.count), Grid());
        Assert.Contains("Apple 2", Grid());
        // Tapping a grid cell opens InfoBoard with that item's name and description.
        Cmds("tap Apple", "wait 0.1");
        Assert.NotNull(Host.Find("InfoBoard"));
        Assert.Equal(new[] { "Apple", "A fresh apple." }, new[] { Find<Text>("ItemName").text, Find<Text>("ItemInfo").text });
        // The action icon depends on the kind of item: Eat for food, Equip for the sword and Build
        // for the wall.
        Assert.Equal("Icons/Eat", Find<Image>("UseIcon").sprite.name);
        Cmd("tap IronSword");
        Assert.Equal("An iron sword.", Find<Text>("ItemInfo").text);
        Assert.Equal("Icons/Equip", Find<Image>("UseIcon").sprite.name);
        Cmd("tap WoodWall");
        Assert.Equal("Icons/Build", Find<Image>("UseIcon").sprite.name);
        Cmd("tap Wood");
        Assert.Equal("Wood", Find<Text>("ItemName").text);
        // A plain resource such as Wood shows no use button at all, so Host.Find gives null.
        Assert.Null(Host.Find("Use"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CraftingUsesIngredientsAndUpdatesScreens()
    {
        // Give adds straight to the container, and the crafting below uses up all the Iron held.
        Give("Iron", 3);
        Cmds("tap Inventory", "wait 0.1");
        var before = Recipes();
        Assert.Equal(17, before.Length);
        // Craft buttons are addressed by 1-based position, hence IndexOf plus 1.
        Cmds("tap Craft " + (Array.IndexOf(before, "IronSword") + 1), "wait 0.1");
        Assert.Equal((9, 0, 2), (Held("Wood"), Held("Iron"), Held("IronSword")));
        // An emptied slot loses its key entirely instead of keeping a count of 0.
        Assert.DoesNotContain(Item.TypeHelper.Get("Iron"), level.Inventory.Inv.slots.Keys);
        // With no Iron left, the IronSword and IronCrossbow rows drop out and the remaining rows
        // keep their order.
        Assert.Equal(before.Except(new[] { "IronSword", "IronCrossbow" }), Recipes());
        var rows = level.InventoryGUI.GetComponentsInChildren<GUICraftingRecipe>().Select(r => (RectTransform)r.transform);
        Assert.Equal(0f, rows.Min(r => r.anchorMin.y), 4); // the listed rows fill the container
        Assert.Contains("IronSword 2", Grid());
        Assert.Contains("Wood 9", Grid());
        // The trailing space keeps "IronSword 2" from matching a leftover Iron cell.
        Assert.DoesNotContain(Grid(), c => c.StartsWith("Iron "));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EatingFoodRefillsHunger()
    {
        // Setting Hunger directly to 40 shows that one apple brings it up to 100.
        level.Inventory.Hunger = 40;
        Use("Apple");
        Assert.Equal(100f, level.Inventory.Hunger);
        Assert.Equal(1, Held("Apple"));
        // Sound source 4 counts each apple eaten; the count is checked again after the failed
        // third use.
        Assert.Equal(1, level.Sound.soundSources[4].playCount);
        Cmd("wait 0.1");
        Assert.Contains("Apple 1", Grid());
        // The second apple is eaten from the info board, leaving none.
        Cmds("tap Apple", "tap Use");
        level.Inventory.Hunger = 40;
        Cmd("tap Use"); // the board still offers the eaten apple
        // The failed use leaves hunger at 40 and the sound count at 2 from the two real meals. The
        // shortage only shows up as one NotEnoughException in Host.Errors, while the command
        // itself still runs, as Cmd asserts.
        Assert.Equal((0, 40f, 2), (Held("Apple"), level.Inventory.Hunger, level.Sound.soundSources[4].playCount));
        Assert.IsType<NotEnoughException>(Host.Errors.Single());
    }

    [Fact]
    public void EquippingShowsInPanelAndHands()
    {
        // The first text under a named equipment part is the equipped item's name; an empty slot
        // gives an empty array.
        string[] Cell(string part) => Texts(Part(part));
        // The sword goes to the right hand, the torch to the left and the armor to the body.
        Use("IronSword"); Use("Torch"); Use("LeatherArmor");
        Cmd("wait 0.1");
        Assert.Equal("IronSword", Cell("RightHand")[0]);
        Assert.Equal("Torch", Cell("LeftHand")[0]);
        Assert.Equal("LeatherArmor", Cell("Body")[0]);
        Assert.Equal("Icons/IronSword", Find<Image>("AttackIcon").sprite.name);
        // Closing and waiting 0.5 s lets the torch model appear and animator layer 1 take full
        // weight.
        Cmds("tap CloseInventory", "wait 0.5");
        Assert.NotNull(Host.Find("TorchModel"));
        Assert.Equal(1f, level.Player.GetComponent<Animator>().GetLayerWeight(1));
        // StoneHammer is double-handed, so equipping it clears the torch's passive slot, fills
        // both hand cells and drops layer 1 and the interaction weight to 0.
        Use("StoneHammer");
        Cmds("tap CloseInventory", "wait 0.5");
        Assert.Null(Host.Find("TorchModel"));
        Assert.Equal(0f, level.Interaction.weight);
        Assert.Equal(0f, level.Player.GetComponent<Animator>().GetLayerWeight(1));
        Cmd("tap Inventory");
        Assert.Null(level.Inventory.PassiveSlot);
        Assert.Equal("StoneHammer", Cell("RightHand")[0]);
        Assert.Equal("StoneHammer", Cell("LeftHand")[0]);
        // Removing the hammer from the container directly also empties the active slot, and the
        // attack icon returns to the bare hand.
        level.Inventory.Inv.Remove(new Slot("StoneHammer", 1));
        Cmd("wait 0.1");
        Assert.Null(level.Inventory.ActiveSlot);
        Assert.Empty(Cell("RightHand"));
        Assert.Equal("Icons/Hand", Find<Image>("AttackIcon").sprite.name);
        // The sword model appears only after the inventory closes: closing fires SelectOneHand,
        // and the model exists 0.1 s later.
        Use("IronSword");
        Assert.Null(Host.Find("SwordModel"));
        Cmd("tap CloseInventory");
        Assert.Equal("SelectOneHand", level.Player.GetComponent<Animator>().triggers.Last());
        Cmd("wait 0.1");
        Assert.NotNull(Host.Find("SwordModel"));
        var picker = Find<MaterialPicker>("SwordModel");
        Assert.Same(picker.materials[3], picker.models[0].material.mainTexture);
        Assert.Equal("IronBlade", picker.GetComponent<MeshRenderer>().sharedMaterials[0].name);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HandSlotRules()
    {
        // A double-handed active item and a passive item exclude each other, and whichever is set
        // last wins. A one-handed sword leaves the torch in place.
        var inv = level.Inventory;
        var hammer = (ActiveItem)Lib["StoneHammer"];
        var torch = (PassiveItem)Lib["Torch"];
        inv.ActiveSlot = hammer;
        inv.PassiveSlot = torch;
        Assert.Null(inv.ActiveSlot);
        Assert.Same(torch, inv.PassiveSlot);
        inv.ActiveSlot = (ActiveItem)Lib["IronSword"];
        Assert.Same(torch, inv.PassiveSlot);
        inv.ActiveSlot = hammer;
        Assert.Null(inv.PassiveSlot);
        Assert.Same(hammer, inv.ActiveSlot);
    }

    [Fact]
    public void ContainerShortages()
    {
        // Remove(Slot) reports a shortage by returning false, while Remove(code, count) throws
        // NotEnoughException carrying the item type, even for Gold, which was never held.
        int wood = Item.TypeHelper.Get("Wood"), iron = Item.TypeHelper.Get("Iron"), changes = 0;
        var c = new Container(S(("Wood", 3), ("Iron", 1)));
        c.onChange.AddListener(() => changes++);
        Assert.False(c.Remove(new Slot("Iron", 2)));
        Assert.Same(Lib["Iron"], Assert.Throws<NotEnoughException>(() => c.Remove(iron, 2)).type);
        Assert.Same(Lib["Gold"], Assert.Throws<NotEnoughException>(() => c.Remove(Item.TypeHelper.Get("Gold"), 1)).type);
        // RemoveRange here is all or nothing: the Wood is not taken because the Iron fails, and
        // onChange never fires.
        Assert.False(c.RemoveRange(S(("Wood", 1), ("Iron", 5))));
        Assert.Equal((3, 1, 0), (c.slots[wood], c.slots[iron], changes));
        Assert.True(c.Remove(new Slot("Iron", 1)));
        // Taking the last Iron removes its key, so even Contains(iron, 0) is false.
        Assert.Single(c.slots);
        Assert.False(c.slots.ContainsKey(iron));
        Assert.False(c.Contains(iron, 0));
        // With false as the second argument a shortage throws instead, and the Wood listed first
        // is already taken: Wood goes from 3 to 2 before Iron fails.
        Assert.Throws<NotEnoughException>(() => c.RemoveRange(S(("Wood", 1), ("Iron", 1)), false));
        Assert.Equal(2, c.slots[wood]);
    }

    [Fact]
    public void CraftWithShortageChangesNothing()
    {
        // The recipe comes from the CraftingManager on the level's Managers object.
        var recipe = level.Managers.GetComponent<CraftingManager>().recipes.First(r => r.name == "IronSword");
        var inv = new Container(S(("Wood", 5), ("Iron", 2)));
        int changes = 0;
        inv.onChange.AddListener(() => changes++);
        // Five Wood and two Iron are not enough for the sword, yet Craft is still called to show
        // that it changes nothing.
        Assert.False(recipe.Availible(inv));
        recipe.Craft(inv);
        // Keys 0 and 3 are the codes of Wood and Iron, and the pairs are sorted so dictionary
        // order does not matter.
        Assert.Equal(new[] { (0, 5), (3, 2) }, inv.slots.Select(p => (p.Key, p.Value)).OrderBy(p => p));
        Assert.Equal(0, changes);
    }

    [Fact]
    public void ItemFactoryMakesAndNamesEachKind()
    {
        // A bare kind gets a default subtype (Resource gives Resource.Wood, Active gives
        // Active.Axe, Useable gives Useable.Food), and a dotted kind keeps its own. "Active
        // Pickaxe" with a space also gives Active.Pickaxe, and Torch gives Passive.
        foreach (var (kind, name) in new[] { ("Resource", "Resource.Wood"), ("Resource.Iron", "Resource.Iron"), ("Active Pickaxe", "Active.Pickaxe"),
            ("Active", "Active.Axe"), ("Passive", "Passive"), ("Torch", "Passive"), ("Armor", "Armor"), ("Useable", "Useable.Food"),
            ("Useable.Roof", "Useable.Roof"), ("Miscellaneous", "Miscellaneous") })
        {
            var item = ItemFactory.Create(7, kind);
            Assert.Equal(7, item.typecode);
            Assert.Equal(name, ItemFactory.GetType(item));
        }
        // Create also accepts an item name in place of a code.
        Assert.IsType<ArmorItem>(ItemFactory.Create("LeatherArmor", "Armor"));
        // Weapon is not accepted as a top-level kind, so Create gives null, although Active.Weapon
        // is a valid type string.
        Assert.Null(ItemFactory.Create(7, "Weapon"));
    }

    [Fact]
    public void DataConvertsToXmlAndBack()
    {
        var c = new Container(S(("Wood", 3), ("IronSword", 1)));
        // The container becomes an XElement, is nested in a Bag element, and that parent is
        // converted back; the slot maps are compared by content.
        var back = (Container)new XElement("Bag", (XElement)c);
        Assert.Equal(c.slots, back.slots);

        var recipe = level.Managers.GetComponent<CraftingManager>().recipes.First(r => r.name == "IronCrossbow");
        // The recipe converts implicitly to an XElement and back to a CraftRecipe.
        CraftRecipe r2 = (XElement)recipe;
        Assert.Equal("IronCrossbow", r2.name);
        Assert.Equal(recipe.ingredients.slots, r2.ingredients.slots);
        Assert.Equal(recipe.products.slots, r2.products.slots);

        var d = (ItemData)(XElement)Lib.items["StoneHammer"];
        Assert.Equal(("StoneHammer", "Active.Weapon", "Icons/StoneHammer"), (d.Name, ItemFactory.GetType(d.Type), d.icon_path));
        Assert.Equal(Lib.items["StoneHammer"].description, d.description);

        var armor = (ArmorItem)ItemFactory.Create(7, "Armor");
        var axe = (ActiveItem)ItemFactory.Create(8, "Active");
        (armor.Protection, axe.Efficiency) = (12.5f, 0.75f);
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a comma decimal separator
        // The finally block restores the culture, so a failing round trip cannot leave other tests
        // running under de-DE.
        try { armor.Import(armor.Export()); axe.Import(axe.Export()); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal((12.5f, 0.75f), (armor.Protection, axe.Efficiency));

        // The whole library goes out as XML inside an ItemList element and comes back through the
        // implicit conversion. Keys are sorted before comparing because dictionary order is not
        // fixed.
        ItemDataCollection lib = new XElement("ItemList", (XElement)Lib);
        Assert.Equal(Lib.items.Keys.OrderBy(k => k), lib.items.Keys.OrderBy(k => k));
        Assert.All(lib.items, p => Assert.Equal(ItemFactory.GetType(Lib[p.Key]), ItemFactory.GetType(p.Value.Type)));

        // The relative path resolves against the working directory, and deleting first keeps a
        // file from an earlier run from being read.
        const string file = "item_codes_test.xml";
        File.Delete(file);
        var codes = Item.TypeHelper.Data.ToList();
        // The table is saved, then changed by removing Wood and adding Extra, which leaves the
        // count unchanged. ReadData must then restore the saved codes exactly, with IronSword back
        // at 17.
        Item.TypeHelper.WriteData(file);
        Item.TypeHelper.Remove("Wood");
        Item.TypeHelper.Add("Extra");
        Assert.Equal("Extra", Item.TypeHelper.Get(Item.TypeHelper.Get("Extra")));
        Assert.Equal(codes.Count, Item.TypeHelper.DataReversed.Count);
        Item.TypeHelper.ReadData(file);
        Assert.Equal(codes, Item.TypeHelper.Data.ToList());
        Assert.Equal("IronSword", Item.TypeHelper.Get(17));
    }
}
