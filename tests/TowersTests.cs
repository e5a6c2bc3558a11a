/*
 * Drives tower-level scenes through a test host to check tower placement, aiming, damage, the
 * tower menu and experience stars. Each test first calls Started, which writes prefs before the
 * scene loads. Towers and enemies are then either built directly through level_factory, which
 * skips price and placement checks, or placed by simulated pointer presses through Place.
 * Host.Frames advances the game, with Dt fixing the step wherever timing matters. Damage is read
 * back from an enemy's life bar, and most tests end by asserting that the host logged no errors.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class TowersTests : GameTest
{
    /// <summary>
    /// A fixed step makes the timings add up predictably: 60 frames of Dt are two seconds, and 90
    /// are three.
    /// </summary>
    const float Dt = 1f / 30f;

    static Scenes.Level Started(int id = 0)
    {
        // The prefs must be written before TowerLevel loads. The same id both unlocks the level
        // and picks the scene.
        PrefManager.SetPref(PrefManager.UnlockLevel, id);
        PrefManager.SetPref(PrefManager.AdviceGameStartGame, 1);
        PrefManager.SetPref(PrefManager.AdviceGameTowerUpdate, 1);
        return Scenes.TowerLevel(id);
    }

    /// <summary>
    /// The host's mouse calls take screen coordinates, so world points go through the main camera.
    /// </summary>
    static Vector3 ScreenAt(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

    // the icon stands 85 units (at an orthographic size of 260) above the pointer
    static Vector3 PointerFor(Vector3 icon) { return ScreenAt(icon - new Vector3(0f, 85f * Camera.main.orthographicSize / 260f, 0f)); }

    static tower_controller[] Towers()
    {
        // An upgraded tower stays under the parent but is set inactive, as the menu test shows.
        // Filtering on activeSelf keeps it out of the counts.
        return level_factory.towers.GetComponentsInChildren<tower_controller>().Where(t => t.gameObject.activeSelf).ToArray();
    }

    // presses the tower button, drags the icon to a place and lets go there
    static void Place(Scenes.Level level, Vector3 at, int type = 0)
    {
        level.Loader.towers[type].Activate();
        Host.MouseDown(0, PointerFor(at));
        // Ten frames between press and release let the icon reach the target before it is dropped,
        // as in the first test's drag.
        Host.Frames(10);
        Host.MouseUp(0, PointerFor(at));
        Host.Frame();
    }

    static tower_controller Tower(int type, float x, float y, int level = 0)
    {
        // Stats come from the loader's table at [type][level]. No money changes hands, so the
        // tower exists even when the player could not afford it.
        gun_parametrs p = level_loader.towerParametrs[type][level];
        return level_factory.createTower(type, level, Quaternion.identity, new Vector3(x, y, 0f), p.radius, p.damage, p.vFire, p.vBullet, p.price, 0, 0, 0, 0, p.kShip)
            .GetComponent<tower_controller>();
    }

    // an enemy (0 tank, 1 plane, 2 ship) with 1000 lives standing at a point
    static enemies_controller Enemy(int type, float x, float y)
    {
        Transform enemy = level_factory.createEnemy(type, 0, 1000f, 0f, 5, 0);
        enemy.position = new Vector3(x, y, 0f);
        return enemy.GetComponent<enemies_controller>();
    }

    // the part of its lives that an enemy has lost, as its life bar shows it
    static float Lost(enemies_controller enemy) { return enemy.lifeSR[0].color.r; }

    [Fact]
    public void PlacingATowerFollowsThePointerTakesItsPriceAndEndsTheLesson()
    {
        Scenes.Level level = Started();
        level.Loader.towers[0].Activate();
        Transform ico = GameObject.Find("gun_ico").transform.GetChild(0);
        // After three frames the icon sits at the press point; after a move and ten more frames it
        // has followed the pointer.
        Host.MouseDown(0, PointerFor(new Vector3(-100f, 200f)));
        Host.Frames(3);
        Assert.Equal(-100f, ico.position.x, 1);
        Assert.Equal(200f, ico.position.y, 1);
        Host.MouseMove(PointerFor(new Vector3(100f, 200f)));
        Host.Frames(10);
        Assert.Equal(100f, ico.position.x, 1);

        Host.MouseUp(0, PointerFor(new Vector3(100f, 200f)));
        Host.Frame();
        Assert.False(ico.gameObject.activeSelf);
        tower_controller tower = Assert.Single(Towers());
        Assert.IsType<tower0_controller>(tower);
        Assert.Equal(100f, tower.transform.position.x, 1);
        Assert.Equal(200f, tower.transform.position.y, 1);
        // Only placing changes the money here, so 150 is what the level starts with less one
        // type-0 tower.
        Assert.Equal(150, interface_controller.money);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.AdviceGameTowerSetup));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PlacementIsRefusedWithoutMoneyOverTheRoadAndOnAnotherTower()
    {
        // The setup lesson is marked done before loading; in the first test, placing a tower is
        // what sets it.
        PrefManager.SetPref(PrefManager.AdviceGameTowerSetup, 1);
        Scenes.Level level = Started();
        interface_controller.setMoney(99);
        // With 99 the placement is refused and nothing is charged. With 250, one tower leaves 150,
        // so the price is 100, just above 99.
        Place(level, new Vector3(100f, 200f));
        Assert.Empty(Towers());
        Assert.Equal(99, interface_controller.money);

        interface_controller.setMoney(250);
        // (0, 40) is refused, which the test name puts down to the road.
        Place(level, new Vector3(0f, 40f));
        Assert.Empty(Towers());
        Place(level, new Vector3(100f, 200f));
        // This point is 30 and 10 units from the first tower and is refused. (-100, 200) is 200
        // away and is accepted.
        Place(level, new Vector3(130f, 210f));
        Assert.Single(Towers());
        Assert.Equal(150, interface_controller.money);
        Place(level, new Vector3(-100f, 200f));
        Assert.Equal(2, Towers().Length);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OnLaterLevelsTheFirstSniperAndRocketTowerAndTheFirstStarEachShowTheirMessage()
    {
        PrefManager.SetPref(PrefManager.UnlockTowerID, 3);
        Scenes.Level level = Started(20);
        Transform messages = GameObject.Find("Interface Camera/Canvas/Panel_up/TextMessage").transform;
        // On level 20 the type-3 placement fails and shows NotMoney instead of a tower.
        Place(level, new Vector3(100f, 200f), 3);
        Assert.True(messages.Find("NotMoney").gameObject.activeSelf);

        Place(level, new Vector3(-100f, 200f), 1);
        tower_controller rockets = Assert.Single(Towers(), t => t is tower1_controller);
        Assert.Equal(650 - 200 - 150, interface_controller.money);
        // After the drop no tower icon is left active.
        Assert.False(GunIcoController2_0.isSomeIcoActive);
        Assert.True(messages.Find("PlayerMaxLevel").gameObject.activeSelf);
        Assert.False(messages.Find("NotMoney").gameObject.activeSelf);

        // 201 experience passes the 200 needed for a first star, and the message panel swaps to
        // the speed-level text.
        rockets.CountExpirience(201f);
        Assert.True(messages.Find("TowerSpeedLevel").gameObject.activeSelf);
        Assert.False(messages.Find("PlayerMaxLevel").gameObject.activeSelf);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.AdviceGameXP));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AGunTowerTurnsToATankInItsRadiusAndShootsAtItsRate()
    {
        Started();
        tower_controller tower = Tower(0, 0f, 120f);
        enemies_controller tank = Enemy(0, 0f, 0f);
        enemies_controller far = Enemy(0, 300f, 0f);
        // a quarter turn at 240 degrees a second, then a shot every half second: four shots of 10 against 1000 lives,
        // each cut to 100/120 by level 0's 120% difficulty
        Host.Frames(60, Dt);
        // The tank lies straight below the tower, so it ends facing 270 degrees.
        Assert.Equal(270f, tower.transform.eulerAngles.z, 1);
        // 4 × 10 × 100/120 ≈ 33.3 of 1000 lives, or 0.0333.
        Assert.Equal(0.0333f, Lost(tank), 4);
        // The second tank, 300 units off, is out of range and untouched.
        Assert.Equal(0f, Lost(far));
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Type 0 has its own test and type 2 does no harm, as the snow test checks, so neither is
    /// listed.
    /// </summary>
    [Theory]
    [InlineData(1)]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(5)]
    [InlineData(6)]
    [InlineData(7)]
    [InlineData(8)]
    public void EveryKindOfTowerDamagesATankInItsRadius(int type)
    {
        Started();
        float r = level_loader.towerParametrs[type][0].radius;
        // Each tower sits at 0.6 of its own radius above the tank, and type 7 at 0.8. Three
        // seconds of frames follow.
        tower_controller tower = Tower(type, 0f, type == 7 ? 0.8f * r : 0.6f * r);
        enemies_controller tank = Enemy(0, 0f, 0f);
        Host.Frames(90, Dt);
        Assert.True(Lost(tank) > 0f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SnowSlowsWithoutHarmLightningChainsToANeighbourPlanesCircleTheirTower()
    {
        Started();
        Tower(2, 0f, 90f);
        enemies_controller slowed = Enemy(0, 0f, 0f);
        Tower(6, -250f, 100f);
        // The neighbour stands 140 units beside the struck tank, so any loss it shows comes
        // through the chain.
        enemies_controller struck = Enemy(0, -250f, 0f), neighbour = Enemy(0, -390f, 0f);
        tower_controller planes = Tower(8, 600f, 600f);
        Host.Frames(100, Dt);
        // Slowing shows as a tint whose red falls below 1, while its life bar stays untouched.
        Assert.True(slowed.GetComponent<SpriteRenderer>().color.r < 1f);
        Assert.Equal(0f, Lost(slowed));
        Assert.True(Lost(struck) > 0f && Lost(neighbour) > 0f);
        foreach (Transform plane in ((tower8_controller)planes).planes)
            Assert.InRange((plane.position - planes.transform.position).magnitude, 1f, 120f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ALightningChainToAShipBreaksOnceTheShipLeavesItsRange()
    {
        Started();
        Tower(6, 0f, 100f);
        Enemy(0, 0f, 0f);
        enemies_controller ship = Enemy(2, -150f, 0f);
        Host.Frames(100, Dt);
        Assert.True(Lost(ship) > 0f);
        ship.transform.position = new Vector3(-400f, 0f, 0f);
        // Two frames let the chain notice the move; after that, the loss must not grow over two
        // more seconds.
        Host.Frames(2, Dt);
        float lost = Lost(ship);
        Host.Frames(60, Dt);
        Assert.Equal(lost, Lost(ship));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AirTowersShootPlanesGroundTowersShootShipsWithKShip()
    {
        Started();
        Tower(0, 200f, 0f);
        enemies_controller ship = Enemy(2, 200f, -100f);
        enemies_controller plane = Enemy(1, 200f, 100f);
        Tower(3, -200f, 0f);
        enemies_controller sniped = Enemy(1, -200f, 100f);
        // one shot each: 10 at kShip 0.5 on the ship, 60 on the plane, cut to 100/120 against 1000 lives
        Host.Frames(20, Dt);
        // 10 × 0.5 × 100/120 ≈ 4.17 of 1000 lives rounds to 0.0042. 60 × 100/120 = 50 gives 0.05.
        Assert.Equal(0.0042f, Lost(ship), 4);
        // The type-0 tower does not hit the plane overhead.
        Assert.Equal(0f, Lost(plane));
        Assert.Equal(0.05f, Lost(sniped), 4);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TappingATowerOpensItsMenuUpgradingKeepsItsStarsSellingRefundsHalf()
    {
        Started();
        tower_controller tower = Tower(0, 100f, 200f);
        // The star is earned before the upgrade so the test can check that it carries over.
        tower.CountExpirience(201f);
        tower_menu menu = GameObject.Find("Tower_menu").GetComponent<tower_menu>();
        // A press and release on the tower opens its menu.
        Host.MouseDown(0, ScreenAt(tower.transform.position));
        Host.Frame();
        Host.MouseUp(0, ScreenAt(tower.transform.position));
        Host.Frame();
        Assert.Same(tower, menu.tower);
        Assert.True(menu.GetComponent<Animator>().GetBool("show"));
        // The menu shows the level one-based: level 0 reads "1". The upgrade costs 150 and selling
        // pays +50.
        Assert.Equal(new[] { "1", "150", "+50" }, new[] { menu.levelText.text, menu.updatePriceText.text, menu.deletePriceText.text });

        menu.updateTower();
        // The tower was built for free, so 250 less the 150 upgrade leaves 100.
        Assert.Equal(100, interface_controller.money);
        // Upgrading swaps in a new tower object at the same spot and sets the old one inactive.
        // The menu follows the new one.
        Assert.False(tower.gameObject.activeSelf);
        tower_controller upgraded = Assert.Single(Towers());
        Assert.Equal(1, upgraded.getLevel());
        Assert.Equal(tower.transform.position, upgraded.transform.position);
        Assert.Equal(1, upgraded.GetLevelXpCurrentStar());
        Assert.Equal(1, upgraded.GetLevelXpDamage());
        Assert.Same(upgraded, menu.tower);
        Assert.Equal("2", menu.levelText.text);

        menu.deleteTower();
        Assert.Empty(Towers());
        // a level-1 tower is valued at twice its price
        Assert.Equal(250, interface_controller.money);
        Assert.False(menu.GetComponent<Animator>().GetBool("show"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UpgradeIsRefusedWithoutMoney()
    {
        Started();
        tower_controller tower = Tower(0, 100f, 200f);
        tower_menu menu = GameObject.Find("Tower_menu").GetComponent<tower_menu>();
        // setTower binds the menu directly, with no tap.
        menu.setTower(tower, false);
        // 149 is one short of the 150 upgrade price.
        interface_controller.setMoney(149);
        menu.updateTower();
        Assert.Same(tower, Assert.Single(Towers()));
        Assert.Equal(0, tower.getLevel());
        Assert.Equal(149, interface_controller.money);
    }

    [Fact]
    public void DamageDealtEarnsAStarThatAddsFivePercentDamage()
    {
        Started();
        tower_controller sniper = Tower(3, 0f, 120f);
        enemies_controller tank = Enemy(0, 0f, 0f);
        // shots of 60 every two seconds: the fourth passes 200 experience before it hits, so it and the fifth hit 5% harder
        Host.Frames(260, Dt);
        Assert.Equal(1, sniper.GetLevelXpCurrentStar());
        Assert.Equal(1, sniper.GetLevelXpDamage());
        // (3 * 60 + 2 * 63) / 1.2 of 1000 lives
        Assert.Equal(0.255f, Lost(tank), 4);
        // One star fills a quarter of the bronze bar.
        Assert.Equal(0.25f, sniper.towerInterface.starsBronzeImage.fillAmount);
        Assert.True(sniper.towerInterfaceLevelUpSign.gameObject.activeSelf && sniper.towerInterfaceLevelUpSign.starsBronzeGameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AStarComesPastTheThresholdTheNextNeedsMoreAndTheAtomOpensAtLevelFour()
    {
        PrefManager.SetPref(PrefManager.TowerBonus, 7, 0, 1);
        PrefManager.SetPref(PrefManager.TowerBonus, 7, 1, 1);
        // The flag is set and the unlock list emptied so that only this test's unlock is seen.
        GPSManager.ISAUTHENTICATE = true;
        GooglePlayGames.PlayGamesPlatform.UnlockedAchievements.Clear();
        Started();
        tower_controller tower = Tower(0, 100f, 200f);
        tower.CountExpirience(201f);
        tower.idAutoUpdate = 1;
        // 201 + 282 = 483 experience still gives one star, so the second star needs more than the
        // first.
        tower.CountExpirience(282f);
        Assert.Equal(1, tower.GetLevelXpCurrentStar());
        tower.CountExpirience(1f);
        tower.CountExpirience(1000f);
        // two stars a level: the second star went to speed
        Assert.Equal(new[] { 2, 1, 1 }, new[] { tower.GetLevelXpCurrentStar(), tower.GetLevelXpDamage(), tower.GetLevelXpSpeed() });
        // 2 × 1.05 / 10 = 0.21.
        Assert.Equal(2f * 1.05f / 10f, tower.getSpeedAmount(), 5);

        tower_controller atom = Tower(7, -100f, 200f, 3);
        Assert.Empty(GooglePlayGames.PlayGamesPlatform.UnlockedAchievements);
        interface_controller.setMoney(2000);
        // Taking the atom tower from level 3 to level 4 unlocks exactly one achievement. Before
        // that, building it at level 3 unlocked none.
        atom.updateLevel();
        Assert.Equal(new[] { "CgkIx6KFouoHEAIQDg" }, GooglePlayGames.PlayGamesPlatform.UnlockedAchievements);
    }
}
