using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ChooseLevelTests : GameTest
{
    /// <summary>
    /// Three cards: level 0 played, with score, lives and gold; level 1 open; level 2 locked.
    /// idLevel starts at −1, so the 0 asserted below shows that the menu selected the first card.
    /// </summary>
    [Fact]
    public void ScrollingSelectsLevelsAndCardsShowScoreLivesMedalsOrLock()
    {
        PreLoadSceneController.idLevel = -1;
        PrefManager.SetPref(PrefManager.LevelScore, 0, 5000);
        PrefManager.SetPref(PrefManager.StartLiveLevel, 0, 20);
        PrefManager.SetPref(PrefManager.EndLiveLevel, 0, 18);
        PrefManager.SetPref(PrefManager.IsGoldLevel, 0, 1);
        Scenes.ChooseLevelMenu menu = Scenes.ChooseLevel(3);
        Host.Frame();

        ChooseSceneLevelController played = menu.cards[0], open = menu.cards[1], locked = menu.cards[2];
        Assert.Equal(0, PreLoadSceneController.idLevel);
        Assert.False(menu.list.playAnimator.GetBool("show"));
        Assert.True(played.GetComponent<Animator>().GetBool("Show"));
        Assert.Equal("5000", played.levelScoreText.text);
        Assert.Equal("18/20", played.liveText.text);
        Assert.Equal(Color.white, played.goldDiffImage.color);
        Assert.Equal(Scenes.UnearnedMedal, played.silverDiffImage.color);
        Assert.NotNull(played.bgImage.sprite);
        // An unplayed open card shows its number, id + 1, with its score and lives panels hidden.
        Assert.Equal("2", open.levelNumText.text);
        Assert.False(open.levelScoreText.transform.parent.gameObject.activeSelf);
        Assert.False(open.liveText.transform.parent.gameObject.activeSelf);
        Assert.False(open.lockGameObject.activeSelf);
        // Card 2 is not filled in yet: it has no background and a blank number. Only once the list
        // reaches card 1 does it show its lock.
        Assert.False(locked.bgImage.enabled);
        Assert.Equal("", locked.levelNumText.text);

        // Dragging one card height moves the content y by exactly that much and selects level 1.
        menu.Drag(Scenes.LevelCardSize);
        Assert.Equal(Scenes.LevelCardSize, menu.list.GetComponent<RectTransform>().anchoredPosition.y);
        Assert.Equal(1, PreLoadSceneController.idLevel);
        Assert.True(locked.lockGameObject.activeSelf);
        Assert.False(locked.bgImage.gameObject.activeSelf);

        // Moving onto the locked card keeps idLevel at 1, and Play there leaves the scene
        // unchanged. Card 0, now two cards away, loses its background.
        menu.Drag(Scenes.LevelCardSize);
        Assert.Equal(1, PreLoadSceneController.idLevel);
        Assert.True(menu.list.playAnimator.GetBool("show"));
        Assert.False(played.bgImage.enabled);
        menu.buttons.Play();
        Host.Frames(60);
        Assert.Equal(SceneSwitcher.chooseSceneName, Host.ActiveScene);

        // An overshoot of five cards is clamped to y 0 and reselects level 0.
        menu.Drag(-5 * Scenes.LevelCardSize);
        Assert.Equal(0f, menu.list.GetComponent<RectTransform>().anchoredPosition.y);
        Assert.Equal(0, PreLoadSceneController.idLevel);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Start copies the saved difficulty 2 into GameParametrs, and level 0's unreal unlock shows
    /// its button. With the autosave at level 0 and difficulty −1, the load animator's show flag
    /// turns false once the difficulty matches it.
    /// </summary>
    [Fact]
    public void DifficultyIsChosenHereAndUnrealOnlyWhereUnlocked()
    {
        PrefManager.SetPref(PrefManager.Difficult, 2);
        PrefManager.SetPref(PrefManager.LevelScore, 0, 1);
        PrefManager.SetPref(PrefManager.UnlockLevelUnreal, 0, 1);
        PrefManager.SetPref(PrefManager.AutoSaveIdLevel, 0);
        PrefManager.SetPref(PrefManager.AutoSaveStageDifficult, -1);
        Scenes.ChooseLevelMenu menu = Scenes.ChooseLevel(2);
        Host.Frame();

        Assert.Equal(2, GameParametrs.DIFFICULT);
        Assert.True(menu.difficult.unrealButton.activeSelf);
        Assert.True(menu.list.loadAnimator.GetBool("show"));

        menu.difficult.SetDifficult(-1);
        Host.Frame();
        Assert.Equal(-1, GameParametrs.DIFFICULT);
        Assert.Equal(-1, PrefManager.GetIntPref(PrefManager.Difficult));
        Assert.False(menu.list.loadAnimator.GetBool("show"));

        // Level 1 has no unreal unlock, so, as in DifficultMenu.IsUnrealUnlock, the button hides
        // and SetDifficult(0) replaces −1.
        menu.Drag(Scenes.LevelCardSize);
        Assert.False(menu.difficult.unrealButton.activeSelf);
        Assert.Equal(0, GameParametrs.DIFFICULT);
        Assert.True(menu.list.loadAnimator.GetBool("show"));
    }

    /// <summary>
    /// Play stores AdviceChoosePlay 1, marking the Play hint as taken, and fades to the magazine
    /// scene.
    /// </summary>
    [Fact]
    public void PlayMarksTheHintAndFadesToMagazine()
    {
        Scenes.ChooseLevelMenu menu = Scenes.ChooseLevel();
        Host.Frame();
        menu.buttons.Play();

        Assert.Equal(SceneSwitcher.magazineSceneName, RunUntilSceneChanges());
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.AdviceChoosePlay));
    }

    /// <summary>
    /// An autosave for level 0 at difficulty 0 sends Load to the preload scene.
    /// </summary>
    [Fact]
    public void LoadFadesToPreLoadGameWhenTheAutosaveIsForThisLevel()
    {
        PrefManager.SetPref(PrefManager.AutoSaveIdLevel, 0);
        PrefManager.SetPref(PrefManager.AutoSaveStageDifficult, 0);
        Scenes.ChooseLevelMenu menu = Scenes.ChooseLevel();
        Host.Frame();
        menu.buttons.Load();

        Assert.Equal(SceneSwitcher.preloadSceneName, RunUntilSceneChanges());
    }

    /// <summary>
    /// With no autosave prefs, Load does nothing for 60 frames; Escape then leads to the main menu.
    /// </summary>
    [Fact]
    public void LoadWithoutAutosaveStaysAndEscapeFadesToMainMenu()
    {
        Scenes.ChooseLevelMenu menu = Scenes.ChooseLevel();
        Host.Frame();
        menu.buttons.Load();
        Host.Frames(60);
        Assert.Equal(SceneSwitcher.chooseSceneName, Host.ActiveScene);

        Host.KeyDown(KeyCode.Escape);
        Assert.Equal(SceneSwitcher.mainMenuSceneName, RunUntilSceneChanges());
    }

    [Fact]
    public void AchievementsAndLeaderboardsOpenOnlyWhenSignedIn()
    {
        Scenes.ChooseLevelMenu menu = Scenes.ChooseLevel();
        GPSManager.ISAUTHENTICATE = false;
        Assert.Equal("", Printed(() => { menu.buttons.ShowAchievement(); menu.buttons.ShowLeaderboards(); }));

        GPSManager.ISAUTHENTICATE = true;
        string shown = Printed(() => { menu.buttons.ShowAchievement(); menu.buttons.ShowLeaderboards(); });
        Assert.Contains("achievements UI", shown);
        Assert.Contains("leaderboard UI", shown);
    }

    /// <summary>
    /// Play time starts 30 s short of one reward, and the panel must open within 200 frames. Taking
    /// the 500 raises shop money from 100 to 600 and total money to 500, counts one reward and
    /// clears the show flag; 130 frames later the panel is inactive.
    /// </summary>
    [Fact]
    public void PlayTimeOpensTheRewardAndGetRewardPaysIt()
    {
        PrefManager.SetPref(PrefManager.NumRewards, 0);
        PrefManager.SetPref(PrefManager.TimeRewards, RewardIcoController.timeToOneReward - 30f);
        PrefManager.SetPref(PrefManager.MagazineMoney, 100);
        Host.LoadScene(SceneSwitcher.chooseSceneName);
        RewardPanelController panel = Scenes.RewardIco(500, 900).rewardPanel;
        Host.Frames(2);
        Assert.False(panel.isActive);

        Assert.True(Host.FramesUntil(() => panel.isActive, 200, 0.5f));
        Assert.True(PrefManager.GetFloatPref(PrefManager.TimeRewards) >= RewardIcoController.timeToOneReward);
        Assert.Equal("+500", panel.rewardText.text);
        panel.GetReward();
        Assert.Equal(600, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.Equal(500, PrefManager.GetIntPref(PrefManager.TotalMoney));
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.NumRewards));
        Assert.False(panel.GetComponent<Animator>().GetBool("show"));
        Host.Frames(130);
        Assert.False(panel.isActive);

        // After the magazine scene loads, a TimeToReward object is still found.
        Host.LoadScene(SceneSwitcher.magazineSceneName);
        Assert.NotNull(GameObject.Find("TimeToReward"));
    }

    /// <summary>
    /// Without a NumRewards pref, the icon hides and TimeRewards is never written, even over 130
    /// frames.
    /// </summary>
    [Fact]
    public void BeforeRewardsAreOpenedTheIconHidesAndTimeIsNotCounted()
    {
        Host.LoadScene(SceneSwitcher.chooseSceneName);
        RewardIcoController ico = Scenes.RewardIco(500);
        Host.Frames(130, 1f);

        Assert.False(ico.gameObject.activeSelf);
        Assert.False(PrefManager.HasPref(PrefManager.TimeRewards));
    }

    /// <summary>
    /// IsShowRate 0 makes the popup show. Rate then prints a Play Store details link, stores 1 and
    /// hides the popup.
    /// </summary>
    [Fact]
    public void RatePopupShowsWhenDueAndRateOpensTheStore()
    {
        PrefManager.SetPref(PrefManager.IsShowRate, 0);
        RatePanelController rate = Scenes.RatePanel();
        Host.Frame();
        Assert.True(rate.gameObject.activeSelf);

        Assert.Contains("play.google.com/store/apps/details", Printed(rate.Rate));
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.IsShowRate));
        Assert.False(rate.gameObject.activeSelf);
    }

    /// <summary>
    /// NoRate also stores 1 and clears the show flag. A later panel hides both when that answer is
    /// stored and when the pref is missing.
    /// </summary>
    [Fact]
    public void NoRateAnswersForGoodAndTheAnsweredOrUndueHides()
    {
        PrefManager.SetPref(PrefManager.IsShowRate, 0);
        RatePanelController rate = Scenes.RatePanel();
        Host.Frame();
        rate.GetComponent<Animator>().SetBool("show", true);
        rate.NoRate();
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.IsShowRate));
        Assert.False(rate.GetComponent<Animator>().GetBool("show"));

        RatePanelController answered = Scenes.RatePanel();
        Host.Frame();
        Assert.False(answered.gameObject.activeSelf);
        PlayerPrefs.DeleteKey(PrefManager.IsShowRate);
        RatePanelController undue = Scenes.RatePanel();
        Host.Frame();
        Assert.False(undue.gameObject.activeSelf);
    }

    /// <summary>
    /// With a reward due, the reward hint shows while disableObjectUndoShow[0] and the next hint
    /// stay hidden. Taking the reward hides the hint within 7 frames, shows the next hint and hides
    /// disableObject[0].
    /// </summary>
    [Fact]
    public void HintHidesOnceItsAdviceIsTakenAndTheNextShows()
    {
        PrefManager.SetPref(PrefManager.NumRewards, 0);
        PrefManager.SetPref(PrefManager.TimeRewards, RewardIcoController.timeToOneReward);
        Host.LoadScene(SceneSwitcher.chooseSceneName);
        RewardPanelController panel = Scenes.RewardIco(500).rewardPanel;
        HandAdviceController hint = Scenes.HandAdvice(AdviceName.AdviceChooseReward);
        Host.Frames(10);
        Assert.True(hint.gameObject.activeSelf);
        Assert.False(hint.disableObjectUndoShow[0].activeSelf);
        Assert.False(hint.nextAdvice[0].activeSelf);

        panel.GetReward();
        Host.Frames(7);
        Assert.False(hint.gameObject.activeSelf);
        Assert.True(hint.nextAdvice[0].activeSelf);
        Assert.False(hint.disableObject[0].activeSelf);
    }

    /// <summary>
    /// An already taken hint hides at once, yet shows the next hint and leaves
    /// disableObjectUndoShow[0] active.
    /// </summary>
    [Fact]
    public void HintAlreadyTakenStaysHiddenFromTheStart()
    {
        PrefManager.SetPref(PrefManager.AdviceChoosePlay, 1);
        HandAdviceController hint = Scenes.HandAdvice(AdviceName.AdviceChoosePlay);
        Host.Frame();

        Assert.False(hint.gameObject.activeSelf);
        Assert.True(hint.nextAdvice[0].activeSelf);
        Assert.True(hint.disableObjectUndoShow[0].activeSelf);
    }

    /// <summary>
    /// The direct picker loads the scene named n_level and records n as idLevel.
    /// </summary>
    [Fact]
    public void DirectPickerLoadsTheLevelScene()
    {
        choose_level_controller picker = null;
        Host.Build(() => picker = new GameObject("Levels").AddComponent<choose_level_controller>());
        picker.chooseLevel(3);

        Assert.Equal("3_level", RunUntilSceneChanges());
        Assert.Equal(3, PreLoadSceneController.idLevel);
    }
}
