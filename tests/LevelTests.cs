/*
 * Tests a regular level from loading to its end: starting values and shown stats, data read under
 * a comma-decimal locale, trail marks, difficulty and enemy lives, spawning and pay, the win and
 * lose screens with their records and scene switches, the pre-load scene, pause, speed, menu,
 * camera and frame-rate control, the fifth-wave autosave and the first-play lessons. Most tests
 * start through LevelTest.Started, which skips the lessons and starts the lines; KillUntil drives
 * frames and kills each enemy as it comes so a level can be played through. State is read from
 * statics, prefs, UI texts found by hierarchy path and scene objects.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Text of one counter in the interface canvas's top panel, found by path; the names used are
    /// Life, Money and Wave.
    /// </summary>
    static string Stat(string name)
    {
        return GameObject.Find("Interface Camera/Canvas/Panel_up/Stats_bg/" + name + "/Num").GetComponent<TextMeshProUGUI>().text;
    }

    [Fact]
    public void LoadingALevelSetsLivesMoneyTowerButtonsLinesPoolsAndBoughtBonuses()
    {
        // The bonus prefs are set before loading because the checks right after loading expect
        // them already applied.
        PrefManager.SetPref(PrefManager.BonusSkillDamage, 10);
        PrefManager.SetPref(PrefManager.TowerDamageBonus, 1, 20);
        PrefManager.SetPref(PrefManager.timeToBonusDamageActive, 1);
        Scenes.Level level = Scenes.LoadLevel(2);

        Assert.Empty(Host.Errors);
        Assert.Equal("20", Stat("Life"));
        Assert.Equal("290", Stat("Money"));
        Assert.Equal("1/3", Stat("Wave"));
        Assert.Equal(new[] { "100", "150", "120", "" }, level.Loader.towers.Take(4).Select(b => b.priceText.GetComponent<TextMeshProUGUI>().text));
        Assert.Equal(11f, level_loader.towerParametrs[0][0].damage, 3);
        Assert.Equal(39f, level_loader.towerParametrs[1][0].damage, 3);
        Assert.Equal(4, level_loader.enemyLines.Count);
        Assert.Equal(45f, level_loader.enemyLines[0].lives, 3);
        // At difficulty 0 the enemies' percent is 120, as the wave test also shows.
        Assert.Equal(120f, level_loader.CURRENTPERCENT);
        // Pools are filled on load: the first four tank groups hold 4, 4, 5 and 0 objects.
        Assert.Equal(new[] { 4, 4, 5, 0 }, Enumerable.Range(0, 4).Select(i => level_factory.tanks.GetChild(i).childCount));
        Assert.Equal(2, level_factory.planes.GetChild(0).childCount);
        Assert.Equal(3, level_factory.towers.GetChild(2).GetChild(7).childCount);
    }

    [Fact]
    public void OnACommaDecimalLocaleALevelReadsItsDataFilesAsWritten()
    {
        // The culture uses a comma for decimals and a dot for groups, so a parse under it would
        // treat the dot in the data files as a group separator; every value must still come out as
        // written.
        OnCommaLocale(() =>
        {
            Scenes.Level level = Scenes.LoadLevel(2);
            // Switching the bonus menu on loads its donate prices.
            level.BonusMenu.gameObject.SetActive(true);
            Assert.Equal(0.5f, level_loader.enemyLines[0].speed);
            Assert.Equal(1.5f, level_loader.enemyLines[0].timeDelta);
            Assert.Equal(0.8f, level_loader.towerParametrs[1][0].vFire);
            Assert.Equal(3.4f, level_loader.planeParametrs[1].v);
            Assert.Equal(49.99f, level.BonusMenu.pricesDonate[4]);
            Assert.Empty(Host.Errors);
        });
    }

    [Fact]
    public void TrailMarksTurnAtTheirKindsRateAndFlipOnlyOnRoadsRunningRightToLeft()
    {
        Scenes.Level level = Scenes.LoadLevel(2);
        // an air route turning left by a right angle; a mark every 5 steps of 10, 1.7 * 0.08 degrees a unit
        level.Road.roads.makeTrails(new List<List<Vector3>> { new List<Vector3> { new Vector3(-400f, 0f), new Vector3(0f, 0f), new Vector3(0f, 400f) } }, 1);
        // Marks of the new route: the last child of level/roads, then the children of its first
        // child, in order.
        Transform[] marks = GameObject.Find("level/roads").transform.Cast<Transform>().Last().GetChild(0).Cast<Transform>().ToArray();
        // The z difference between neighbouring marks is wrapped into -180..180, so 359 to 1
        // counts as 2. The largest step is the sharpest turn: 5 steps × 10 units × 1.7 × 0.08 =
        // 6.8 degrees.
        float turn = Enumerable.Range(1, marks.Length - 1).Max(i => ((marks[i].eulerAngles.z - marks[i - 1].eulerAngles.z) % 360f + 540f) % 360f - 180f);
        Assert.Equal(6.8f, turn, 1);

        MultiRoadTrails multi = GameObject.Find("level/multiroads").GetComponent<MultiRoadTrails>();
        // The first road runs from x 400 to -400 (right to left), the second from left to right;
        // only the first's marks are flipped to a negative x scale.
        multi.makeTrails(new List<List<Vector3>> { new List<Vector3> { new Vector3(400f, 0f), new Vector3(-400f, 0f) },
            new List<Vector3> { new Vector3(-400f, 100f), new Vector3(400f, 100f) } }, 0);
        Transform roads = GameObject.Find("level/multiroads").transform.Cast<Transform>().Last();
        Assert.True(roads.GetChild(0).GetChild(0).localScale.x < 0f);
        Assert.True(roads.GetChild(1).GetChild(0).localScale.x > 0f);
    }
}

public class LevelWaveTests : LevelTest
{
    [Fact]
    public void TheDifficultySetsTheEnemiesPercentAndDamageCountsAgainstIt()
    {
        // Each pair is a difficulty and the percent expected; each pass starts level 0 again.
        foreach (var (difficult, percent) in new[] { (0, 120f), (1, 110f), (2, 100f), (-1, 150f) })
        {
            GameParametrs.DIFFICULT = difficult;
            Started(0);
            Assert.Equal(percent, level_loader.CURRENTPERCENT);
        }
        // the fourth start of the last unlocked level in a row: its enemies have 3% fewer lives
        Assert.Equal(29.1f, level_loader.enemyLines[0].lives, 3);
        // The first tank can take up to 100 frames to appear.
        Assert.True(Host.FramesUntil(() => tank_controller.currentTanks.Count > 0, 100, Dt));
        enemies_controller tank = tank_controller.currentTanks[0].GetComponent<enemies_controller>();
        Assert.True(tank.SetDamage(43.5f));
        Assert.False(tank.SetDamage(0.3f));
    }

    [Fact]
    public void LinesSpawnFollowTheRoadPayOnAKillAndCostALifeAtTheEnd()
    {
        Started(0);
        Assert.True(Host.FramesUntil(() => tank_controller.currentTanks.Count > 0, 100, Dt));
        Transform first = tank_controller.currentTanks[0];
        // Precision 0 compares whole units: the tank appears at the road's start, x -400.
        Assert.Equal(-400f, first.position.x, 0);
        Host.Frames(30, Dt);
        // In 30 frames (1 s) the tank has moved more than 40 units along the road.
        Assert.True(first.position.x > -400f + 40f);

        // Damage well above its lives kills it: it switches off, pays, counts one death and leaves
        // a bang at its x.
        first.GetComponent<enemies_controller>().SetDamage(1000f);
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal(255, interface_controller.money);
        Assert.Equal(1, level_loader.enemiesDeathCount);
        GameObject bang = level_factory.bangs.Cast<Transform>().SelectMany(t => t.Cast<Transform>()).Single(b => b.gameObject.activeSelf).gameObject;
        Assert.Equal(first.position.x, bang.transform.position.x);
        // 31 frames later the bang is over.
        Host.Frames(31, Dt);
        Assert.False(bang.activeSelf);

        // Wave 2 begins once the first line is done; the enemies that reached the end by then have
        // cost lives.
        Assert.True(Host.FramesUntil(() => interface_controller.wave == 2, 1500, Dt));
        Assert.Equal(17, interface_controller.life);
        Assert.Equal("2/3", GameObject.Find("Interface Camera/Canvas/Panel_up/Stats_bg/Wave/Num").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(119f, level_loader.CURRENTPERCENT, 3);
        Assert.Empty(Host.Errors);
    }
}

public class LevelEnemiesTests : LevelTest
{
    [Fact]
    public void ARoadWithOneSubRouteTakesEveryEnemyOfEachKind()
    {
        Started(0);
        // Removing each road's second sub-route leaves one, so every enemy of each type must start
        // on it, at x -400.
        level_factory.road.road[0].RemoveAt(1);
        level_factory.road.airRoad[0].RemoveAt(1);
        level_factory.road.shipRoad[0].RemoveAt(1);
        for (int type = 0; type < 3; type++)
            for (int i = 0; i < 2; i++)
                Assert.Equal(-400f, level_factory.createEnemy(type, 0, 100f, 0.5f, 5, 0).position.x, 0);
    }

    [Fact]
    public void AnEnemyWithoutALifeEmitterTakesDamage()
    {
        Started(0);
        ((GameObject)Resources.Load("prefabs/tanks/tank_19")).GetComponent<enemies_controller>().lifeEmmiterTransform = null;
        enemies_controller tank = level_factory.createEnemy(0, 19, 100f, 0.5f, 5, 0).GetComponent<enemies_controller>();
        Assert.True(tank.SetDamage(60f));
        Assert.Equal(0.5f, tank.lifeSR[0].color.r, 3);
    }
}

// a level started as after the first-play lessons; the enemies killed as they come
public abstract class LevelTest : GameTest
{
    /// <summary>
    /// One frame at 30 frames a second, the step passed to the frame loops of these tests.
    /// </summary>
    protected const float Dt = 1f / 30f;

    /// <summary>
    /// Unlocks level id and marks the three lessons done, loads the level and starts its lines at
    /// once.
    /// </summary>
    protected static Scenes.Level Started(int id)
    {
        PrefManager.SetPref(PrefManager.UnlockLevel, id);
        PrefManager.SetPref(PrefManager.AdviceGameTowerUpdate, 1);
        PrefManager.SetPref(PrefManager.AdviceGameStartGame, 1);
        PrefManager.SetPref(PrefManager.AdviceGameTowerSetup, 1);
        Scenes.Level level = Scenes.LoadLevel(id);
        level.Game.startLines();
        return level;
    }

    // every enemy on the field is killed as soon as it appears, until cond holds
    protected static bool KillUntil(System.Func<bool> cond, int frames = 3000)
    {
        // The enemies are copied to an array before each frame's damage, so the loop walks a fixed
        // set even if kills change the lists. Returns false if cond has not held within the given
        // frames.
        return Host.FramesUntil(() =>
        {
            foreach (Transform t in tank_controller.currentTanks.Concat(plane_controller.currentPlanes).Concat(ship_controller.currentShips).ToArray())
                t.GetComponent<enemies_controller>().SetDamage(1e6f);
            return cond();
        }, frames, Dt);
    }

}

public class LevelEndTests : LevelTest
{
    [Fact]
    public void WinOpensWhenTheLastLineIsKilledAndRecordsTheLevel()
    {
        UnityEngine.Advertisements.Advertisement.Initialize("test");
        GPSManager.ISAUTHENTICATE = true;
        UnityEngine.Social.ReportedScores.Clear();
        // The death count goes on from this stored total: 10000 plus the 15 killed here.
        PrefManager.SetPref(PrefManager.TotalEnemies, 10000);
        Scenes.Level level = Started(2);
        PrefManager.SetPref(PrefManager.AutoSaveIdLevel, 2);
        // 100 is spent so that money matches the score and reward sums below.
        interface_controller.setMoney(interface_controller.money - 100);

        Assert.True(KillUntil(() => WinGameMenu.IsShow));
        Assert.Equal(3, interface_controller.wave);
        Assert.Equal(10015, level_loader.enemiesDeathCount);
        Assert.Equal(20, interface_controller.life);
        // Winning level 2 leaves the unlock pref at 2.
        Assert.Equal(2, PrefManager.GetIntPref(PrefManager.UnlockLevel));
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.ExpirienceLevel));
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.IsGoldLevel, 2));
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.UnlockLevelUnreal, 2));
        Assert.Equal(20, PrefManager.GetIntPref(PrefManager.EndLiveLevel, 2));
        // 290 + the lines' prices 81, spent 100: 1^2 * 3.71 * 4 * 10000
        Assert.Equal(148400, PrefManager.GetIntPref(PrefManager.LevelScore, 2));
        // 0.75 * 140 / sqrt(0.8) + 35.5 = 152, less the 30% that an ad would add
        Assert.Equal(117, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.Contains(("CgkIx6KFouoHEAIQEQ", 148400L), UnityEngine.Social.ReportedScores);
        Assert.Contains("CgkIx6KFouoHEAIQAQ", GooglePlayGames.PlayGamesPlatform.UnlockedAchievements);
        Assert.Contains("CgkIx6KFouoHEAIQCw", GooglePlayGames.PlayGamesPlatform.UnlockedAchievements);
        // Winning writes no rate flag and deletes the autosave.
        Assert.False(PrefManager.HasPref(PrefManager.IsShowRate));
        Assert.False(PrefManager.HasPref(PrefManager.AutoSaveIdLevel));
        Assert.Empty(Host.Errors);

        // a tap while the screen is still fading is let go; the next one switches
        FadeController.isClose = false;
        level.Win.CallChooseMenu();
        FadeController.isClose = true;
        level.Win.CallChooseMenu();
        Assert.Equal(SceneSwitcher.chooseSceneName, RunUntilSceneChanges());
    }
}

public class LevelLoseTests : LevelTest
{
    [Fact]
    public void LoseOpensAtNoLivesAndRestartDeletesTheAutosave()
    {
        Scenes.Level level = Started(0);
        // With two lives, two enemies reaching the end lose the game.
        interface_controller.life = 2;
        PrefManager.SetPref(PrefManager.AutoSaveIdLevel, 0);
        // An autosave that the restart must delete.
        PrefManager.SetPref(PrefManager.AutoSaveTowerNum, 1);

        Assert.True(Host.FramesUntil(() => LoseGameMenu.IsShow, 1500, 1f / 30f));
        Assert.Equal(0, interface_controller.life);
        Assert.False(GameParametrs.ISPLAY);
        Assert.False(level.Win.gameObject.activeSelf);

        level.Lose.Restart();
        Assert.False(PrefManager.HasPref(PrefManager.AutoSaveIdLevel));
        Assert.False(PrefManager.HasPref(PrefManager.AutoSaveTowerNum));
        // Restart goes through the pre-load scene.
        Assert.Equal(SceneSwitcher.preloadSceneName, RunUntilSceneChanges());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LoseExitGoesToTheLevelChoice()
    {
        Scenes.Level level = Started(0);
        // The lose menu is switched on by hand, without losing.
        level.Lose.gameObject.SetActive(true);
        level.Lose.ExitGame();
        Assert.Equal(SceneSwitcher.chooseSceneName, RunUntilSceneChanges());
    }
}

public class PreLoadTests : GameTest
{
    // loads the pre-load scene for level 3 and runs it until the level is active; the loading texts shown on the way
    PreLoadSceneController preload;

    public PreLoadTests()
    {
        // Builds the pre-load scene's objects each time the host loads that scene and keeps its
        // controller. xUnit creates a new instance for each test, so this runs once per test.
        Host.SceneLoaded += scene => { if (scene == SceneSwitcher.preloadSceneName) preload = Scenes.PreLoadScene(); };
    }

    System.Collections.Generic.List<string> Preload()
    {
        PreLoadSceneController.idLevel = 3;
        Host.LoadScene(SceneSwitcher.preloadSceneName);
        var texts = new System.Collections.Generic.List<string>();
        // A destroyed or missing controller converts to false, so texts are taken only while it
        // exists, until 3_level is active or 300 frames pass.
        Host.FramesUntil(() => { if (preload) texts.Add(preload.text.text); return Host.ActiveScene == "3_level"; }, 300);
        return texts;
    }

    [Fact]
    public void EveryOtherLoadShowsAnAdThenLoadsTheLevelWithItsProgress()
    {
        UnityEngine.Advertisements.Advertisement.Initialize("test");
        UnityEngine.Advertisements.Advertisement.Shown.Clear();
        PreLoadSceneController.isNeedShowPromo = false;
        PrefManager.SetPref(PrefManager.UnlockLevel, 3);

        // An ad shows on every second load: none on the first, one on the second, none on the
        // third. Once SpecialOffer is set, no more ads show.
        var texts = Preload();
        // Empty texts are dropped, and the progress text shows only 0% and 100%.
        Assert.Equal(new[] { "0%", "100%" }, texts.Where(t => t != "").Distinct());
        Assert.Empty(UnityEngine.Advertisements.Advertisement.Shown);
        Preload();
        Assert.Equal(new[] { "video" }, UnityEngine.Advertisements.Advertisement.Shown);
        Preload();
        Assert.Single(UnityEngine.Advertisements.Advertisement.Shown);
        PrefManager.SetPref(PrefManager.SpecialOffer, 1);
        Preload();
        Preload();
        Assert.Single(UnityEngine.Advertisements.Advertisement.Shown);
        Assert.Equal("3_level", Host.ActiveScene);
    }

    [Fact]
    public void NoAdBeforeTheSecondLevelIsUnlocked()
    {
        UnityEngine.Advertisements.Advertisement.Initialize("test");
        UnityEngine.Advertisements.Advertisement.Shown.Clear();
        PreLoadSceneController.isNeedShowPromo = true;
        // With only level 1 unlocked, no ad shows even with the flag set.
        PrefManager.SetPref(PrefManager.UnlockLevel, 1);
        Preload();
        Assert.Empty(UnityEngine.Advertisements.Advertisement.Shown);
    }

    [Fact]
    public void EachLoadShowsTheNextLoadingTip()
    {
        // With CurAdvice at 1, loading moves it to 2 and shows tip image_2 with text_2.
        PrefManager.SetPref(PrefManager.CurAdvice, 1);
        Scenes.PreLoadScene();
        Transform tips = GameObject.Find("Advice").transform;
        GameObject[] images = { tips.Find("image_0").gameObject, tips.Find("image_1").gameObject, tips.Find("image_2").gameObject };
        Host.Frame();
        Assert.Equal(2, PrefManager.GetIntPref(PrefManager.CurAdvice));
        Assert.True(images[2].activeSelf && tips.Find("text_2").gameObject.activeSelf);
        // A GameObject converts to false once destroyed, so the other two images are gone.
        Assert.False(images[0] || images[1]);
    }
}

public class LevelControlTests : LevelTest
{
    [Fact]
    public void PauseStopsTheEnemiesAndSpeedDoublesTime()
    {
        Scenes.Level level = Started(0);
        Assert.True(Host.FramesUntil(() => tank_controller.currentTanks.Count > 0, 100, 1f / 30f));
        Transform tank = tank_controller.currentTanks[0];

        // While paused the tank stays put for 10 frames and the play button shows; playing again
        // moves it on.
        level.Game.pauseGame();
        Vector3 at = tank.position;
        Host.Frames(10, 1f / 30f);
        Assert.Equal(at, tank.position);
        Assert.True(level.Game.play.activeSelf);
        level.Game.playGame();
        Host.Frames(10, 1f / 30f);
        Assert.NotEqual(at, tank.position);
        Assert.False(level.Game.play.activeSelf);

        // Each call toggles the time scale between 2 and 1.
        level.Game.acselGame();
        Assert.Equal(2f, Time.timeScale);
        Assert.True(level.Game.acceleration_on.activeSelf);
        level.Game.acselGame();
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MenuOpensOnEscapePausesAndResumesAndMutesSound()
    {
        Scenes.Level level = Started(0);
        // A music object with an AudioSource, which muting music disables and unmuting enables
        // again.
        GameObject music = new GameObject("Sound Track", typeof(AudioSource));
        // Escape held for one frame opens the game menu and pauses play.
        Host.KeyDown(KeyCode.Escape);
        Host.Frame();
        Host.KeyUp(KeyCode.Escape);
        Assert.True(level.GameMenu.gameObject.activeSelf);
        Assert.False(GameParametrs.ISPLAY);

        level.GameMenu.muteMusic();
        level.GameMenu.muteEffect();
        Assert.False(GameParametrs.ISSOUND || GameParametrs.ISEFFECT);
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.SoundMusic));
        Assert.False(music.GetComponent<AudioSource>().enabled);
        Assert.True(level.GameMenu.soundOff.activeSelf && level.GameMenu.effectOff.activeSelf);
        level.GameMenu.muteMusic();
        Assert.True(GameParametrs.ISSOUND && music.GetComponent<AudioSource>().enabled);

        level.GameMenu.resumeGame();
        Assert.True(GameParametrs.ISPLAY);
        level.Game.callMenu();
        Assert.True(game_menu_interface.isShow);
        // Restarting from the menu goes through the magazine scene.
        level.GameMenu.restartGame();
        Assert.Equal(SceneSwitcher.magazineSceneName, RunUntilSceneChanges());
    }

    [Fact]
    public void MenuExitGoesToTheLevelChoice()
    {
        Scenes.Level level = Started(0);
        level.Game.callMenu();
        level.GameMenu.exitGame();
        Assert.Equal(SceneSwitcher.chooseSceneName, RunUntilSceneChanges());
    }

    [Fact]
    public void CameraPansAndZoomsWithinTheLevelAndLowersTheFrameRateWhenFramesAreSlow()
    {
        Scenes.Level level = Started(0);
        Camera cam = level.Camera.GetComponent<Camera>();
        Assert.Equal(400f, cam.orthographicSize);
        // A one-finger drag of 100 pixels to the left moves the camera to the right.
        Host.Touches(new Touch { position = new Vector2(640, 360), phase = TouchPhase.Began });
        Host.Frame();
        Host.Touches(new Touch { position = new Vector2(540, 360), phase = TouchPhase.Moved });
        Host.Frames(3);
        Assert.Equal(111f, cam.transform.position.x, 0);
        Host.Touches(new Touch { position = new Vector2(-2000, 360), phase = TouchPhase.Moved });
        Host.Frames(60);
        // A far drag stops at the level's edge: half the view width is 400 × 1280 / 720 ≈ 711.1,
        // so x stops at 1024 − 711.1 ≈ 312.9.
        Assert.Equal(1024f - 400f * 1280f / 720f, cam.transform.position.x, 1);

        // Two fingers moving apart by 50 each zoom in from size 400 to 200.
        Host.Touches(new Touch { position = new Vector2(600, 360), deltaPosition = new Vector2(-50, 0), phase = TouchPhase.Moved },
                     new Touch { position = new Vector2(700, 360), deltaPosition = new Vector2(50, 0), phase = TouchPhase.Moved });
        Host.Frames(30);
        Assert.Equal(200f, cam.orthographicSize);
        Host.Touches();

        // The target starts at 55; 250 slow frames at 20 fps lower it to 50, and 700 fast frames
        // at 120 fps raise it back.
        Assert.Equal(55, fps_Controller.GetTargetFPS());
        Host.Frames(250, 1f / 20f);
        Assert.Equal(50, fps_Controller.GetTargetFPS());
        Host.Frames(700, 1f / 120f);
        Assert.Equal(55, fps_Controller.GetTargetFPS());
        Assert.Empty(Host.Errors);
    }
}

public class LevelAutoSaveTests : LevelTest
{
    [Fact]
    public void TheFifthWaveSavesTheLevelAndATowerAndLoadingResumesThem()
    {
        // The difficulty at start is saved with the level and must come back on reload even after
        // it is set to 0.
        GameParametrs.DIFFICULT = 1;
        Scenes.Level level = Started(25);
        gun_parametrs g = level_loader.towerParametrs[0][1];
        // A tower whose position, 30° angle and star level must all come back after reloading.
        level_factory.createTower(0, 1, Quaternion.Euler(0, 0, 30), new Vector3(100, 200, 0), g.radius, g.damage, g.vFire, g.vBullet, g.price, 2, 1, 0, 50f, g.kShip);
        interface_controller.life = 15;

        // Kills through the waves, up to 4000 frames, until the autosave panel appears, at wave 5.
        Assert.True(KillUntil(() => level.AutoSave.gameObject.activeSelf, 4000));
        Assert.Equal(5, interface_controller.wave);
        Assert.Equal(25, PrefManager.GetIntPref(PrefManager.AutoSaveIdLevel));
        Assert.Equal(7, PrefManager.GetIntPref(PrefManager.AutoSaveNumWaveTotal));
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.AutoSaveTowerNum));
        int money = interface_controller.money;
        Assert.Empty(Host.Errors);

        GameParametrs.DIFFICULT = 0;
        // Loading the level with an autosave present resumes it: difficulty, lives, money, wave,
        // lines and tower.
        level = Scenes.LoadLevel(25);
        Assert.Equal(1, GameParametrs.DIFFICULT);
        Assert.Equal(15, interface_controller.life);
        Assert.Equal(money, interface_controller.money);
        Assert.Equal("5/8", GameObject.Find("Interface Camera/Canvas/Panel_up/Stats_bg/Wave/Num").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(7, level_loader.enemyLines.Count);
        // The resumed first line starts at once.
        Assert.Equal(0f, level_loader.enemyLines[0].timeStart);
        Transform tower = level_factory.towers.GetChild(0).GetChild(1).Cast<Transform>().Single(t => t.gameObject.activeSelf);
        Assert.Equal(new Vector3(100, 200, 0), tower.position);
        Assert.Equal(30f, tower.eulerAngles.z, 3);
        Assert.Equal(2, tower.GetComponent<tower_controller>().GetLevelXpCurrentStar());
        Assert.Empty(Host.Errors);
    }
}

public class LevelLessonTests : GameTest
{
    [Fact]
    public void OnTheFirstPlayTheLinesWaitForATowerSetUpAndUpgraded()
    {
        // Level 0 with no lesson prefs set plays as a first play.
        Scenes.Level level = Scenes.LoadLevel(0);
        GameObject hand = GameObject.Find("Tower_Button_0/Hand");
        // With no tower set up, starting does nothing: no road, no lesson, and the hand shows over
        // the first tower button.
        level.Game.startLines();
        Host.Frames(10);
        Assert.False(level.Road.isCreate || level.Lesson.activeSelf);
        Assert.True(hand.activeSelf);

        // Once setup is marked done, the hand moves to the upgrade button.
        PrefManager.SetPref(PrefManager.AdviceGameTowerSetup, 1);
        Host.Frames(10);
        Assert.False(hand.activeSelf);
        Assert.True(GameObject.Find("Hand_update").activeSelf);

        // With both lessons done, starting shows the lesson panel but still makes no road.
        PrefManager.SetPref(PrefManager.AdviceGameTowerUpdate, 1);
        level.Game.startLines();
        Assert.True(level.Lesson.activeSelf);
        Assert.False(level.Road.isCreate);
        level.Lesson.GetComponent<TempLesson>().Move();
        Host.Frames(10);
        Assert.True(level.Lesson.transform.position.x > 0f);

        gun_parametrs g = level_loader.towerParametrs[0][0];
        level_factory.createTower(0, 0, Quaternion.identity, Vector3.zero, g.radius, g.damage, g.vFire, g.vBullet, g.price, 0, 0, 0, 0f, g.kShip);
        // With a tower on the field, starting hides the lesson, creates the road and records
        // AdviceGameStartGame.
        level.Game.startLines();
        Assert.False(level.Lesson.activeSelf);
        Assert.True(level.Road.isCreate);
        Assert.True(PrefManager.HasPref(PrefManager.AdviceGameStartGame));
        Assert.Empty(Host.Errors);
    }
}
