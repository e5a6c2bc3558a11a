using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    static string Stat(string name)
    {
        return GameObject.Find("Interface Camera/Canvas/Panel_up/Stats_bg/" + name + "/Num").GetComponent<TextMeshProUGUI>().text;
    }

    [Fact]
    public void LoadingALevelSetsLivesMoneyTowerButtonsLinesPoolsAndBoughtBonuses()
    {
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
        Assert.Equal(120f, level_loader.CURRENTPERCENT);
        Assert.Equal(new[] { 4, 4, 5, 0 }, Enumerable.Range(0, 4).Select(i => level_factory.tanks.GetChild(i).childCount));
        Assert.Equal(2, level_factory.planes.GetChild(0).childCount);
        Assert.Equal(3, level_factory.towers.GetChild(2).GetChild(7).childCount);
    }
}

public class LevelWaveTests : GameTest
{
    const float Dt = 1f / 30f;

    static Scenes.Level Started(int id)
    {
        PrefManager.SetPref(PrefManager.UnlockLevel, id);
        PrefManager.SetPref(PrefManager.AdviceGameTowerUpdate, 1);
        PrefManager.SetPref(PrefManager.AdviceGameStartGame, 1);
        Scenes.Level level = Scenes.LoadLevel(id);
        level.Game.startLines();
        return level;
    }

    [Fact]
    public void LinesSpawnFollowTheRoadPayOnAKillAndCostALifeAtTheEnd()
    {
        Started(0);
        Assert.True(Host.FramesUntil(() => tank_controller.currentTanks.Count > 0, 100, Dt));
        Transform first = tank_controller.currentTanks[0];
        Assert.Equal(-400f, first.position.x, 0);
        Host.Frames(30, Dt);
        Assert.True(first.position.x > -400f + 40f);

        first.GetComponent<enemies_controller>().SetDamage(1000f);
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal(255, interface_controller.money);
        Assert.Equal(1, level_loader.enemiesDeathCount);

        Assert.True(Host.FramesUntil(() => interface_controller.wave == 2, 1500, Dt));
        Assert.Equal(17, interface_controller.life);
        Assert.Equal("2/3", GameObject.Find("Interface Camera/Canvas/Panel_up/Stats_bg/Wave/Num").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(119f, level_loader.CURRENTPERCENT, 3);
        Assert.Empty(Host.Errors);
    }
}
