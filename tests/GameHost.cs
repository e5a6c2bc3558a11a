// The host's part for the tests: what a Unity scene or prefab would hold, built with the names the game's code looks up.
// Each test starts from a clean engine, empty prefs in a file of its own, and the game's static state as at a first start.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for each test, so this constructor resets everything before every
/// test; the tests run one at a time because they share static state and the host.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        // Each process gets its own prefs file under the temp folder, set before Reset and
        // DeleteAll, so separate test runs do not share prefs.
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "td-tests-" + Environment.ProcessId, "prefs.txt"));
        Host.Reset();
        PlayerPrefs.DeleteAll();
        FadeController.isClose = true;
        GameParametrs.ISSOUND = true;
        GameParametrs.ISEFFECT = true;
        GameParametrs.ISPLAY = true;
        GameParametrs.DIFFICULT = 0;
        Localization.lanMan = null;
        text_scr.lanMan = null;
        GPSManager.ISAUTHENTICATE = false;
        interface_controller.moneyText = interface_controller.lifeText = interface_controller.waveText = null;
        // activeUntil is private and static, so it is reset through reflection.
        typeof(fps_Controller).GetField("activeUntil", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0f);
        WinGameMenu.IsShow = LoseGameMenu.IsShow = game_menu_interface.isShow = GameBonusMenuController.IsShow = GunIcoController2_0.isSomeIcoActive = SpecialBonusButton.isSomeBonusActive = false;
        BonusButtonAnimateController.IsON = true;
    }

    public virtual void Dispose()
    {
        // Reset again after the test, so nothing it built carries into the next one.
        Host.Reset();
    }

    // what the game printed while doing action (the stand-ins print what they were asked)
    protected static string Printed(Action action)
    {
        // Console.Out is put back even when action throws.
        TextWriter old = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(old); }
        return output.ToString();
    }

    // runs action as on a device whose locale writes decimals with a comma
    protected static void OnCommaLocale(Action action)
    {
        System.Globalization.CultureInfo old = System.Globalization.CultureInfo.CurrentCulture;
        // Cloned from the invariant culture so that only the separators change: 1234.5 is written
        // 1234,5.
        System.Globalization.CultureInfo comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        System.Globalization.CultureInfo.CurrentCulture = comma;
        try { action(); }
        finally { System.Globalization.CultureInfo.CurrentCulture = old; }
    }

    // drives frames until the game has switched to another scene; the name of that scene
    protected static string RunUntilSceneChanges(int maxFrames = 600)
    {
        string scene = Host.ActiveScene;
        // If no switch happens within maxFrames, the old scene's name is returned and the caller's
        // assertion fails on it.
        Host.FramesUntil(() => Host.ActiveScene != scene, maxFrames);
        return Host.ActiveScene;
    }
}

public static partial class Scenes
{
    // first_scene: LoadGame with its FadeController and title
    public static LoadGame FirstScene()
    {
        LoadGame loadGame = new GameObject("LoadGame").AddComponent<LoadGame>();
        loadGame.fade = Fade();
        loadGame.title = new GameObject("Title");
        loadGame.title.SetActive(false);
        return loadGame;
    }

    public static FadeController Fade()
    {
        // The Image is on the object before FadeController is added, so the controller finds it
        // from its first call.
        return new GameObject("Fade", typeof(Image)).AddComponent<FadeController>();
    }
}
