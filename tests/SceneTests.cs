/*
 * Play-mode tests drive a built level through text commands such as tap, wait, slide and key. They
 * then check the scene's visible state: shader parameters, audio sources, PlayerPrefs, files
 * written to disk and the command log. Each test starts from the shared level and the helpers that
 * SceneTests inherits from Play. A few tests build a second level or object of their own to check
 * saved settings or a different day setup.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneTests : Play
{
    /// <summary>
    /// Reads a float shader property from the material on the named object's MeshRenderer, so sky,
    /// star and glow parameters can be compared.
    /// </summary>
    static float Param(string obj, string name) { return Find<MeshRenderer>(obj).material.GetFloat(name); }

    [Fact]
    public void DayAndNightRunOverTheCycle()
    {
        int sunrise = 0, sunset = 0;
        level.Day.OnSunrise.AddListener(() => sunrise++);
        level.Day.OnSunset.AddListener(() => sunset++);
        // After 30 seconds the cycle time should sit near 0.3. At that time the sun's yaw is 360 ×
        // 0.3 = 108 degrees and the sky's sun height is 0.4 × sin(0.6π) ≈ 0.38.
        Cmd("wait 30");
        float t = level.Day.time;
        Assert.InRange(t, 0.29f, 0.31f);
        Assert.Equal(360f * t, Host.Find("Sun").transform.localEulerAngles.y, 0);
        Assert.Equal(0.4f * Mathf.Sin(2 * Mathf.PI * t), Param("Sky", "_SunHeight"), 2);
        Assert.Equal(0f, Param("Stars", "_Night"));
        var sunVector = Find<MeshRenderer>("Sky").material.GetVector("_SunVector");
        // The sky's sun vector mirrors the sun's forward direction on x, checked to one decimal.
        Assert.Equal(-Host.Find("Sun").transform.forward.x, sunVector.x, 1);
        var noon = RenderSettings.ambientLight;
        // The next 70 seconds must cross exactly one sunrise and one sunset, leave a different
        // ambient colour than at noon, and raise the stars' night value above zero.
        Cmd("wait 70");
        Assert.Equal((1, 1), (sunrise, sunset));
        Assert.NotEqual(noon, RenderSettings.ambientLight);
        Assert.True(Param("Stars", "_Night") > 0f);

        // Sleeping skips the night to sunrise; by day it does nothing.
        level.Day.time = 0.3f;
        Cmds("tap Sleep", "wait 1.5");
        Assert.InRange(level.Day.time, 0.31f, 0.33f);
        level.Day.time = 0.6f;
        // From 0.6 the skip carries time into the 0.95 to 0.96 band and raises a second sunrise.
        Cmds("tap Sleep", "wait 1.1");
        Assert.InRange(level.Day.time, 0.95f, 0.96f);
        Assert.Equal(2, sunrise);

        // With night as long as day, sunrise (0) comes before sunset (0.5): a night over the wrap is skipped too.
        var even = new GameObject("EvenDay");
        // The object stays inactive while its components are set up, so dayLength and nightLength
        // are already in place before Unity runs the new component's Awake and OnEnable on
        // activation.
        even.SetActive(false);
        var day = even.AddComponent<DayTimeController>();
        (day.dayLength, day.nightLength) = (50f, 50f);
        int rose = 0;
        day.OnSunrise.AddListener(() => rose++);
        even.SetActive(true);
        Cmd("wait 0.1");
        day.time = 0.7f;
        // SkipNight reports true when the time is inside the night; after 0.6 seconds the time has
        // wrapped to just past 0.
        Assert.True(day.SkipNight(0.5f));
        Cmd("wait 0.6");
        Assert.InRange(day.time, 0f, 0.01f);
        Assert.Equal(2, rose);
    }

    [Fact]
    public void SelfIlluminationFollowsTheTorchWeight()
    {
        Cmd("wait 0.2");
        Assert.Equal(10f, Param("Glow", "_Illumination"), 3);
        Use("Torch");
        // Closing the inventory after using the torch brings the interaction weight to 1, which
        // drops the glow's illumination from 10 to 0.2.
        Cmds("tap CloseInventory", "wait 0.5");
        Assert.Equal(1f, level.Interaction.weight);
        Assert.Equal(0.2f, Param("Glow", "_Illumination"), 3);
    }

    [Fact]
    public void SoundVolumesAreKeptAndMusicFadesOver()
    {
        // Removing the stored preferences makes the volumes start from their defaults instead of
        // values left by an earlier run.
        File.Delete("PlayerPrefs.txt");
        Cmd("wait 0.1");
        Assert.True(level.Sound.musicSource.isPlaying);
        Assert.Equal("DayMusic", level.Sound.musicSource.clip.name);
        Use("Apple");
        Assert.Equal(1, level.Sound.soundSources[4].playCount);
        Cmds("tap Settings", "wait 0.1", "slide Music 0.3", "slide Sound 0.6");
        Assert.Equal(0.3f, level.Sound.musicSource.volume);
        Assert.All(level.Sound.soundSources, s => Assert.Equal(0.6f, s.volume));

        // A second level built afresh must read the saved volumes, both in its sound controller
        // and in the settings sliders.
        var again = Level.Build();
        Host.Run(0.1f);
        Assert.Equal(0.3f, again.Sound.MusicVolume);
        Program.Run(again, new[] { "tap", "Settings" });
        Host.Run(0.1f);
        Assert.Equal(0.3f, Find<Slider>("Music").value);
        Assert.Equal(0.6f, Find<Slider>("Sound").value);

        // Sunset sets the night music: the volume fades out, the clip changes, it fades back.
        again.Day.time = 0.549f;
        Host.Run(1.6f);
        Assert.InRange(again.Sound.musicSource.volume, 0.1f, 0.25f);
        // The fade changes only the source volume; the saved music volume stays at 0.3.
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("Settings.MusicVolume"));
        Assert.Equal("DayMusic", again.Sound.musicSource.clip.name);
        Host.Run(5f);
        Assert.Equal("NightMusic", again.Sound.musicSource.clip.name);
        Assert.Equal(0.3f, again.Sound.musicSource.volume, 3);
    }

    [Fact]
    public void MenuButtonsLoadScenesQuitAndOpenTheStore()
    {
        // An empty save file is made so that tapping Erase can be seen to delete it.
        File.WriteAllBytes("buildings.sav", new byte[0]);
        Cmd("tap GoMenu");
        // GoMenu and GoLevel each store a pending scene index, 0 and 2, and both load scene 1
        // first, as the two log entries show.
        Assert.Equal(0, PlayerPrefs.GetInt("PendingScene", -1));
        Cmd("tap GoLevel");
        Assert.Equal(2, PlayerPrefs.GetInt("PendingScene", -1));
        Assert.Equal(2, log.Count(l => l == "LoadScene 1"));
        // The asynchronous load of the pending scene starts between 1.9 and 2.05 seconds after
        // LoadPending; the bar is part filled mid-load and reaches 1 once scene 2 is loaded.
        Cmds("tap LoadPending", "wait 1.9");
        Assert.DoesNotContain("LoadSceneAsync 2", log);
        Cmd("wait 0.15");
        Assert.Contains("LoadSceneAsync 2", log);
        Assert.InRange(Find<Slider>("LoadingBar").value, 0.2f, 0.9f);
        Cmd("wait 0.2");
        Assert.Equal(1f, Find<Slider>("LoadingBar").value);
        Assert.Equal(2, SceneManager.lastLoaded);
        Cmds("tap Review", "tap More", "tap Erase");
        Assert.Contains("OpenURL market://details?id=" + Application.bundleIdentifier, log);
        Assert.Contains("OpenURL market://search?q=pub:" + Application.companyName, log);
        Assert.False(File.Exists("buildings.sav"));
        Cmd("tap Quit");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void AdsGiveRewardsOnlyForAFinishedAd()
    {
        Assert.True(level.AdsGUI.activeSelf);
        Cmd("tap ShowAd");
        Assert.Contains("Ad shown: video", log);
        // Rewards apply only after a finished ad: hunger and HP go to 100, and wood and stone
        // reach 30 and 16.
        level.Inventory.Hunger = 40f;
        Level.Set(level.Inventory, "hp", 30f);
        Cmds("tap RewardFood", "tap RewardHP", "tap RewardWood", "tap RewardStone");
        Assert.Equal((100f, 100f, 30, 16), (level.Inventory.Hunger, level.Inventory.HP, Held("Wood"), Held("Stone")));
        Advertisement.Result = ShowResult.Skipped;
        Cmd("tap RewardWood");
        Advertisement.Result = ShowResult.Failed;
        Cmd("tap RewardStone");
        Assert.Equal((30, 16), (Held("Wood"), Held("Stone")));
        // A fixed seed makes the 100 random draws repeatable. The count subtracts the one ad shown
        // by ShowAd, so roughly half of the taps should show an ad.
        Random.InitState(7);
        for (int i = 0; i < 100; i++) Cmd("tap ProbablyAd");
        Assert.InRange(log.Count(l => l == "Ad shown: video") - 1, 30, 70);
    }

    /// <summary>
    /// Reads width and height from a PNG's IHDR chunk, stored as big-endian 32-bit integers at
    /// bytes 16 to 19 and 20 to 23.
    /// </summary>
    static (int, int) PngSize(string path)
    {
        var b = File.ReadAllBytes(path);
        return ((b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19], (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
    }

    [Fact]
    public void ScreenshotsAndTheCubemapStripAreWritten()
    {
        if (Directory.Exists("Screenshots")) Directory.Delete("Screenshots", true);
        var cube = Path.Combine("Assets", "Textures", "cube.png");
        if (File.Exists(cube)) File.Delete(cube);
        // With the counter at 5, the two screenshots are named screen_5 and screen_6, and the
        // counter ends at 7. F6 writes at four times 320 by 240, and F8 writes six 32-pixel cube
        // faces side by side.
        PlayerPrefs.SetInt("LastScreenshot", 5);
        Cmds("key F11", "key F6", "key F8");
        Assert.Equal((640, 480), PngSize("Screenshots/screen_5.png"));
        Assert.Equal((320 * 4, 240 * 4), PngSize("Screenshots/screen_6.png"));
        Assert.Equal(7, PlayerPrefs.GetInt("LastScreenshot"));
        Assert.Equal((6 * 32, 32), PngSize(cube));
    }

    [Fact]
    public void ProgressBarsFadeAndEachEventGetsItsOwnBar()
    {
        level.Interaction.progressbar.Value = 0.5f;
        Cmd("wait 0.5");
        // The bar is still shown 0.5 seconds after a value is set and hidden by 1.2 seconds.
        Assert.True(level.Interaction.progressbar.gameObject.activeSelf);
        Cmd("wait 0.7");
        Assert.False(level.Interaction.progressbar.gameObject.activeSelf);
        var events = Host.Find("Events").transform;
        GUIGlobal.self.EventHappened.Name = "+1 Wood";
        GUIGlobal.self.EventHappened.Name = "+2 Stone";
        // Each event name gets its own bar in order; after 1.3 seconds only one child is left
        // under Events.
        Assert.Equal(new[] { "+1 Wood", "+2 Stone" }, Texts(events.gameObject).Where(t => t != "").ToArray());
        Cmd("wait 1.3");
        Assert.Equal(1, events.childCount);
    }

    [Fact]
    public void SmallComponentsDoWhatTheirCodeSays()
    {
        // The menu slides out of view, and back in.
        var menu = (RectTransform)level.MenuGUI.transform;
        Cmd("wait 2");
        Assert.Equal(-320f, menu.offsetMin.x, 0);
        Cmds("tap MenuToggle", "wait 2");
        Assert.Equal(0f, menu.offsetMax.x, 0);

        // The quest icon picks the sprite of the tag that a trigger raised.
        var icon = Find<Image>("QuestIcon");
        Give("Wood", 10);
        Cmds("look Chest", "wait 0.6", "tap Action");
        Assert.Equal("Icons/ChestQuest", icon.sprite.name);
        Host.Find("QuestIcon").GetComponent<GUIIconSelector>().Item = "nothing";
        // A tag with no matching sprite leaves the last sprite in place.
        Assert.Equal("Icons/ChestQuest", icon.sprite.name);

        // The map camera follows the player; the eyes' camera culls additional geometry at 150.
        Teleport(new Vector3(3f, 0.93f, 2f));
        Cmd("wait 0.1");
        Assert.Equal(level.Player.transform.position, Host.Find("MapCamera").transform.position);
        var cull = level.Eyes.GetComponent<Camera>().layerCullDistances;
        // Layer 10 is culled at 150; layer 9 keeps 0, which in Unity means the camera's far plane.
        Assert.Equal((150f, 0f), (cull[10], cull[9]));

        // The spawner's gizmo: a red cube, and a green line forward.
        var spawner = Host.Find("Spawner").transform.position;
        Assert.Contains((spawner, Vector3.one, Color.red), Gizmos.Cubes);
        Assert.Contains((spawner, spawner + Vector3.forward * 1.5f, Color.green), Gizmos.Lines);

        // A material picker's tier stays within its textures.
        var picker = level.Eyes.transform.Find("SwordModel").GetComponent<MaterialPicker>();
        picker.PreviousTier();
        Assert.Equal(0, picker.tier);
        for (int i = 0; i < 12; i++) picker.NextTier();
        // Twelve NextTier calls stop at 9, and PreviousTier at 0 stays at 0.
        Assert.Equal(9, picker.tier);
        // None of the steps above may have logged an error.
        Assert.Empty(Host.Errors);
    }
}
