/*
 * These facts drive the shop scene through the test host. Each one seeds player prefs, opens the
 * shop with a starting money and experience via Scenes.OpenMagazine, and calls the scene's
 * components directly: node Call and Buy, tab and panel switches, info panels and store purchases.
 * It then checks both the visible texts and the pref keys that the level scene reads. Several
 * facts reopen the shop within one test to show that choices and saved values carry over between
 * visits, and many end by asserting that Host.Errors stayed empty.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MagazineTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for every fact, so this reset of the prefs runs before each test
    /// and no fact sees another's purchases.
    /// </summary>
    public MagazineTests()
    {
        Scenes.FirstScenePrefs();
    }

    [Fact]
    public void OpeningTheShopLoadsMoneyXpTreesTabsAndRank()
    {
        // On a first visit the two arguments become the stored money and experience; the next two
        // asserts read them back from prefs.
        MagazineScene s = Scenes.OpenMagazine(3000, 5);

        Assert.Equal(3000, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.Equal(5, PrefManager.GetIntPref(PrefManager.ExpirienceLevel));
        Assert.Equal("3000", s.shop.moneyTextUnStatic.text);
        // The first node of each of the eight tower trees costs more than the one before, and
        // every tree has exactly 15 elements with a positive price.
        int[] firstPrices = { 300, 380, 450, 520, 600, 680, 750, 820 };
        for (int i = 0; i < 8; i++)
        {
            Assert.Equal(firstPrices[i], s.towers[i].magazineElement[0].GetPrice());
            Assert.Equal(15, s.towers[i].magazineElement.FindAll(e => e.GetPrice() > 0).Count);
        }
        Assert.Equal(2400, s.plane.magazineElement[15].GetPrice());
        Assert.Equal(32, s.rocket.magazineElement[15].GetExpirience());
        Assert.Equal(7, s.skill.magazineElement[6].GetBonus());
        Assert.Equal("100", s.abilities.bonusButton[1].priceText.text);
        Assert.Equal("300", s.player.pricesText[2].text);
        // trees 0, 1 and 3 need 1, 2, 4 XP: open; tree 4 needs 6
        Assert.Equal(3, PrefManager.GetIntPref(PrefManager.UnlockTowerID));
        // With unlock index 3, the covers on tabs up to index 2 are off and tab 3 stays covered.
        Assert.False(s.tabs[2].deactiveGameObject.activeSelf);
        Assert.True(s.tabs[3].deactiveGameObject.activeSelf);
        Assert.True(s.towers[0].gameObject.activeSelf);
        Assert.True(s.rank.rankGameObject[1].activeSelf);
        // A first opening writes 1 to both PlaneBonus and RocketBonus, and shows the first-visit
        // panel rather than the offer.
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.PlaneBonus));
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.RocketBonus));
        Assert.True(s.firstLoad.activeSelf);
        Assert.False(s.offer.gameObject.activeSelf);

        // Switching tabs swaps both the visible tree and the highlighted tab.
        s.tabs[1].OpenMagazine();
        Assert.True(s.towers[1].gameObject.activeSelf);
        Assert.False(s.towers[0].gameObject.activeSelf);
        Assert.True(s.tabs[1].onGameObject.activeSelf);
        Assert.False(s.tabs[0].onGameObject.activeSelf);
        // Opening a covered tab changes nothing, so tree 1 is still the one shown.
        s.tabs[3].OpenMagazine();
        Assert.True(s.towers[1].gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LaterVisitsReadSavedValuesHideTheFirstPanelAndOfferEveryTenthTime()
    {
        // The saved money (700) and experience (9) differ from the arguments below, which shows
        // that a later visit ignores the arguments. The offer counter starts at 8 and the offer
        // type at 1.
        PrefManager.SetPref(PrefManager.MagazineMoney, 700);
        PrefManager.SetPref(PrefManager.ExpirienceLevel, 9);
        PrefManager.SetPref(PrefManager.IsMagazineFirstLoadingComplite, 1);
        PrefManager.SetPref(PrefManager.SpecialOfferCount, 8);
        PrefManager.SetPref(PrefManager.SpecialOffer, 1);
        // Experience 9 lifts the unlock index to 5, where a first visit with 5 XP gave 3.
        MagazineScene s = Scenes.OpenMagazine(3000, 5);

        Assert.Equal("700", s.shop.moneyTextUnStatic.text);
        Assert.Equal(5, PrefManager.GetIntPref(PrefManager.UnlockTowerID));
        Assert.False(s.firstLoad.activeSelf);
        Assert.False(s.offer.gameObject.activeSelf);
        // Each visit raises the counter by one: 8 becomes 9 here and the offer stays hidden.
        Assert.Equal(9, PrefManager.GetIntPref(PrefManager.SpecialOfferCount));

        // On this visit the counter comes from 9, so the offer shows, using type 1 with its
        // "+12000" text, and the counter resets to 0.
        s = Scenes.OpenMagazine(3000, 5);
        Assert.True(s.offer.gameObject.activeSelf);
        Assert.True(s.offer.typeOffer[1].activeSelf);
        Assert.Equal("+12000", s.offer.newPriceText.text);
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.SpecialOfferCount));
    }

    [Fact]
    public void FirstVisitWithoutExperienceGoesStraightToTheGame()
    {
        // With zero money and zero XP on a first visit, the scene switches to the preload scene
        // with no input. RunUntilSceneChanges returns the name of the scene that becomes active.
        Scenes.OpenMagazine(0, 0);

        Assert.Equal(SceneSwitcher.preloadSceneName, RunUntilSceneChanges());
    }

    [Fact]
    public void BuyingTowerNodesWritesTheKeysTheLevelReads()
    {
        MagazineScene s = Scenes.OpenMagazine(3000, 5);
        // Opening tree 0 after tree 2 hides tree 2, so only one sub-shop is visible at a time.
        s.choose.OpenSubMagazine(s.towers[2].gameObject);
        s.choose.OpenSubMagazine(s.towers[0].gameObject);
        Assert.False(s.towers[2].gameObject.activeSelf);
        // In these tests Node(tree, level, slot) takes slot 0 as the tower node, 1 as the speed
        // node and 2 as the damage node.
        TreeElement tower = s.Node(0, 0, 0), speed = s.Node(0, 0, 1);

        // Call only selects the node. It fills the buy panel with the 300 price and enables the
        // buy button, but spends nothing.
        tower.Call();
        Assert.Equal("300", s.buy.priceText.text);
        Assert.True(s.towers[0].towerLvl.activeSelf);
        Assert.True(s.buy.activeState.activeSelf);
        Assert.Equal("4", s.panelInfo.levelText.text);
        Assert.Equal(Color.green, s.panelInfo.levelText.color);
        // Buying the tower takes 3000 − 300 = 2700, sets the tree's TowerBonus and the buy-advice
        // flag, and makes the speed node available.
        s.buy.Buy();
        Assert.Equal(2700, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.TowerBonus, 0, 0));
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.AdviceMagazineBuy));
        Assert.True(speed.activeState.activeSelf);

        // The speed node costs 180 (2700 − 180 = 2520). It writes a 5% attack-speed bonus for tree
        // 0, leaves damage at 0, lights its line and opens the next level's tower node.
        s.Buy(speed);
        Assert.Equal(2520, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.TowerSubBonus, 0, 0, 0));
        Assert.Equal(5, PrefManager.GetIntPref(PrefManager.TowerAttackSpeedBonus, 0));
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.TowerDamageBonus, 0));
        Assert.True(speed.lines[0].active.activeSelf);
        Assert.True(s.Node(0, 1, 0).activeState.activeSelf);
    }

    [Fact]
    public void PlaneAndSkillNodesWriteTheirKeys()
    {
        MagazineScene s = Scenes.OpenMagazine(5000, 5);

        // Tree 9 holds the plane nodes and tree 8 the skill nodes.
        s.Buy(s.Node(9, 0, 0));
        s.Buy(s.Node(9, 0, 1));
        s.Buy(s.Node(9, 0, 2));
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.PlaneBonus, 0, 0));
        Assert.Equal("+1", s.Node(9, 0, 1).bonusCountText.text);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.PlaneSubBonus, 0, 0));
        Assert.Equal(10, PrefManager.GetIntPref(PrefManager.PlaneDamageBonus, 0));

        s.Buy(s.Node(8, 0, 0));
        s.Buy(s.Node(8, 0, 2));
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.BonusSkillAll, 0));
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.BonusSkillSubBonus, 0, 1));
        Assert.Equal(11, PrefManager.GetIntPref(PrefManager.BonusSkillDamage));
        Assert.Equal(3, PrefManager.GetIntPref(PrefManager.BonusSkillSpeed));
        // The money is traced in purchase order: plane nodes 400, 200 and 200, then skill nodes
        // 1000 and 500, leaving 2700.
        Assert.Equal(5000 - 400 - 200 - 200 - 1000 - 500, PrefManager.GetIntPref(PrefManager.MagazineMoney));
    }

    [Fact]
    public void NodesAreRefusedForMoneyExperienceOrBeingClosed()
    {
        PrefManager.SetPref(PrefManager.UnlockLevel, 2);
        // 250 money and 1 XP cover neither the 300 first tower nor tree 1, whose requirement is 2.
        // UnlockLevel 2 allows the recommend popup.
        MagazineScene s = Scenes.OpenMagazine(250, 1);

        // money: 300 needed; the popup recommends the 2k pack at donate.xml's price
        s.Buy(s.Node(0, 0, 0));
        Assert.True(s.towers[0].noMoney.activeSelf);
        s.buy.NotEnoughtMoney();
        Assert.True(s.recomend.GetComponent<Animator>().GetBool("show"));
        Assert.Equal("0.99$", s.recomend.priceText.text);
        Assert.Equal("+2000", s.recomend.valueText.text);
        // experience: tree 1 needs 2
        s.Buy(s.Node(1, 0, 0));
        Assert.True(s.towers[1].noXP.activeSelf);
        // closed: the speed node before its tower
        s.Buy(s.Node(2, 0, 1));
        // A speed node whose tower is not bought shows "-" as its price and keeps the buy button
        // off.
        Assert.Equal("-", s.buy.priceText.text);
        Assert.False(s.buy.activeState.activeSelf);

        // None of the three refusals spent money or wrote a bonus key.
        Assert.Equal(250, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.False(PrefManager.HasPref(PrefManager.TowerBonus, 0, 0));
        Assert.False(PrefManager.HasPref(PrefManager.TowerBonus, 1, 0));
        Assert.False(PrefManager.HasPref(PrefManager.TowerSubBonus, 3, 0, 0));
    }

    [Fact]
    public void TheRecommendPopupWaitsForTheSecondLevel()
    {
        // The same shortfall as above, but with only level 1 unlocked, so NotEnoughtMoney does not
        // raise the popup.
        PrefManager.SetPref(PrefManager.UnlockLevel, 1);
        MagazineScene s = Scenes.OpenMagazine(250, 1);

        s.Buy(s.Node(0, 0, 0));
        s.buy.NotEnoughtMoney();

        Assert.False(s.recomend.GetComponent<Animator>().GetBool("show"));
    }

    [Fact]
    public void SpeedAndDamageAreExclusiveChoicesKeptAcrossVisits()
    {
        MagazineScene s = Scenes.OpenMagazine(3000, 5);
        TreeElement speed = s.Node(0, 0, 1), damage = s.Node(0, 0, 2);
        s.Buy(s.Node(0, 0, 0));
        s.Buy(speed);
        // Buying damage after speed moves the 5% from the speed key to the damage key and
        // unselects speed.
        s.Buy(damage);
        Assert.False(speed.isChoose);
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.TowerAttackSpeedBonus, 0));
        Assert.Equal(5, PrefManager.GetIntPref(PrefManager.TowerDamageBonus, 0));

        // choosing a bought node again costs nothing
        s.Buy(speed);
        Assert.True(speed.isChoose);
        Assert.False(damage.isChoose);
        Assert.Equal(5, PrefManager.GetIntPref(PrefManager.TowerAttackSpeedBonus, 0));
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.TowerDamageBonus, 0));
        // Reselecting speed is free: 3000 − 300 − 180 − 180 = 2340, so only the first purchase of
        // each node was charged.
        Assert.Equal(3000 - 300 - 180 - 180, PrefManager.GetIntPref(PrefManager.MagazineMoney));

        // Reopening reads the stored choice back: speed stays chosen and the info panel shows its
        // +5%.
        s = Scenes.OpenMagazine(3000, 5);
        Assert.True(s.Node(0, 0, 1).isChoose);
        Assert.False(s.Node(0, 0, 2).isChoose);
        Assert.Equal("+5%", s.panelInfo.speedText.text);
    }

    [Fact]
    public void InformationPanelsShowTowerStatsWithTheBoughtBonuses()
    {
        MagazineScene s = Scenes.OpenMagazine(5000, 5);
        s.Buy(s.Node(0, 0, 0));
        s.Buy(s.Node(0, 0, 1));
        s.Buy(s.Node(0, 1, 0));
        // The second argument of MagazineInfo picks the panel type (0 tower, 1 next level, 2
        // speed), and the last argument gives the node it describes.
        MagazineItemDescription tower = Scenes.MagazineInfo(s, 0, 0, null);
        MagazineItemDescription speed = Scenes.MagazineInfo(s, 2, 0, s.Node(0, 1, 1));
        MagazineItemDescription level = Scenes.MagazineInfo(s, 1, 0, s.Node(0, 2, 0));

        tower.gameObject.SetActive(true);
        Assert.Equal("10", Scenes.Value(tower.type_0_damageText));
        // The tower panel shows base damage 10 and attack time 2.1, and copies its localized
        // description into the visible text.
        Assert.Equal("2.1", Scenes.Value(tower.type_0_asText));
        Assert.Equal(tower.descriptionLocalText.text, tower.descriptionText.text);
        Assert.NotEqual("", tower.descriptionText.text);

        // speed node of level 1 (+8%) on top of the chosen +5%
        speed.gameObject.SetActive(true);
        speed.SetPanelInfoText();
        // Each stat is the current value and the node's gain on separate lines. Damage shows a
        // gain of +0, since this node only changes speed.
        Assert.StartsWith("2.1\n+0.1", Scenes.Value(speed.type_2_asText));
        Assert.Equal("10\n+0", Scenes.Value(speed.type_2_damageText));
        Assert.False(speed.needXpText.gameObject.activeSelf);

        // the level-2 tower needs 7 XP
        level.gameObject.SetActive(true);
        level.SetPanelInfoText();
        Assert.Equal("6", Scenes.Value(level.type_1_levelText));
        // With 5 XP against the 7 required, the XP label shows in red and its animator is enabled.
        // The earlier speed panel, whose node has no shortfall, hid it.
        Assert.True(level.needXpText.gameObject.activeSelf);
        Assert.Equal("7", Scenes.Value(level.needXpText));
        Assert.True(level.needXpText.GetComponent<NeedXPcontroller>().xpAnimator.enabled);
        Assert.Equal(Color.red, level.needXpText.color);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PlaneAndSkillPanelsShowPlayerAndSkillBonuses()
    {
        MagazineScene s = Scenes.OpenMagazine(5000, 5);
        // Buys one step of player skill 1, the +5% used in the sums below.
        s.player.IncreaseBonus(1);
        s.Buy(s.Node(9, 0, 0));
        s.Buy(s.Node(9, 0, 2));
        s.Buy(s.Node(8, 0, 0));
        MagazineItemDescription plane = Scenes.MagazineInfo(s, 3, 0, null);
        MagazineItemDescription skill = Scenes.MagazineInfo(s, 15, 0, s.Node(8, 0, 1));
        MagazineItemDescription damage = Scenes.MagazineInfo(s, 4, 0, s.Node(9, 1, 2));

        // 150 damage, +10% plane damage, +5% player skill
        plane.gameObject.SetActive(true);
        // The percentages add rather than compound: 150 × (1 + 0.10 + 0.05) = 172.5. Multiplying
        // them would give 173.25.
        Assert.Equal("172.5", Scenes.Value(plane.type_3_damageText));
        // the next damage node, not yet bought, adds its 20% as a gain
        damage.gameObject.SetActive(true);
        damage.SetPanelInfoText();
        // The gain is taken on base damage, 150 × 0.20 = 30, and is not applied to the boosted
        // 172.5.
        Assert.Equal("172.5\n+30", Scenes.Value(damage.type_4_damageText));

        skill.gameObject.SetActive(true);
        skill.SetPanelInfoText();
        // Only the first skill node is bought here, so speed and damage both start at 3%, and only
        // speed has a further gain (+8%).
        Assert.Equal("3%\n+8%", Scenes.Value(skill.type_bs_asText));
        Assert.Equal("3%\n+0%", Scenes.Value(skill.type_bs_damageText));

        // the new-rocket panel: 2 rockets of 120 and one more bought, +5% player skill
        PrefManager.SetPref(PrefManager.RocketBonus, 0, 0, 1);
        MagazineItemDescription rocket = Scenes.MagazineInfo(s, 7, 0, null);
        rocket.gameObject.SetActive(true);
        // Three rockets of 120 with the +5% skill: 3 × 120 × 1.05 = 378. The comparison is made to
        // 3 decimal places.
        Assert.Equal(378f, float.Parse(Scenes.Value(rocket.type_7_damageText)), 3);
    }

    [Fact]
    public void OnACommaDecimalLocaleTheShopReadsItsDataFilesAsWritten()
    {
        // Every value below is compared with its point-decimal form, so a parse under the comma
        // culture that misread the separator would fail these asserts.
        OnCommaLocale(() =>
        {
            MagazineScene s = Scenes.OpenMagazine(250, 1);
            // The rocket panel is activated inside the block, so anything it loads on activation
            // is also parsed under the comma culture.
            Scenes.MagazineInfo(s, 7, 0, null).gameObject.SetActive(true);
            Assert.Equal(49.99f, s.donate.pricesDonate[4]);
            Assert.Equal(0.8f, s.infoPanel.GetComponent<LoadTowerParametrs>().towerParametrs[1].vFire);
            Assert.Equal(2.2f, s.infoPanel.GetComponent<LoadSkillsParametrs>().planeParametrs[1].attackTime);
            Assert.Empty(Host.Errors);
        });
    }

    [Fact]
    public void SkillStepPricesDoubleFourTimesThenRiseByAFifthUpToTheLastStep()
    {
        MagazineScene s = Scenes.OpenMagazine(14000, 5);
        // Switching to the player panel hides the container holding the tower trees, and its title
        // replaces the shop name.
        s.panels.Switch(s.player.gameObject);
        Assert.False(s.towers[0].transform.parent.parent.gameObject.activeSelf);
        Assert.Equal(s.player.thisMagazineName.text, s.player.magazineName.text);
        for (int i = 0; i < 6; i++) s.player.IncreaseBonus(0);
        // The first five steps double from 200 up to 3200, and the sixth is 3200 × 1.2 = 3840.
        // That leaves 760 money and 6 × 5 = 30 percent of bonus.
        Assert.Equal(14000 - 200 - 400 - 800 - 1600 - 3200 - 3840, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.Equal(30, PrefManager.GetIntPref(PrefManager.PlayerBonus, 0));
        // The next step shows 3840 × 1.2 = 4608, well above the 760 left, so the following call is
        // refused and the step count stays 6.
        Assert.Equal("4608", s.player.pricesText[0].text);
        // not enough money: refused
        s.player.IncreaseBonus(0);
        Assert.Equal(6, PrefManager.GetIntPref(PrefManager.PlayerSteps, 0));

        // This visit uses the saved 760 money, not the 20000 argument. The bonus label previews
        // the next step's total, 30 + 5 = 35.
        s = Scenes.OpenMagazine(20000, 5);
        Assert.Equal("4608", s.player.pricesText[0].text);
        Assert.Equal("+ 35%", s.player.bonusText[0].text);

        // Ten steps is the cap: the labels switch to MAX and "-", and a further call neither
        // spends money nor raises the bonus.
        PrefManager.SetPref(PrefManager.PlayerSteps, 0, 10);
        PrefManager.SetPref(PrefManager.MagazineMoney, 100000);
        s = Scenes.OpenMagazine(20000, 5);
        Assert.Equal("- MAX", s.player.bonusText[0].text);
        Assert.Equal("-", s.player.pricesText[0].text);
        s.player.IncreaseBonus(0);
        Assert.Equal(100000, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AbilityChargesAreBoughtOrGivenForARewardedAd()
    {
        PrefManager.SetPref(PrefManager.UnlockLevel, 2);
        MagazineScene s = Scenes.OpenMagazine(150, 5);
        s.abilities.gameObject.SetActive(true);
        SubMagazineBonusButton damage = s.abilities.bonusButton[0], speed = s.abilities.bonusButton[1];
        // Ability charges start at 2, shown as "X2".
        Assert.Equal("X2", damage.numText.text);

        damage.Call();
        Assert.Equal("100", damage.priceBuyButtonText.text);
        Assert.True(s.buy.activeState.activeSelf);
        // A charge costs 100, so 150 money buys one (charges 3, money 50) and leaves too little
        // for the next.
        s.buy.Buy();
        Assert.Equal(3, PrefManager.GetIntPref(PrefManager.BonusDamage));
        Assert.Equal("X3", damage.numText.text);
        Assert.Equal(50, PrefManager.GetIntPref(PrefManager.MagazineMoney));

        // no money left: refused
        speed.Call();
        Assert.False(s.buy.activeState.activeSelf);
        // With the buy button off, Buy changes nothing and the speed charges stay at 2.
        s.buy.Buy();
        Assert.Equal(2, PrefManager.GetIntPref(PrefManager.BonusAS));

        // The ad route grants the same single charge with no money: speed charges go to 3, the
        // watched-ad count becomes 1 and the promo group is swapped out.
        speed.PromoForAbilityBonus();
        s.promo.Switch();
        Assert.Equal(3, PrefManager.GetIntPref(PrefManager.BonusAS));
        Assert.Equal("X3", speed.numText.text);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.NumWatchAD));
        Assert.True(s.promo.noPromoGroup.activeSelf);
        Assert.False(s.promo.promoGroup.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DonationsShowPricesAndAPurchaseGrantsNothing()
    {
        PrefManager.SetPref(PrefManager.UnlockLevel, 2);
        // With NoAD set, the no-ads and unreal buttons are hidden on the donate tab.
        PrefManager.SetPref(PrefManager.NoAD, 1);
        MagazineScene s = Scenes.OpenMagazine(250, 1);
        // Without store strings, the pack prices and amounts come from donate.xml.
        Assert.Equal("0.99$", s.donate.itemDonate[0].moneyText.text);
        Assert.Equal("+170000", s.donate.itemDonate[4].valueText.text);

        s.donateTab.gameObject.SetActive(true);
        Assert.False(s.donateTab.noAdButton.activeSelf);
        Assert.False(s.donateTab.unrealButton.activeSelf);
        Assert.Equal(s.donateTab.myName.text, s.donateTab.magazineName.text);

        s.Buy(s.Node(0, 0, 0));
        s.buy.NotEnoughtMoney();
        // Buying from the recommend popup closes it and removes its raycast blocker.
        s.recomend.Buy();
        Assert.False(s.recomend.GetComponent<Animator>().GetBool("show"));
        Assert.False(s.recomend.raycastBlocker.activeSelf);
        // more than the largest pack: nothing to show, nothing blocked
        s.recomend.Call(200000);
        Assert.False(s.recomend.raycastBlocker.activeSelf);
        // A request of 1500 money shows the second button of the enough-money panel.
        s.enoughMoney.Call(1500);
        Assert.True(s.enoughMoney.button[1].activeSelf);
        s.enoughMoney.Close();
        Assert.False(s.enoughMoney.gameObject.activeSelf);

        // the store never sends its price strings: donate.xml's stay
        Host.Frames(700);
        Assert.Equal("49.99$", s.donate.itemDonate[4].moneyText.text);
        Assert.Equal("ERROR", PrefManager.GetStringPref(PrefManager.stringItemDonate, 4));
        Assert.Equal(250, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StorePriceStringsShowOnceTheyHaveArrived()
    {
        // Once stored strings exist they replace donate.xml's prices. The special text uses pack 0
        // and the fenomen text uses pack 2.
        for (int i = 0; i < 5; i++) PrefManager.SetPref(PrefManager.stringItemDonate, i, "€" + i);
        MagazineScene s = Scenes.OpenMagazine(250, 1);

        Assert.Equal("€4", s.donate.itemDonate[4].moneyText.text);
        Assert.Equal("€0", s.donate.specialText.text);
        Assert.Equal("€2", s.donate.fenomenText.text);
    }

    [Fact]
    public void APaidPurchaseWithAnUnverifiedReceiptLeavesMoneyUnchanged()
    {
        MagazineScene s = Scenes.OpenMagazine(250, 1);

        // The first purchase is never paid. The second is paid, but its receipt is not accepted,
        // so neither money nor the offer key is written.
        s.purchaser.BuyConsumable(0);
        UnityPurchasing.TestPayNextPurchase();
        s.purchaser.BuyConsumable(4);

        Assert.Equal(250, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.False(PrefManager.HasPref(PrefManager.SpecialOffer));
    }

    [Fact]
    public void PlayNeedsABoughtTowerAndOpeningDeletesTheAutosave()
    {
        // Opening the shop deletes both autosave keys.
        PrefManager.SetPref(PrefManager.AutoSaveIdLevel, 3);
        PrefManager.SetPref(PrefManager.AutoSaveTowerNum, 2);
        MagazineScene s = Scenes.OpenMagazine(3000, 5);
        Assert.False(PrefManager.HasPref(PrefManager.AutoSaveIdLevel));
        Assert.False(PrefManager.HasPref(PrefManager.AutoSaveTowerNum));

        // Play with no tower bought does not leave the shop: after Back and 60 frames the shop
        // scene is still active.
        s.shop.Play();
        s.ui.Back();
        Host.Frames(60);
        Assert.Equal(SceneSwitcher.magazineSceneName, Host.ActiveScene);

        // Once one tower is bought, Play reaches the preload scene and writes the play-advice
        // flag.
        s.Buy(s.Node(0, 0, 0));
        s.shop.Play();
        Assert.Equal(SceneSwitcher.preloadSceneName, RunUntilSceneChanges());
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.AdviceMagazinePlay));
    }

    [Fact]
    public void BackAndEscapeFadeToTheLevelChoice()
    {
        // The play-advice flag is preset to 1, the value a successful Play writes in the previous
        // fact.
        PrefManager.SetPref(PrefManager.AdviceMagazinePlay, 1);
        MagazineScene s = Scenes.OpenMagazine(3000, 5);
        s.ui.Back();
        Assert.Equal(SceneSwitcher.chooseSceneName, RunUntilSceneChanges());

        Scenes.OpenMagazine(3000, 5);
        // Escape leads to the same scene as Back: the level choice.
        Host.KeyDown(KeyCode.Escape);
        Assert.Equal(SceneSwitcher.chooseSceneName, RunUntilSceneChanges());
    }
}
