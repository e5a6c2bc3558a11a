/*
 * Exercises the help and bonus features of a started level: the air strike and bomb help bought
 * with level money and placed by dragging an aim, the damage and fire-rate charges on towers, the
 * in-level shop that trades magazine money and ads for lives, money and charges, and the ad
 * rewards offered after losing or winning. Tests load a level through Load, which marks the
 * first-play lessons as done so the lines run without waiting. Results are read back from static
 * fields, prefs and shown texts, and from private fields by reflection. Ad results are set per
 * test and put back on dispose.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class LevelHelpTests : GameTest
{
    /// <summary>
    /// The step passed to the frame loops here, so timed effects advance as at 30 frames a second.
    /// </summary>
    const float Dt = 1f / 30f;

    /// <summary>
    /// Unlocks level id and sets the three lesson prefs to 1 so the lesson flow does not hold the
    /// lines; the other test classes in this file also load their level through it.
    /// </summary>
    public static Scenes.LevelBonus Load(int id)
    {
        PrefManager.SetPref(PrefManager.UnlockLevel, id);
        PrefManager.SetPref(PrefManager.AdviceGameTowerUpdate, 1);
        PrefManager.SetPref(PrefManager.AdviceGameStartGame, 1);
        PrefManager.SetPref(PrefManager.AdviceGameTowerSetup, 1);
        return Scenes.LoadBonusLevel(id);
    }

    // presses a help button, holds its aim over the screen's centre (the world's origin) and lets it go there
    static void PlaceAim(button_gun_script button)
    {
        Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        Host.MouseDown(0, centre);
        // The button is pressed after the mouse is down, and the six frames let the aim follow the
        // held pointer before the release drops it.
        button.OnMouseDown();
        Host.Frames(6, Dt);
        Host.MouseUp(0, centre);
        // The frame after the release is the one in which the placement and its price take effect.
        Host.Frame(Dt);
    }

    static float Damage(Component c)
    {
        // Reads the private instance field damage by reflection; this throws if the type has no
        // such field or it does not hold a float.
        return (float)c.GetType().GetField("damage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(c);
    }

    static bool Active(Transform pool)
    {
        // True when at least one direct child of the pool is switched on; the pools here hold
        // their objects as children that are active while in use.
        return pool.Cast<Transform>().Any(t => t.gameObject.activeSelf);
    }

    // a ground, a water and an air enemy held at the given points until the aim's time ends
    static Transform[] HoldUntilTheAimEnds(Transform aim, params Vector3[] at)
    {
        // Four enemies with 1000 lives each, matched one to one with the points in at. The fifth
        // argument is what a kill pays, as the money checks add 7 and 15 for the first and third.
        Transform[] enemies = { level_factory.createEnemy(0, 3, 1000f, 0.6f, 7, 0), level_factory.createEnemy(0, 3, 1000f, 0.6f, 7, 0),
            level_factory.createEnemy(2, 0, 1000f, 0.4f, 15, 0), level_factory.createEnemy(1, 2, 1000f, 1f, 10, 0) };
        // Each frame puts every living enemy back on its point, overriding its movement along the
        // road. The test fails if the aim is still on after 300 frames.
        Assert.True(Host.FramesUntil(() =>
        {
            for (int i = 0; i < enemies.Length; i++) if (enemies[i].gameObject.activeSelf) enemies[i].position = at[i];
            return !aim.gameObject.activeSelf;
        }, 300, Dt));
        return enemies;
    }

    [Fact]
    public void AirStrikeCostsItsPriceReloadsTheButtonAndThePlanesFlyToTheAim()
    {
        // Indexed prefs: plane damage bonus slot 0 set to 20 and player bonus slot 1 set to 10,
        // which the damage check below sums to 1.3 times the base.
        PrefManager.SetPref(PrefManager.PlaneDamageBonus, 0, 20);
        PrefManager.SetPref(PrefManager.PlayerBonus, 1, 10);
        Scenes.LevelBonus b = Load(8);
        button_gun_script button = b.Level.Loader.planes;
        // Level 8 starts with 410 money, so buying this 100 strike leaves the 310 checked after
        // placing.
        Assert.Equal("100", button.priceText.GetComponent<TextMeshProUGUI>().text);
        PlaceAim(button);

        Assert.Equal(310, interface_controller.money);
        Transform aim = level_factory.aimAttackPlanes.GetChild(0).GetChild(0);
        Assert.True(aim.gameObject.activeSelf);
        // PlaceAim released at the screen centre, which lies over the world origin here.
        Assert.Equal(Vector2.zero, (Vector2)aim.position);
        // A reload image below full marks the button as reloading.
        Assert.True(button.reloadImage.fillAmount < 1f);
        // A press while reloading must not bring up the air aim icon.
        button.OnMouseDown();
        Assert.False(Active(GameObject.Find("aim_air_ico").transform));

        Transform plane = level_factory.attackPlanes.GetChild(0).GetChild(0);
        // the bought +20% plane and +10% player damage
        Assert.Equal(level_loader.planeParametrs[0].damage * 1.3f, Damage(plane.GetComponent<AttackPlaneController>()), 3);
        // The plane starts over 500 units from the aim, and after 45 frames (1.5 s) it must have
        // covered over half that distance.
        float far = Vector2.Distance(plane.position, aim.position);
        Assert.True(far > 500f);
        Host.Frames(45, Dt);
        Assert.True(Vector2.Distance(plane.position, aim.position) < far / 2f);
        // The aim switches off when the strike lands, and bombs from the bomb pool are active by
        // then.
        Assert.True(Host.FramesUntil(() => !aim.gameObject.activeSelf, 100, Dt));
        Assert.True(Active(level_factory.bombs.GetChild(0)));
        // Up to 300 frames (10 s) for the reload to fill; a press after that shows the aim icon
        // again.
        Assert.True(Host.FramesUntil(() => button.reloadImage.fillAmount >= 1f, 300, Dt));
        button.OnMouseDown();
        Assert.True(Active(GameObject.Find("aim_air_ico").transform));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WithTooLittleMoneyTheAimIsNotPlaced()
    {
        Scenes.LevelBonus b = Load(8);
        // 99 is one below the strike's price of 100.
        interface_controller.setMoney(99);
        PlaceAim(b.Level.Loader.planes);
        Assert.Equal(99, interface_controller.money);
        // Neither the aim nor its icon shows, no money is taken and the reload stays full.
        Assert.False(Active(level_factory.aimAttackPlanes.GetChild(0)) || Active(GameObject.Find("aim_air_ico").transform));
        Assert.Equal(1f, b.Level.Loader.planes.reloadImage.fillAmount);
    }

    [Fact]
    public void AnAimKillsGroundAndWaterEnemiesInsideItsRadiusAndLeavesAirOnesAndThoseOutside()
    {
        Load(8);
        // An aim made directly at (100, 0), without buying it.
        Transform aim = level_factory.createAirAim(new Vector2(100f, 0f));
        int money = interface_controller.money;
        // radius 120
        Transform[] e = HoldUntilTheAimEnds(aim, new Vector3(180f, 50f, 0f), new Vector3(230f, 0f, 0f), new Vector3(100f, -100f, 0f), new Vector3(100f, 0f, 0f));
        // Distances from (100, 0): the first enemy at (180, 50) is about 94, inside; the second at
        // (230, 0) is 130, outside; the third at (100, -100) is 100, inside; the fourth sits at
        // the centre but is an air enemy. So only the first and third die.
        Assert.Equal(new[] { false, true, false, true }, e.Select(t => t.gameObject.activeSelf));
        // The two kills pay 7 and 15.
        Assert.Equal(money + 7 + 15, interface_controller.money);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BombHelpCostsItsPriceAndItsBombsFallOnTheAimKillingTheEnemiesThere()
    {
        // Rocket damage bonus slot 0 set to 20 gives the 1.2 factor checked on the bomb below.
        PrefManager.SetPref(PrefManager.RocketDamageBonus, 0, 20);
        Scenes.LevelBonus b = Load(8);
        button_gun_script button = b.Level.Loader.rockets;
        PlaceAim(button);

        // 410 less the bomb help's price gives 290, so that price is 120.
        Assert.Equal(290, interface_controller.money);
        Assert.True(button.reloadImage.fillAmount < 1f);
        Transform aim = level_factory.aimBombHelp.GetChild(0).GetChild(0);
        // One use switches on two bombs in the first group.
        Assert.Equal(2, level_factory.bombHelp.GetChild(0).Cast<Transform>().Count(t => t.gameObject.activeSelf));
        Assert.Equal(level_loader.bombHelpParametrs[0].damage * 1.2f, Damage(level_factory.bombHelp.GetChild(0).GetChild(0).GetComponent<BombHelpController>()), 3);
        // Every enemy but the second waits at the aim's centre; the second, 300 units away, is out
        // of reach, and the air one at the centre survives.
        Transform[] e = HoldUntilTheAimEnds(aim, Vector3.zero, new Vector3(300f, 0f, 0f), Vector3.zero, Vector3.zero);
        Assert.Equal(new[] { false, true, false, true }, e.Select(t => t.gameObject.activeSelf));
        // By five frames later the bombs are off and bangs are showing.
        Host.Frames(5, Dt);
        Assert.False(Active(level_factory.bombHelp.GetChild(0)));
        Assert.True(Active(level_factory.bangs));
        Assert.Empty(Host.Errors);
    }
}

public class LevelX2BonusTests : GameTest
{
    /// <summary>
    /// Reads a private float field of the tower's tower_controller by reflection.
    /// </summary>
    static float Field(Transform tower, string name)
    {
        return (float)typeof(tower_controller).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(tower.GetComponent<tower_controller>());
    }

    [Fact]
    public void AChargeDoublesDamageOrFireRateOfTheActiveTowersForItsTimeThenReloadsUntilTheChargesAreUsedUp()
    {
        // One saved damage charge shows as X1, while the speed charges, with no pref set, show X3.
        PrefManager.SetPref(PrefManager.BonusDamage, 1);
        Scenes.LevelBonus b = LevelHelpTests.Load(8);
        Assert.Equal(new[] { "X1", "X3" }, new[] { b.Damage.numBonusText.text, b.Speed.numBonusText.text });
        // An active tower with damage 11 and vFire 2. A second, identical tower is switched off to
        // show that only active towers are boosted.
        Transform tower = level_factory.createTower(0, 0, Quaternion.identity, new Vector3(0f, 200f, 0f), 100f, 11f, 2f, 5f, 100, 0, 0, 0, 0f, 1f);
        Transform idle = level_factory.createTower(0, 0, Quaternion.identity, new Vector3(0f, -200f, 0f), 100f, 11f, 2f, 5f, 100, 0, 0, 0, 0f, 1f);
        idle.gameObject.SetActive(false);

        // Each click spends one charge: damage goes 11 to 22 and vFire 2 to 4 on the active tower,
        // while the inactive one stays at 11. The counts drop to X0 and X2, and the prefs follow.
        Scenes.Click(b.Damage);
        Scenes.Click(b.Speed);
        Assert.Equal(new[] { 22f, 4f, 11f }, new[] { Field(tower, "damage"), Field(tower, "vFire"), Field(idle, "damage") });
        Assert.Equal(new[] { "X0", "X2" }, new[] { b.Damage.numBonusText.text, b.Speed.numBonusText.text });
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.BonusDamage));
        Assert.Equal(2, PrefManager.GetIntPref(PrefManager.BonusAS));
        // After both clicks only the speed bonus's text object is showing.
        Assert.True(b.Speed.textBonusObject.activeInHierarchy && !b.Damage.textBonusObject.activeSelf);

        // 40 frames (about 1.33 s) outlast the charge, and both fields are back to 11 and 2.
        Host.Frames(40, 1f / 30f);
        Assert.Equal(new[] { 11f, 2f }, new[] { Field(tower, "damage"), Field(tower, "vFire") });
        // A click right after the charge ends is ignored while the button reloads; vFire stays 2
        // and no charge is spent.
        Scenes.Click(b.Speed);
        Assert.Equal(2f, Field(tower, "vFire"));
        // After 30 more frames the speed reload is over. Damage has no charges left, so only the
        // speed click takes effect, leaving X1.
        Host.Frames(30, 1f / 30f);
        Scenes.Click(b.Damage);
        Scenes.Click(b.Speed);
        Assert.Equal(new[] { 11f, 4f }, new[] { Field(tower, "damage"), Field(tower, "vFire") });
        Assert.Equal(new[] { "X0", "X1" }, new[] { b.Damage.numBonusText.text, b.Speed.numBonusText.text });
        Assert.Empty(Host.Errors);
    }
}

public class LevelBonusShopTests : GameTest
{
    /// <summary>
    /// TestShowResult is static, so it is put back to Finished for the next test.
    /// </summary>
    public override void Dispose()
    {
        Advertisement.TestShowResult = ShowResult.Finished;
        base.Dispose();
    }

    /// <summary>
    /// Sets magazine money and writes "ERROR" for each of the five donate prices, as the start
    /// scene leaves them. It then loads level 8 and opens the bonus shop over its menu.
    /// </summary>
    static Scenes.LevelBonus Shop(int magazineMoney)
    {
        PrefManager.SetPref(PrefManager.MagazineMoney, magazineMoney);
        for (int i = 0; i < 5; i++) PrefManager.SetPref(PrefManager.stringItemDonate, i, "ERROR");
        Scenes.LevelBonus b = LevelHelpTests.Load(8);
        b.Magazines.EnableBonusGameMagazine(b.Level.BonusMenu.gameObject);
        return b;
    }

    /// <summary>
    /// In order: lives, level money, damage and speed charge texts, the magazine money text, then
    /// each shop item's price text, all as strings for one comparison.
    /// </summary>
    static string[] State(Scenes.LevelBonus b)
    {
        return new[] { interface_controller.life.ToString(), interface_controller.money.ToString(), b.Damage.numBonusText.text, b.Speed.numBonusText.text,
            b.Level.BonusMenu.magazineMoneyText.text }.Concat(b.Level.BonusMenu.item.Select(i => i.moneyText.text)).ToArray();
    }

    [Fact]
    public void LivesMoneyAndChargesCostMagazineMoneyAtDoublingPricesAndWhenShortADonationIsRecommended()
    {
        Scenes.LevelBonus b = Shop(300);
        GameBonusMenuController menu = b.Level.BonusMenu;
        Assert.True(GameBonusMenuController.IsShow);
        // An open shop pauses play and stops the bonus button animation.
        Assert.False(GameParametrs.ISPLAY || BonusButtonAnimateController.IsON);
        Assert.Equal(new[] { "+4", "+200", "+1", "+1" }, menu.item.Select(i => i.valueText.text));
        // At start: 20 lives, 410 money, three charges of each kind, 300 magazine money, and
        // prices 50, 50, 100 and 100 for life, money, damage and speed.
        Assert.Equal(new[] { "20", "410", "X3", "X3", "300", "50", "50", "100", "100" }, State(b));

        // Each item's price doubles once bought. Two lives cost 50 then 100, money costs 50 and
        // damage 100, which spends all 300. That leaves 20+4+4 = 28 lives, 410+200 = 610 money,
        // damage X4 and prices 200, 100, 200 and 100.
        menu.GetLiveForMoney();
        menu.GetLiveForMoney();
        menu.GetMoneyForMoney();
        menu.GetDamageForMoney();
        Assert.Equal(new[] { "28", "610", "X4", "X3", "0", "200", "100", "200", "100" }, State(b));
        Assert.Equal("28", GameObject.Find("Interface Camera/Canvas/Panel_up/Stats_bg/Life/Num").GetComponent<TextMeshProUGUI>().text);
        // The eight lives from the shop are counted in their own field.
        Assert.Equal(8, interface_controller.earnLifeByBonus);
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.Equal(4, PrefManager.GetIntPref(PrefManager.BonusDamage));

        // Speed costs 100 with no magazine money left, so nothing is bought and the recommended
        // donation pops up with its amount and price.
        menu.GetSpeedForMoney();
        Assert.Equal("X3", b.Speed.numBonusText.text);
        Assert.True(b.Recomend.GetComponent<Animator>().GetBool("show"));
        Assert.Equal(new[] { "+2000", "0.99$" }, new[] { b.Recomend.valueText.text, b.Recomend.priceText.text });

        menu.CloseMenu();
        Assert.True(GameParametrs.ISPLAY);
        Assert.False(GameBonusMenuController.IsShow);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnAdGivesTheBonusAndDoublesItsPriceOnlyWhenWatchedToTheEnd()
    {
        // The ad system is started before the shop so the promo calls can show an ad.
        Advertisement.Initialize("test");
        Scenes.LevelBonus b = Shop(0);
        GameBonusMenuController menu = b.Level.BonusMenu;
        // Skipped and failed views must leave everything as at start. Only the finished round
        // gives each bonus once and doubles its price: 24 lives, 610 money, X4 twice, prices 100,
        // 100, 200 and 200.
        foreach (ShowResult result in new[] { ShowResult.Skipped, ShowResult.Failed, ShowResult.Finished })
        {
            Advertisement.TestShowResult = result;
            menu.ShowPromoForLife();
            menu.ShowPromoForMoney();
            menu.ShowPromoForDamage();
            menu.ShowPromoForSpeed();
            if (result != ShowResult.Finished) Assert.Equal(new[] { "20", "410", "X3", "X3", "0", "50", "50", "100", "100" }, State(b));
        }
        Assert.Equal(new[] { "24", "610", "X4", "X4", "0", "100", "100", "200", "200" }, State(b));
        // Only the four finished views are counted.
        Assert.Equal(4, PrefManager.GetIntPref(PrefManager.NumWatchAD));
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.MagazineMoney));
    }

    [Fact]
    public void TheDonationsShowAndTheRecommendedOneCoversTheMissingPartOfAPriceRestoredFromTheAutosave()
    {
        // An autosave of level 8 with six lives bought restores the life price as 50 doubled six
        // times, 3200.
        PrefManager.SetPref(PrefManager.AutoSaveIdLevel, 8);
        PrefManager.SetPref(PrefManager.AutoSaveLife, 20);
        PrefManager.SetPref(PrefManager.AutoSaveMoney, 410);
        PrefManager.SetPref(PrefManager.AutoSaveNumBuyBonusLife, 6);
        Scenes.LevelBonus b = Shop(1500);
        GameBonusMenuController menu = b.Level.BonusMenu;
        Assert.Equal("3200", menu.item[0].moneyText.text);

        menu.SwitchMagazine();
        Assert.True(menu.bonusMenuAnimator.GetBool("showDonate"));
        Assert.Equal(new[] { "+2000", "+6000", "+14000", "+37000", "+170000" }, menu.itemDonate.Select(i => i.valueText.text));
        // With every donate price pref holding "ERROR", the first donation still shows 0.99$.
        Assert.Equal("0.99$", menu.itemDonate[0].moneyText.text);

        // 3200 is more than the 1500 held, so the buy fails and the +2000 donation is recommended,
        // which covers the 1700 missing.
        menu.GetLiveForMoney();
        Assert.Equal("+2000", b.Recomend.valueText.text);
        // Buying it hides the recommendation; the magazine money stays 1500 both as shown and in
        // the prefs.
        b.Recomend.Buy();
        Assert.False(b.Recomend.GetComponent<Animator>().GetBool("show"));
        Assert.Equal("1500", menu.magazineMoneyText.text);
        Assert.Equal(1500, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        menu.SwitchMagazine();
        Assert.False(menu.bonusMenuAnimator.GetBool("showDonate"));
        Assert.Empty(Host.Errors);
    }
}

public class LevelAdRewardTests : GameTest
{
    public override void Dispose()
    {
        Advertisement.TestShowResult = ShowResult.Finished;
        base.Dispose();
    }

    [Fact]
    public void AfterLosingAWatchedAdGivesFiveLivesAndTheGameGoesOnOnlyOnce()
    {
        Advertisement.Initialize("test");
        // The watched continue below must clear this flag.
        PreLoadSceneController.isNeedShowPromo = true;
        Scenes.LevelBonus b = LevelHelpTests.Load(8);
        // With the lines started and one life left, an enemy reaching the end loses the game
        // within 1500 frames (50 s).
        b.Level.Game.startLines();
        interface_controller.life = 1;
        Assert.True(Host.FramesUntil(() => LoseGameMenu.IsShow, 1500, 1f / 30f));
        Assert.True(b.Continue.activeState.activeSelf && !b.Continue.disableState.activeSelf);
        // Opening the shop over the lose menu is refused.
        b.Magazines.EnableBonusGameMagazine(b.Level.BonusMenu.gameObject);
        Assert.False(GameBonusMenuController.IsShow);

        // A skipped ad leaves the lose menu up. A finished one closes it, resumes play with five
        // lives and counts one view.
        Advertisement.TestShowResult = ShowResult.Skipped;
        b.Continue.ShowPromoForLife();
        Assert.True(LoseGameMenu.IsShow);
        Advertisement.TestShowResult = ShowResult.Finished;
        b.Continue.ShowPromoForLife();
        Assert.False(LoseGameMenu.IsShow || b.Level.Lose.gameObject.activeSelf || PreLoadSceneController.isNeedShowPromo);
        Assert.True(GameParametrs.ISPLAY);
        Assert.Equal(5, interface_controller.life);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.NumWatchAD));

        // The game is lost again, and this time the continue offer shows as disabled.
        Assert.True(Host.FramesUntil(() => LoseGameMenu.IsShow, 3000, 1f / 30f));
        Assert.True(!b.Continue.activeState.activeSelf && b.Continue.disableState.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AfterWinningAWatchedAdAddsThirtyPercentOfTheReward()
    {
        Advertisement.Initialize("test");
        // Level 2 with 100 spent, as in the win test, so the reward is the same 117.
        Scenes.LevelBonus b = LevelHelpTests.Load(2);
        interface_controller.setMoney(interface_controller.money - 100);
        // Showing the win screen pays the reward into magazine money.
        b.Level.Win.gameObject.SetActive(true);
        Assert.Equal(117, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.True(b.Level.Win.adBonusGameObject.activeSelf);

        // A watched ad adds 30%: 117 × 1.3 ≈ 152.
        b.Level.Win.ShowPromoForBonusMoney();
        Assert.Equal(152, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.Equal("152", b.Level.Win.moneyText.text);
        Assert.False(b.Level.Win.adBonusGameObject.activeSelf);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.NumWatchAD));
    }
}
