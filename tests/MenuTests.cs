/*
 * Drives the main menu scene through the test host, which loads scenes, plays frames, feeds keys
 * and records printed output and errors. Each test calls LoadMainMenu first. Its scene-loaded
 * handler picks up the menu's objects again on every load of main_menu, so tests that reload the
 * menu keep checking the live scene. Assertions read animator flags on the canvas, saved prefs,
 * static game flags and the text that Printed collects from an action. Tests that change the
 * machine culture rely on Dispose to restore the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Reassigned on every load of main_menu, so after a reload it points at the new scene's menu.
    /// </summary>
    MainMenuScene menu;
    /// <summary>
    /// Set only on the first load; later loads keep this instance, and it is the one the mute and
    /// reload checks read.
    /// </summary>
    AudioSource track;

    public override void Dispose()
    {
        // Two tests install a MachineCulture; without this reset the next test would start under
        // that culture and could save a different first-start language.
        CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        base.Dispose();
    }

    // main_menu with the Sound Track kept from its first load, and what a test adds; one frame played
    void LoadMainMenu(Action<MainMenuScene> add = null)
    {
        // The handler is never removed. It also runs on reloads a test causes, either directly or
        // through a language change, and add runs again each time, so a test's captured variables
        // follow the reloaded objects.
        Host.SceneLoaded += scene =>
        {
            if (scene != SceneSwitcher.mainMenuSceneName) return;
            if (track == null) track = Scenes.SoundTrack();
            menu = Scenes.MainMenu();
            add?.Invoke(menu);
        };
        Host.LoadScene(SceneSwitcher.mainMenuSceneName);
        Host.Frame();
    }

    /// <summary>
    /// Releases the key and then plays one frame so the menu's per-frame code sees it; tests search
    /// the returned text for Application.Quit.
    /// </summary>
    static string Escape()
    {
        return Printed(() => { Host.KeyUp(KeyCode.Escape); Host.Frame(); });
    }

    // the machine's language as the device would report it (the tests run with the invariant culture)
    class MachineCulture : CultureInfo
    {
        readonly string code, english;
        /// <summary>
        /// base("") builds the invariant culture, so everything except the three overridden names
        /// stays invariant.
        /// </summary>
        public MachineCulture(string code, string english) : base("") { this.code = code; this.english = english; }
        public override string Name { get { return code; } }
        public override string EnglishName { get { return english; } }
        /// <summary>
        /// Takes the first two characters of the code: "de-DE" gives "de" and "fo-FO" gives "fo"; a
        /// code shorter than two characters would throw.
        /// </summary>
        public override string TwoLetterISOLanguageName { get { return code.Substring(0, 2); } }
    }

    [Fact]
    public void MainMenuStartsWithNoMoneyAndMusicAndContinueFadesToLevelChoice()
    {
        LoadMainMenu();

        // The money pref must exist and hold 0 after the first menu load.
        Assert.True(PrefManager.HasPref(PrefManager.TotalMoney));
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.TotalMoney));
        Assert.True(track.enabled);
        menu.main.continueGame();
        // RunUntilSceneChanges must report choose_level_menu after continueGame.
        Assert.Equal(SceneSwitcher.chooseSceneName, RunUntilSceneChanges());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MenuButtonsShowTheirPanelsAndAuthorsBackHidesIt()
    {
        LoadMainMenu();

        menu.main.callSettingsMenu();
        menu.main.callCloudMenu();
        menu.main.callAuthorsMenu();
        // All three flags are still true after three calls, so opening one panel does not clear
        // the others; only ShowAuthors is checked after authors back.
        Assert.True(menu.canvas.GetBool("ShowSettings"));
        Assert.True(menu.canvas.GetBool("ShowCloud"));
        Assert.True(menu.canvas.GetBool("ShowAuthors"));
        menu.authors.backToMainMenu();
        Assert.False(menu.canvas.GetBool("ShowAuthors"));
    }

    [Fact]
    public void LeaderboardOpensOnlyWhenSignedInAndOtherGamesOpensTheDeveloperPage()
    {
        LoadMainMenu();

        // The same leaderboard handler is called with the static sign-in flag off and then on;
        // only the second call may print leaderboard.
        GPSManager.ISAUTHENTICATE = false;
        Assert.DoesNotContain("leaderboard", Printed(menu.main.ShowLeaderboardUI));
        GPSManager.ISAUTHENTICATE = true;
        Assert.Contains("leaderboard", Printed(menu.main.ShowLeaderboardUI));
        Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=Sample+Studio", Printed(menu.main.OtherGames));
    }

    [Fact]
    public void EscapeClosesAnOpenPanelAndQuitsOnlyFromTheStartPosition()
    {
        LoadMainMenu();
        RectTransform main = menu.main.GetComponent<RectTransform>();
        Vector3 start = main.localPosition;

        menu.main.callAuthorsMenu();
        // Moves the main panel 1080 left of its start, the offset this test treats as a panel
        // being open. Both Escapes below happen at this offset and must close a panel without
        // quitting.
        main.localPosition = start + new Vector3(-1080f, 0f, 0f);
        Assert.DoesNotContain("Application.Quit", Escape());
        Assert.False(menu.canvas.GetBool("ShowAuthors"));
        menu.main.callSettingsMenu();
        Assert.DoesNotContain("Application.Quit", Escape());
        Assert.False(menu.canvas.GetBool("ShowSettings"));

        // Back at the start position, quitting also depends on FadeController.isClose: with it
        // false, ExitApp prints no quit; with it true, Escape does.
        main.localPosition = start;
        FadeController.isClose = false;
        Assert.DoesNotContain("Application.Quit", Printed(menu.main.ExitApp));
        FadeController.isClose = true;
        Assert.Contains("Application.Quit", Escape());
    }

    [Fact]
    public void MusicAndEffectsSwitchOffAreSavedShownAtTheNextMenuAndMusicComesBack()
    {
        LoadMainMenu();

        // Both calls toggle: from the default on state they switch off, and the second muteMusic
        // below switches music on again, with the saved prefs following as 0 and 1.
        menu.settings.muteMusic();
        menu.settings.muteEffect();
        Assert.False(GameParametrs.ISSOUND);
        Assert.False(GameParametrs.ISEFFECT);
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.SoundMusic));
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.SoundEffect));
        Assert.False(track.enabled);

        // The reload shows the off state comes from saved values: the kept track stays disabled
        // and the off icons are the active ones.
        Host.LoadScene(SceneSwitcher.mainMenuSceneName);
        Host.Frame();
        Assert.False(track.enabled);
        Assert.False(menu.settings.sound.gameObject.activeSelf);
        Assert.True(menu.settings.sound_off.gameObject.activeSelf);
        Assert.False(menu.settings.effect.gameObject.activeSelf);
        Assert.True(menu.settings.effect_off.gameObject.activeSelf);

        menu.settings.muteMusic();
        Assert.True(GameParametrs.ISSOUND);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.SoundMusic));
        Assert.True(track.enabled);
        Assert.True(menu.settings.sound.gameObject.activeSelf);
        Assert.False(menu.settings.sound_off.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EffectSoundsPlayOnlyWhileEffectsAreOn()
    {
        LoadMainMenu();
        AudioClip[] clips = { new AudioClip { name = "bang_0" }, new AudioClip { name = "bang_1" } };
        Func<AudioSource> bang = () =>
        {
            GameObject go = new GameObject("Bang");
            // The object is built inactive and activated only after container and source are set,
            // so the effect's startup code finds them wired.
            go.SetActive(false);
            AudioEffectManager effect = go.AddComponent<AudioEffectManager>();
            effect.container = go.AddComponent<AudioContainer>();
            effect.container.audio = new List<AudioClip>(clips);
            effect.source = go.AddComponent<AudioSource>();
            go.SetActive(true);
            return effect.source;
        };

        menu.settings.muteEffect();
        AudioSource silent = bang();
        // With effects off the new source must be muted and silent; after the second toggle a new
        // effect plays unmuted with a clip from clips.
        Assert.True(silent.mute);
        Assert.False(silent.isPlaying);
        menu.settings.muteEffect();
        AudioSource loud = bang();
        Assert.False(loud.mute);
        Assert.True(loud.isPlaying);
        Assert.Contains(loud.clip, clips);
    }

    [Fact]
    public void LanguageButtonOpensOnlyInSettingsAndBackClosesBoth()
    {
        LoadMainMenu();
        Animator panel = menu.settings.languagePanel;

        // Outside settings the button does nothing, so the panel stays inactive; inside, each
        // press flips show, and settings back clears both show and ShowSettings.
        menu.settings.ButtonLanguage();
        Assert.False(panel.gameObject.activeSelf);
        menu.main.callSettingsMenu();
        menu.settings.ButtonLanguage();
        Assert.True(panel.gameObject.activeSelf);
        Assert.True(panel.GetBool("show"));
        menu.settings.ButtonLanguage();
        Assert.False(panel.GetBool("show"));
        menu.settings.ButtonLanguage();
        menu.settings.backToMainMenu();
        Assert.False(panel.GetBool("show"));
        Assert.False(menu.canvas.GetBool("ShowSettings"));
    }

    [Fact]
    public void ChosenLanguageIsSavedAndTheReloadedMenuShowsItsTextsAndFont()
    {
        // Saved before the load, so the first build of the menu already uses this language.
        PrefManager.SetPref(PrefManager.Language, "ar");
        TextMeshProUGUI play = null;
        Text settingsTitle = null;
        LocalizationButtonLanguageChange chinese = null;
        LoadMainMenu(m =>
        {
            settingsTitle = Scenes.SmartLocalizedText("MainMenu_Settings");
            play = Scenes.LocalizedLabel(m.main.transform, Localization.NameList.MainMenu_Play);
            chinese = Scenes.LanguageButton(m, LanguageListGameSupport.zh_CHT);
        });
        Assert.Equal("العب", play.text);
        Assert.True(play.isRightToLeftText);

        menu.main.callSettingsMenu();
        menu.settings.ButtonLanguage();
        // One frame after opening the language panel; after the push, up to 120 frames are played
        // until the host holds two scenes, then one more frame.
        Host.Frame();
        chinese.Push();
        Assert.True(Host.FramesUntil(() => Host.Scenes.Count == 2, 120));
        Host.Frame();

        // The saved code is written with a hyphen although the enum member is zh_CHT; the font and
        // material switch to the CJK asset, right-to-left is off and the parent's scale is back to
        // one.
        Assert.Equal("zh-CHT", PrefManager.GetStringPref(PrefManager.Language));
        Assert.Equal("開始遊戲", play.text);
        Assert.Equal("設定", settingsTitle.text);
        Assert.Equal("NotoSansCJK SDF", play.font.name);
        Assert.Equal("NotoSansCJK SDF Material", play.fontMaterial.name);
        Assert.False(play.isRightToLeftText);
        Assert.Equal(Vector3.one, play.transform.parent.localScale);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RightToLeftLanguageMirrorsButtonsAndSwapsAlignmentOfOtherTexts()
    {
        PrefManager.SetPref(PrefManager.Language, "fa");
        TextMeshProUGUI play = null, number = null;
        LoadMainMenu(m =>
        {
            play = Scenes.LocalizedLabel(m.main.transform, Localization.NameList.MainMenu_Play);
            // A label with no localization, placed beside play, shows how other texts are aligned
            // in a right-to-left language.
            number = new GameObject("Num", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            number.transform.SetParent(play.transform.parent, false);
        });

        Assert.Equal("بازی", play.text);
        Assert.Equal("NotoSansArabic SDF", play.font.name);
        Assert.True(play.isRightToLeftText);
        Vector3 mirrored = new Vector3(-1f, 1f, 1f);
        // Both parent and label are mirrored, so the label's net x scale is -1 × -1 = 1; the
        // localized label becomes Left while the plain one becomes Right.
        Assert.Equal(mirrored, play.transform.parent.localScale);
        Assert.Equal(mirrored, play.transform.localScale);
        Assert.Equal(TextAlignmentOptions.Left, play.alignment);
        Assert.Equal(TextAlignmentOptions.Right, number.alignment);
    }

    /// <summary>
    /// Each case gives a machine culture, the code that must be saved on first start and the
    /// expected Play text: German is kept, while Dutch and Faroese both fall back to en.
    /// </summary>
    [Theory]
    [InlineData("de-DE", "German (Germany)", "de", "Spielen")]
    [InlineData("nl-NL", "Dutch (Netherlands)", "en", "Play")]
    [InlineData("fo-FO", "Faroese (Faroe Islands)", "en", "Play")]
    public void FirstStartTakesTheMachinesLanguageWhenTheGameHasItElseEnglish(string culture, string english, string saved, string text)
    {
        // With no language saved, the first start reads this culture.
        CultureInfo.CurrentUICulture = new MachineCulture(culture, english);
        TextMeshProUGUI play = null;
        LoadMainMenu(m => play = Scenes.LocalizedLabel(m.main.transform, Localization.NameList.MainMenu_Play));

        Assert.Equal(saved, PrefManager.GetStringPref(PrefManager.Language));
        Assert.Equal(text, play.text);
    }

    [Fact]
    public void OldTextScriptShowsItsKeyInTheMachinesLanguage()
    {
        CultureInfo.CurrentUICulture = new MachineCulture("de-DE", "German (Germany)");
        Text play = null;
        LoadMainMenu(m => play = Scenes.OldText("MainMenu_Play"));

        Assert.Equal("Spielen", play.text);
    }

    [Fact]
    public void PreLaunchPressesContinueHalfASecondAfterTheMenuStarts()
    {
        // The controller gets the menu's main component and presses continue on it by itself.
        LoadMainMenu(m => new GameObject("PreLaunch").AddComponent<PreLaunchController>().menuController = m.main);

        // After 25 frames the menu is still the only scene; the later scene change must come with
        // Time.time between 0.95 and 1.1.
        Host.Frames(25);
        Assert.Single(Host.Scenes);
        Assert.Equal(SceneSwitcher.chooseSceneName, RunUntilSceneChanges());
        Assert.InRange(Time.time, 0.95f, 1.1f);
    }
}
