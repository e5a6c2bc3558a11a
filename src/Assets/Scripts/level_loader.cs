/*
 * Sets up a tower-defence level when the scene starts. Start loads tower, bomb, plane and helper
 * stats from one XML resource, then reads the level's own XML for starting life and money,
 * unlocked tower buttons, difficulty percentages and enemy lines. From the enemy lines it works
 * out how many enemies of each subtype one wave can need at once, and pre-creates that many
 * objects through level_factory. After that it restores towers from an autosave or from test-stage
 * prefs and sets the starting difficulty percent. The static fields are shared with other
 * controllers, and CountWavePercent updates CURRENTPERCENT from them during play.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

public class level_loader : MonoBehaviour {

    /// <summary>
    /// Percent taken off the base for each difficulty step, read from the level XML's percentToDiff
    /// attribute; a tenth of it is the per-wave level step.
    /// </summary>
    public static float PERCENTTODIFF;
    public static float PERCENTTOMAXDIFF;
    public static float BASEPERCENT = 100f;

    /// <summary>
    /// Limit for both wave terms, from percentWaveDelta: PERCENTTOCURRENTLEVELDIFF stays within
    /// ±this value and PERCENTTOCURRENTWAVE never goes below its negative.
    /// </summary>
    public static float MAXPERCENTTOWAVE = 0f;
    public static float PERCENTTOUNREALDIFF = 0f;
    /// <summary>
    /// Working difficulty percent, always rebuilt as BASEPERCENT + PERCENTTOCURRENTWAVE +
    /// PERCENTTOCURRENTLEVELDIFF.
    /// </summary>
    public static float CURRENTPERCENT = 100f;
    public static float PERCENTTOCURRENTWAVE = 0;
    public static float PERCENTTOCURRENTLEVELDIFF = 0;

    /// <summary>
    /// Step sizes derived in CountBasePercentDiff: one amount taken off the wave term per
    /// CountWavePercent(false) call, and one level-difficulty step per wave.
    /// </summary>
    public static float PERCENTTOONEENEMYWAVE = 0;
    public static float PERCENTTOONECURRENTLEVELDIFF = 0;

    private Transform canvas;

    //load need prefabs
    public static List<float> needBangs;
    /// <summary>
    /// Each list has one zero per child of the matching level_factory container, built in
    /// initBaseCounter, and its values set how many objects createBasePrefabs pre-creates per
    /// subtype.
    /// </summary>
    public static List<float> needSmoke;
    public static List<float> needFlash;
    public static List<float> needRockets;
    public static List<float> needTrails;
    public static List<float> needTanks;
    public static List<float> needPlanes;
    public static List<float> needShips;

    /// <summary>
    /// Enemy lines in XML order; a line whose last flag is true closes a wave.
    /// </summary>
    public static List<enemies_line> enemyLines;
    /// <summary>
    /// Largest total enemy count in any single wave, found while the need lists are filled.
    /// </summary>
    private int maxNumEnemies = 0;

    /// <summary>
    /// Outer index is tower type and inner index is upgrade level, filled by loadGunsInfo only for
    /// entries that pass its unlock check.
    /// </summary>
    public static List<List<gun_parametrs>> towerParametrs;
    public static List<gun_parametrs> bombParametrs;
    public static List<gun_parametrs> planeParametrs;
    public static List<gun_parametrs> bombHelpParametrs;

    /// <summary>
    /// Tower buttons indexed by slot; loadXML maps XML types 7 and 8 to slots 8 and 7.
    /// </summary>
    public List<button_gun_script> towers;
    public button_gun_script planes;
    public button_gun_script rockets;

    /// <summary>
    /// Read from the level XML's money element; with several such elements the last one wins.
    /// </summary>
    public static int needEarnMoney = 0;

    /// <summary>
    /// When true, Start restores towers from the per-stage prefs instead of the autosave.
    /// </summary>
    public static bool isTest = false;

    public road_controller roadController;
    /// <summary>
    /// Starts from the TotalEnemies pref when it exists, else zero.
    /// </summary>
    public static int enemiesDeathCount;

    /*
     * TEST readParam
     */
    private void TestF(int lvl)
    {
        // Sets the static state that Start reads: test mode, the level id used to pick the XML
        // resource, and difficulty 0.
        isTest = true;
        PreLoadSceneController.idLevel = lvl;
        GameParametrs.DIFFICULT = 0;
    }

    /// <summary>
    /// Order matters: the need lists and tower stats must exist before loadXML writes to them,
    /// loadXML must fill the need counts before createBasePrefabs, and the percent values read from
    /// XML must be loaded before CountBasePercentDiff uses them.
    /// </summary>
    void Start () {
        canvas = GameObject.Find("Canvas").transform;
        
        // initBaseCounter sizes the need lists from the factory containers, so level_factory's
        // transforms must already be set.
        initBaseCounter();
        loadGunsInfo();
        RoadUnRepeaterToDefault();

        loadXML();
        
        roadController.Init();

        createBasePrefabs();
        tank_controller.ClearCurrentTanks();
        plane_controller.ClearCurrentPlanes();
        ship_controller.ClearCurrentShips();
        flash_bullet.ClearCurrentFlash();

        // When the AdviceGameStartGame key is missing, every advice key is deleted, so all advice
        // state resets together.
        if (!PrefManager.HasPref(PrefManager.AdviceGameStartGame))
        {
            PlayerPrefs.DeleteKey(PrefManager.AdviceGameXP);
            PlayerPrefs.DeleteKey(PrefManager.AdviceGameAir_Rocket);
            PlayerPrefs.DeleteKey(PrefManager.AdviceGameAir_Sniper);
            PlayerPrefs.DeleteKey(PrefManager.AdviceGameStartGame);
            PlayerPrefs.DeleteKey(PrefManager.AdviceGamePushTowerToUpdate);
            PlayerPrefs.DeleteKey(PrefManager.AdviceGameTowerSetup);
            PlayerPrefs.DeleteKey(PrefManager.AdviceGameTowerUpdate);
        }

        // Test mode restores the per-stage layout; otherwise towers come back only when an
        // autosave level id is stored.
        if(isTest)
        {
            LoadCurrentProgressStage();
        }
        else
        {
            if (PrefManager.HasPref(PrefManager.AutoSaveIdLevel))
            {
                LoadAutoSaveProgressStage();
            }
        }

        // Runs after the autosave load because that load can overwrite GameParametrs.DIFFICULT,
        // which sets BASEPERCENT.
        CountBasePercentDiff();
        LoadCurrentPercentDiff();

        if (PrefManager.HasPref(PrefManager.TotalEnemies)) enemiesDeathCount = PrefManager.GetIntPref(PrefManager.TotalEnemies);
        else enemiesDeathCount = 0;

        // Ads are initialised only once the unlocked level is above 1, and only if not already
        // initialised.
        if ((PrefManager.GetIntPref(PrefManager.UnlockLevel) > 1) && (!Advertisement.isInitialized))
            Advertisement.Initialize("YOUR_GAME_ID");
    }
    
    /// <summary>
    /// Removes every autosave key, including the per-tower ones and the bonus purchase counts, so
    /// that Start's check on AutoSaveIdLevel no longer finds a save.
    /// </summary>
    public static void DeleteAutoSave()
    {
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveIdLevel);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveStageDifficult);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveNumWave);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveNumWaveTotal);
        PlayerPrefs.DeleteKey(PrefManager.AutoSavePercentToCurentLevelDiff);
        PlayerPrefs.DeleteKey(PrefManager.AutoSavePercentToCurentLevelWaveDiff);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveMoney);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveLife);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveSpendMoney);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveEarnLifeByBonus);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerNum);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerType);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerLevel);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerX);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerY);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerAng);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerStars);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerXpDamage);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerXpSpeed);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerXP);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerkShip);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveNumBuyBonusLife);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveNumBuyBonusMoney);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveNumBuyBonusDamage);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveNumBuyBonusSpeed);
    }

    /// <summary>
    /// With newWave true, a wave whose per-enemy term is still exactly 0 raises the level term by
    /// 1.5 steps; otherwise the wave term is reset to 0 and the level term drops one step. With
    /// newWave false, only the wave term drops by one per-enemy step. Example: PERCENTTODIFF 10
    /// gives a step of 1, so a clean wave adds 1.5 and a wave with a loss removes 1, capped at
    /// ±MAXPERCENTTOWAVE.
    /// </summary>
    public static void CountWavePercent(bool newWave)
    {
        if(newWave)
        {
            // Exact comparison with 0 works because this term is only ever set to 0 or lowered
            // from it, so 0 means no drop happened this wave.
            if(PERCENTTOCURRENTWAVE == 0)
            {
                PERCENTTOCURRENTLEVELDIFF += 1.5f * PERCENTTOONECURRENTLEVELDIFF;
                if (PERCENTTOCURRENTLEVELDIFF > MAXPERCENTTOWAVE)
                    PERCENTTOCURRENTLEVELDIFF = MAXPERCENTTOWAVE;
            }
            else
            {
                PERCENTTOCURRENTWAVE = 0;
                PERCENTTOCURRENTLEVELDIFF -= PERCENTTOONECURRENTLEVELDIFF;
                if (PERCENTTOCURRENTLEVELDIFF < -MAXPERCENTTOWAVE)
                    PERCENTTOCURRENTLEVELDIFF = -MAXPERCENTTOWAVE;
            }
        }
        else
        {
            PERCENTTOCURRENTWAVE -= PERCENTTOONEENEMYWAVE;
            if (PERCENTTOCURRENTWAVE < -MAXPERCENTTOWAVE)
                PERCENTTOCURRENTWAVE = -MAXPERCENTTOWAVE;
        }

        // Recomputed after every call so CURRENTPERCENT matches the updated terms.
        CURRENTPERCENT = BASEPERCENT + PERCENTTOCURRENTWAVE + PERCENTTOCURRENTLEVELDIFF;
    }
    /// <summary>
    /// Builds the base percent from the difficulty and restores the two saved wave terms, then
    /// derives the step sizes. Example: percentMaxDiff 120, percentToDiff 10 and DIFFICULT 2 give
    /// BASEPERCENT 100.
    /// </summary>
    private void CountBasePercentDiff()
    {
        // A negative difficulty skips the formula and uses the percentUnreal value from the XML.
        if (GameParametrs.DIFFICULT >= 0)
            BASEPERCENT = PERCENTTOMAXDIFF - GameParametrs.DIFFICULT * PERCENTTODIFF;
        else
            BASEPERCENT = PERCENTTOUNREALDIFF;

        // Without saved values both terms start at 0, so CURRENTPERCENT equals BASEPERCENT.
        if (!PrefManager.HasPref(PrefManager.AutoSavePercentToCurentLevelWaveDiff))
            PERCENTTOCURRENTWAVE = 0f;
        else
            PERCENTTOCURRENTWAVE = PrefManager.GetFloatPref(PrefManager.AutoSavePercentToCurentLevelWaveDiff);

        if (!PrefManager.HasPref(PrefManager.AutoSavePercentToCurentLevelDiff))
            PERCENTTOCURRENTLEVELDIFF = 0f;
        else
            PERCENTTOCURRENTLEVELDIFF = PrefManager.GetFloatPref(PrefManager.AutoSavePercentToCurentLevelDiff);


        // The per-enemy drop splits MAXPERCENTTOWAVE by a tenth of the starting life. Example:
        // startLife 20 gives a divisor of 2, so two drops reach the floor.
        PERCENTTOONEENEMYWAVE = MAXPERCENTTOWAVE / (interface_controller.startLife / 10);
        PERCENTTOONECURRENTLEVELDIFF = PERCENTTODIFF / 10;
    }
    private void LoadCurrentPercentDiff()
    {
        CURRENTPERCENT = BASEPERCENT + PERCENTTOCURRENTWAVE + PERCENTTOCURRENTLEVELDIFF;
    }

    /// <summary>
    /// Reads the resource level_info/level_ plus the level id; each section below handles every
    /// element matching its path in document order.
    /// </summary>
    private void loadXML()
    {
        TextAsset textAsset = (TextAsset)Resources.Load("level_info/level_" + PreLoadSceneController.idLevel, typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(textAsset.text);

        foreach (XmlElement eLevel in xmlDoc.SelectNodes("level/start"))
        {
            // A fresh start takes life and money from the XML. With an autosave, life and
            // displayed money come from the save, while startLife and totalMoney still come from
            // the XML.
            if (!PrefManager.HasPref(PrefManager.AutoSaveIdLevel))
            {
                interface_controller.life = int.Parse(eLevel.GetAttribute("life"));
                interface_controller.startLife = interface_controller.life;
                interface_controller.setLife();
                // In test mode with saved stage towers, money is left for LoadCurrentProgressStage
                // to set from the stage prefs.
                if (isTest)
                {
                    if (!PrefManager.HasPref(PrefManager.TowerNumInStage, PreLoadSceneController.idLevel))
                    {
                        interface_controller.totalMoney = int.Parse(eLevel.GetAttribute("money"));
                        interface_controller.setMoney(interface_controller.totalMoney);
                    }
                }
                else
                {
                    interface_controller.totalMoney = int.Parse(eLevel.GetAttribute("money"));
                    interface_controller.setMoney(interface_controller.totalMoney);
                }
            }
            else
            {
                interface_controller.life = PrefManager.GetIntPref(PrefManager.AutoSaveLife);
                interface_controller.startLife = int.Parse(eLevel.GetAttribute("life"));
                interface_controller.setLife();
                interface_controller.totalMoney = int.Parse(eLevel.GetAttribute("money"));
                interface_controller.setMoney(PrefManager.GetIntPref(PrefManager.AutoSaveMoney));
                // Difficulty is restored here as well as in LoadAutoSaveProgressStage, so
                // BASEPERCENT matches the save.
                GameParametrs.DIFFICULT = PrefManager.GetIntPref(PrefManager.AutoSaveStageDifficult);
            }
        }

        foreach (XmlElement eLevel in xmlDoc.SelectNodes("level/money"))
        {
            needEarnMoney = int.Parse(eLevel.GetAttribute("moneyNeedEarn"));
        }

        foreach (XmlElement eLevel in xmlDoc.SelectNodes("level/towerBtn"))
        {
            int type = int.Parse(eLevel.GetAttribute("type"));
            // A button type is enabled if it is at or below the unlocked tower id, below 2, or
            // type 2 on any level past the first.
            if ((type <= PrefManager.GetIntPref(PrefManager.UnlockTowerID)) || (type < 2) ||
                (type == 2 && PreLoadSceneController.idLevel > 1))
            {
                // XML type 7 drives slot 8, and type 8 drives slot 7 only once the experience
                // level is above 18; otherwise type 8 adds nothing.
                if (type == 7)
                {
                    towers[8].init(0, 8);
                    // Pre-creates three towers per upgrade level of the slot. Example: four levels
                    // in towerParametrs[8] give twelve createNewTower calls.
                    for (int k = 0; k < 3; k++)
                    {
                        for (int l = 0; l < towerParametrs[8].Count; l++)
                            level_factory.createNewTower(8, l);
                    }
                }
                else if (type == 8 && PrefManager.GetIntPref(PrefManager.ExpirienceLevel) > 18)
                {
                    towers[7].init(0, 7);
                    for (int k = 0; k < 3; k++)
                    {
                        for (int l = 0; l < towerParametrs[7].Count; l++)
                            level_factory.createNewTower(7, l);
                    }
                }
                else if (type != 8)
                {
                    towers[type].init(0, type);

                    for (int k = 0; k < 3; k++)
                    {
                        for (int l = 0; l < towerParametrs[type].Count; l++)
                            level_factory.createNewTower(type, l);
                    }
                }
            }
        }
        foreach (XmlElement eLevel in xmlDoc.SelectNodes("level/planeBtn"))
        {
            // The plane button is set up with category 2 and the stored PlaneBonus type, and one
            // air aim object is made per element.
            int type = PrefManager.GetIntPref(PrefManager.PlaneBonus);
            planes.init(2, type);
            level_factory.createNewAirAim();
        }
        foreach (XmlElement eLevel in xmlDoc.SelectNodes("level/bombHelpBtn"))
        {
            // Same as the plane button, with category 3, the RocketBonus pref and one helper aim
            // per element.
            int type = PrefManager.GetIntPref(PrefManager.RocketBonus);
            rockets.init(3, type);
            level_factory.createNewBombHelpAim();
        }
        foreach (XmlElement eLevel in xmlDoc.SelectNodes("level/percentDif"))
        {
            // Invariant culture makes a decimal point parse the same on every device locale.
            PERCENTTOMAXDIFF = float.Parse(eLevel.GetAttribute("percentMaxDiff"), CultureInfo.InvariantCulture);
            PERCENTTODIFF = float.Parse(eLevel.GetAttribute("percentToDiff"), CultureInfo.InvariantCulture);
            MAXPERCENTTOWAVE = float.Parse(eLevel.GetAttribute("percentWaveDelta"), CultureInfo.InvariantCulture);
            PERCENTTOUNREALDIFF = float.Parse(eLevel.GetAttribute("percentUnreal"), CultureInfo.InvariantCulture);
        }

        // Computes an hp adjustment from a per-level counter, applied only when the player is on
        // the highest unlocked level.
        int needHelpNumMax = 2;
        int needHelpNum = 0;
        float needHelpNumDeltaA = 10f;
        float needHelpNumDelta = 0f;
        if (PreLoadSceneController.idLevel == PrefManager.GetIntPref(PrefManager.UnlockLevel))
        {
            int curLevel = PreLoadSceneController.idLevel;
            if (PrefManager.HasPref(PrefManager.currentLevelForHelpPercent))
            {
                // Replaying the recorded level raises the counter by one, stored clamped to
                // -20..10.
                if (PrefManager.GetIntPref(PrefManager.currentLevelForHelpPercent) == curLevel)
                {
                    needHelpNum = PrefManager.GetIntPref(PrefManager.currentLevelForHelpPercentNum) + 1;
                    PrefManager.SetPref(PrefManager.currentLevelForHelpPercentNum, Mathf.Clamp(needHelpNum, -20, 10));
                }
                else
                {
                    // Moving to a new level records it; a counter below 2 becomes counter minus 3
                    // (clamped), otherwise it is halved. Example: 0 becomes -3, and 7 becomes 3 by
                    // integer division.
                    PrefManager.SetPref(PrefManager.currentLevelForHelpPercent, curLevel);
                    if (PrefManager.GetIntPref(PrefManager.currentLevelForHelpPercentNum) < needHelpNumMax)
                    {
                        needHelpNum = PrefManager.GetIntPref(PrefManager.currentLevelForHelpPercentNum) - needHelpNumMax - 1;
                        PrefManager.SetPref(PrefManager.currentLevelForHelpPercentNum, Mathf.Clamp(needHelpNum, -20, 10));
                    }
                    else
                    {
                        needHelpNum = PrefManager.GetIntPref(PrefManager.currentLevelForHelpPercentNum) / 2;
                        PrefManager.SetPref(PrefManager.currentLevelForHelpPercentNum, needHelpNum);
                    }
                }
            }
            else
            {
                // The first recorded level starts the counter at 0, so no adjustment is applied.
                PrefManager.SetPref(PrefManager.currentLevelForHelpPercent, curLevel);
                PrefManager.SetPref(PrefManager.currentLevelForHelpPercentNum, 0);
            }

            // Counters from -2 to 2 leave the delta at 0. Below -2 the delta is -10 × counter /
            // 20; above 2 it is -10 × counter / 10. Example: -6 gives +3 percent hp, and 5 gives
            // -5 percent.
            if (PrefManager.HasPref(PrefManager.currentLevelForHelpPercentNum))
            {
                needHelpNum = PrefManager.GetIntPref(PrefManager.currentLevelForHelpPercentNum);
                if (needHelpNum < -needHelpNumMax)
                {
                    needHelpNumDelta = -needHelpNumDeltaA * needHelpNum / 20f;
                }
                if (needHelpNum > needHelpNumMax)
                {
                    needHelpNumDelta = -needHelpNumDeltaA * needHelpNum / 10f;
                }
            }
        }

        enemyLines = new List<enemies_line>();
        // Reset before counting, since maxWave is raised once per line flagged last.
        interface_controller.maxWave = 0;
        foreach (XmlElement ePerson in xmlDoc.SelectNodes("level/enemy"))
        {
            enemies_line thisLine = new enemies_line();
            int type = int.Parse(ePerson.GetAttribute("type"));
            int sub_type = int.Parse(ePerson.GetAttribute("subType"));
            int road_id = int.Parse(ePerson.GetAttribute("road"));
            float hp = float.Parse(ePerson.GetAttribute("lives"), CultureInfo.InvariantCulture);
            float v = float.Parse(ePerson.GetAttribute("speed"), CultureInfo.InvariantCulture);
            int money = int.Parse(ePerson.GetAttribute("price"));
            float timeStart = float.Parse(ePerson.GetAttribute("timeStart"), CultureInfo.InvariantCulture);
            float deltaTime = float.Parse(ePerson.GetAttribute("timeDelta"), CultureInfo.InvariantCulture);
            int num = int.Parse(ePerson.GetAttribute("num"));
            bool wait_previous = bool.Parse(ePerson.GetAttribute("waitPrevious"));
            bool last = bool.Parse(ePerson.GetAttribute("last"));

            // Applies the help delta as a percent. Example: delta -4 turns 100 hp into 96.
            hp = hp * (1f + needHelpNumDelta/ 100f);
            if(PrefManager.HasPref(PrefManager.timeToBonusDamageActive))
            {
                // While the timeToBonusDamageActive key exists, every enemy line is also cut to 90
                // percent hp.
                hp = hp * 0.9f;
            }

            if (last) interface_controller.maxWave++;
            thisLine.set(type, sub_type, road_id, hp, v, money, timeStart, deltaTime, num, wait_previous, last);
            enemyLines.Add(thisLine);
            // totalMoney ends as starting money plus price times count for every enemy line.
            interface_controller.totalMoney += money * num;
        }

        // Per-subtype counters hold running counts within a wave; the need lists keep the highest
        // count seen, so the pools fit the busiest wave. Example: two tank lines of subtype 0 with
        // num 5 and 3 in one wave set needTanks[0] to 8.
        int waveEnemyCount = 0;
        List<float> currentTanks = new List<float>();
        for (int i = 0; i < level_factory.tanks.childCount; i++)
        {
            currentTanks.Add(0);
        }
        List<float> currentPlanes = new List<float>();
        for (int i = 0; i < level_factory.planes.childCount; i++)
        {
            currentPlanes.Add(0);
        }
        List<float> currentShips = new List<float>();
        for (int i = 0; i < level_factory.ships.childCount; i++)
        {
            currentShips.Add(0);
        }
        for (int i = 0; i < enemyLines.Count; i++)
        {
            waveEnemyCount += enemyLines[i].num;

            // Types 0, 1 and 2 are tanks, planes and ships, the same codes passed to
            // createNewEnemy; lines of other types count toward the wave total only.
            if (enemyLines[i].type == 0)
            {
                currentTanks[enemyLines[i].subType] += enemyLines[i].num;
                if (currentTanks[enemyLines[i].subType] > needTanks[enemyLines[i].subType])
                    needTanks[enemyLines[i].subType] = currentTanks[enemyLines[i].subType];
            }
            if (enemyLines[i].type == 1)
            {
                currentPlanes[enemyLines[i].subType] += enemyLines[i].num;
                if (currentPlanes[enemyLines[i].subType] > needPlanes[enemyLines[i].subType])
                    needPlanes[enemyLines[i].subType] = currentPlanes[enemyLines[i].subType];
            }
            if (enemyLines[i].type == 2)
            {
                currentShips[enemyLines[i].subType] += enemyLines[i].num;
                if (currentShips[enemyLines[i].subType] > needShips[enemyLines[i].subType])
                    needShips[enemyLines[i].subType] = currentShips[enemyLines[i].subType];
            }

            // At a wave's last line, the wave total is compared with maxNumEnemies and reset,
            // together with the counter of that line's own type and subtype.
            if (enemyLines[i].last == true)
            {
                if (waveEnemyCount > maxNumEnemies) maxNumEnemies = waveEnemyCount;

                waveEnemyCount = 0;
                if (enemyLines[i].type == 0) currentTanks[enemyLines[i].subType] = 0;
                if (enemyLines[i].type == 1) currentPlanes[enemyLines[i].subType] = 0;
                if (enemyLines[i].type == 2) currentShips[enemyLines[i].subType] = 0;
            }
        }
    }
    /// <summary>
    /// With all false the loop starts at 1, so the tower in slot 0 stays open.
    /// </summary>
    public void CloseTowers(bool all)
    {
        if (all == false)
        {
            for (int tower = 1; tower < towers.Count; tower++)
                towers[tower].Close();
        }
        else
        {
            for (int tower = 0; tower < towers.Count; tower++)
                towers[tower].Close();
        }
    }
    public void OpenTowers()
    {
        for (int tower = 0; tower < towers.Count; tower++)
            towers[tower].Open();
    }

    /// <summary>
    /// Rebuilds each saved tower from keys indexed by tower number, taking radius, damage, fire
    /// rate, bullet speed and price from the current towerParametrs entry and XP-related values
    /// from the save.
    /// </summary>
    private void LoadAutoSaveProgressStage()
    {
        GameParametrs.DIFFICULT = PrefManager.GetIntPref(PrefManager.AutoSaveStageDifficult);
        // The type and level read for each saved tower must index an existing towerParametrs
        // entry, which loadGunsInfo fills only for unlocked entries.
        for (int num = 0; num < PrefManager.GetIntPref(PrefManager.AutoSaveTowerNum); num++)
        {
            int type = PrefManager.GetIntPref(PrefManager.AutoSaveTowerType, num);
            int level = PrefManager.GetIntPref(PrefManager.AutoSaveTowerLevel, num);
            float x = PrefManager.GetFloatPref(PrefManager.AutoSaveTowerX, num);
            float y = PrefManager.GetFloatPref(PrefManager.AutoSaveTowerY, num);
            float ang = PrefManager.GetFloatPref(PrefManager.AutoSaveTowerAng, num);
            int stars = PrefManager.GetIntPref(PrefManager.AutoSaveTowerStars, num);
            int xpD = PrefManager.GetIntPref(PrefManager.AutoSaveTowerXpDamage, num);
            int xpS = PrefManager.GetIntPref(PrefManager.AutoSaveTowerXpSpeed, num);
            float xp = PrefManager.GetFloatPref(PrefManager.AutoSaveTowerXP, num);
            float k = PrefManager.GetFloatPref(PrefManager.AutoSaveTowerkShip, num);

            level_factory.createTower(type, level, Quaternion.Euler(0, 0, ang), new Vector3(x, y, 0),
                                      towerParametrs[type][level].radius, towerParametrs[type][level].damage,
                                      towerParametrs[type][level].vFire, towerParametrs[type][level].vBullet,
                                      towerParametrs[type][level].price, stars, xpD, xpS, xp, k);
        }
    }
    /// <summary>
    /// Same rebuild as the autosave path, but the keys are indexed by level id and tower number,
    /// and stage money replaces totalMoney afterwards.
    /// </summary>
    private void LoadCurrentProgressStage()
    {
        if (PrefManager.HasPref(PrefManager.TowerNumInStage, PreLoadSceneController.idLevel))
        {
            for (int num = 0; num < PrefManager.GetIntPref(PrefManager.TowerNumInStage, PreLoadSceneController.idLevel); num++)
            {
                int type = PrefManager.GetIntPref(PrefManager.TowerTypeInStage, PreLoadSceneController.idLevel, num);
                int level = PrefManager.GetIntPref(PrefManager.TowerLevelInStage, PreLoadSceneController.idLevel, num);
                float x = PrefManager.GetFloatPref(PrefManager.TowerXInStage, PreLoadSceneController.idLevel, num);
                float y = PrefManager.GetFloatPref(PrefManager.TowerYInStage, PreLoadSceneController.idLevel, num);
                float ang = PrefManager.GetFloatPref(PrefManager.TowerAngInStage, PreLoadSceneController.idLevel, num);
                int stars = PrefManager.GetIntPref(PrefManager.TowerStarsInStage, PreLoadSceneController.idLevel, num);
                int xpD = PrefManager.GetIntPref(PrefManager.TowerXpDamageInStage, PreLoadSceneController.idLevel, num);
                int xpS = PrefManager.GetIntPref(PrefManager.TowerXpSpeedInStage, PreLoadSceneController.idLevel, num);
                float xp = PrefManager.GetFloatPref(PrefManager.TowerXPInStage, PreLoadSceneController.idLevel, num);
                float k = PrefManager.GetFloatPref(PrefManager.TowerkShipInStage, PreLoadSceneController.idLevel, num);

                level_factory.createTower(type, level, Quaternion.Euler(0, 0, ang), new Vector3(x, y, 0),
                                          towerParametrs[type][level].radius, towerParametrs[type][level].damage,
                                          towerParametrs[type][level].vFire, towerParametrs[type][level].vBullet,
                                          towerParametrs[type][level].price, stars, xpD, xpS, xp, k);
            }
            interface_controller.totalMoney = PrefManager.GetIntPref(PrefManager.StageMoney, PreLoadSceneController.idLevel);
            interface_controller.setMoney(interface_controller.totalMoney);
        }
    }
    
    /// <summary>
    /// Fresh lists on every Start clear counts left from a previous level, because the lists are
    /// static.
    /// </summary>
    private void initBaseCounter()
    {
        needBangs = new List<float>();
        needSmoke = new List<float>();
        needFlash = new List<float>();
        needRockets = new List<float>();
        needTrails = new List<float>();
        needPlanes = new List<float>();
        needTanks = new List<float>();
        needShips = new List<float>();
        for (int i = 0; i < level_factory.bangs.childCount; i++)
        {
            needBangs.Add(0);
        }
        for (int i = 0; i < level_factory.smoke.childCount; i++)
        {
            needSmoke.Add(0);
        }
        for (int i = 0; i < level_factory.flashTransform.childCount; i++)
        {
            needFlash.Add(0);
        }
        for (int i = 0; i < level_factory.rockets.childCount; i++)
        {
            needRockets.Add(0);
        }
        for (int i = 0; i < level_factory.trails.childCount; i++)
        {
            needTrails.Add(0);
        }
        for (int i = 0; i < level_factory.tanks.childCount; i++)
        {
            needTanks.Add(0);
        }
        for (int i = 0; i < level_factory.planes.childCount; i++)
        {
            needPlanes.Add(0);
        }
        for (int i = 0; i < level_factory.ships.childCount; i++)
        {
            needShips.Add(0);
        }
    }
    /// <summary>
    /// Fresh lists clear the road history that the enemy controllers keep in static fields.
    /// </summary>
    private void RoadUnRepeaterToDefault()
    {
        tank_controller.prevRoad = new List<List<int>>();
        plane_controller.prevRoad = new List<List<int>>();
        ship_controller.prevRoad = new List<List<int>>();
    }
    private void createBasePrefabs()
    {
        // Tanks are capped at 100 per subtype and trails at 300; planes, ships, rockets and
        // flashes use their counts unclamped.
        for (int subType = 0; subType < level_factory.tanks.childCount; subType++)
        {
            int c = (int)Mathf.Clamp(needTanks[subType], 0, 100);
            for (int i = 0; i < c; i++)
                level_factory.createNewEnemy(0, subType);
        }
        for (int subType = 0; subType < level_factory.planes.childCount; subType++)
        {
            for (int i = 0; i < needPlanes[subType]; i++)
                level_factory.createNewEnemy(1, subType);
        }
        for (int subType = 0; subType < level_factory.ships.childCount; subType++)
        {
            for (int i = 0; i < needShips[subType]; i++)
                level_factory.createNewEnemy(2, subType);
        }
        for (int type = 0; type < level_factory.rockets.childCount; type++)
        {
            for (int i = 0; i < needRockets[type]; i++)
                level_factory.createNewRocket(type);
        }
        for (int type = 0; type < level_factory.bangs.childCount; type++)
        {
            // Bang type 0 follows needBangs[0], and every other bang type gets a fixed 10 objects.
            if(type == 0)
            {
                for (int i = 0; i < needBangs[0]; i++)
                    level_factory.createNewBang(type);
            }
            else
            {
                for (int i = 0; i < 10; i++)
                    level_factory.createNewBang(type);
            }
        }
        for (int type = 0; type < level_factory.flashTransform.childCount; type++)
        {
            for (int i = 0; i < needFlash[type]; i++)
                level_factory.createNewFlash(type);
        }
        for (int subType = 0; subType < level_factory.trails.childCount; subType++)
        {
            int c = (int)Mathf.Clamp(needTrails[subType], 0, 300);
            // One entry per trail subtype, holding the count created.
            level_factory.trailCurrentId.Add(c);
            for (int i = 0; i < c; i++)
                level_factory.createNewTrail(subType);
        }
    }
    /// <summary>
    /// Reads towers_info and fills the static tower, bomb, plane and bomb-helper parameter lists.
    /// </summary>
    private void loadGunsInfo()
    {
        /*
         *load towerParametrs
         */
        TextAsset textAsset = (TextAsset)Resources.Load("towers_info/towers_info", typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(textAsset.text);
        towerParametrs = new List<List<gun_parametrs>>();
        foreach (XmlElement eTower in xmlDoc.SelectNodes("info/tower"))
        {
            gun_parametrs g;
            g = new gun_parametrs();

            int type = int.Parse(eTower.GetAttribute("type"));
            int level = int.Parse(eTower.GetAttribute("level"));
            bool isBonus = false;
            // Type 2 and levels 0 to 2 are always loaded; higher levels load only when the
            // TowerBonus pref for that type and level minus 3 equals 1.
            if (type == 2)
            {
                isBonus = true;
            }
            else if (level < 3)
            {
                isBonus = true;
            }
            else if (PrefManager.GetIntPref(PrefManager.TowerBonus, type, level - 3) == 1)
            {
                isBonus = true;
            }

            if (isBonus)
            {
                float radius = float.Parse(eTower.GetAttribute("radius"), CultureInfo.InvariantCulture);
                float damage = float.Parse(eTower.GetAttribute("damage"), CultureInfo.InvariantCulture);
                float percDamage = 0f;
                if (PrefManager.HasPref(PrefManager.BonusSkillDamage))
                {
                    percDamage += PrefManager.GetIntPref(PrefManager.BonusSkillDamage); //чтение инфы о + на урона
                }
                if (PrefManager.HasPref(PrefManager.TowerDamageBonus, type))
                {
                    percDamage += PrefManager.GetIntPref(PrefManager.TowerDamageBonus, type);
                }
                // Both bonuses add up before scaling. Example: 10 and 5 give a factor of 1.15.
                percDamage = 1f + percDamage / 100f;
                damage *= percDamage;

                float vFire = float.Parse(eTower.GetAttribute("vFire"), CultureInfo.InvariantCulture);
                float vBullet = float.Parse(eTower.GetAttribute("vBullet"), CultureInfo.InvariantCulture);
                int price = int.Parse(eTower.GetAttribute("price"));
                float exp = float.Parse(eTower.GetAttribute("expirience"), CultureInfo.InvariantCulture);
                float kShip = float.Parse(eTower.GetAttribute("kShip"), CultureInfo.InvariantCulture);

                // Types 2 and 4 keep their XML fire rate; all other types get the same additive
                // percent scaling from the speed bonuses.
                if(type != 2 && type != 4)
                {
                    float percSpeed = 0f;
                    if (PrefManager.HasPref(PrefManager.BonusSkillSpeed))
                    {
                        percSpeed += PrefManager.GetIntPref(PrefManager.BonusSkillSpeed);
                    }
                    if (PrefManager.HasPref(PrefManager.TowerAttackSpeedBonus, type))
                    {
                        percSpeed += PrefManager.GetIntPref(PrefManager.TowerAttackSpeedBonus, type);
                    }
                    percSpeed = 1f + percSpeed / 100f;
                    vFire *= percSpeed;
                }

                g.set(type, level, radius, damage, vFire, vBullet, price, exp, kShip);

                // A new list or slot is added only when type or level equals the current count, so
                // entries must come in order from 0. A repeated type and level replaces the
                // earlier entry.
                if (type == towerParametrs.Count)
                    towerParametrs.Add(new List<gun_parametrs>());

                if (level == towerParametrs[type].Count)
                    towerParametrs[type].Add(new gun_parametrs());

                towerParametrs[type][level] = g;
            }
        }

        /*
         *load bombParametrs
         */
        bombParametrs = new List<gun_parametrs>();
        foreach (XmlElement eTower in xmlDoc.SelectNodes("info/bomb"))
        {
            gun_parametrs g;
            g = new gun_parametrs();

            int type = int.Parse(eTower.GetAttribute("type"));
            float radius = float.Parse(eTower.GetAttribute("radius"), CultureInfo.InvariantCulture);
            float damage = float.Parse(eTower.GetAttribute("damage"), CultureInfo.InvariantCulture);
            int price = int.Parse(eTower.GetAttribute("price"));

            g.set(type, radius, damage, price);

            // Bomb entries go in by XML order; the type attribute is stored in the entry but is
            // not used as the list index.
            bombParametrs.Add(g);
        }
        planeParametrs = new List<gun_parametrs>();
        foreach (XmlElement eTower in xmlDoc.SelectNodes("info/plane"))
        {
            gun_parametrs g;
            g = new gun_parametrs();

            int type = int.Parse(eTower.GetAttribute("type"));
            int num = int.Parse(eTower.GetAttribute("num"));
            float v = float.Parse(eTower.GetAttribute("v"), CultureInfo.InvariantCulture);
            float radius = float.Parse(eTower.GetAttribute("radius"), CultureInfo.InvariantCulture);
            float damage = float.Parse(eTower.GetAttribute("damage"), CultureInfo.InvariantCulture);
            float ta = float.Parse(eTower.GetAttribute("timeAttack"), CultureInfo.InvariantCulture);
            int price = int.Parse(eTower.GetAttribute("price"));

            // Planes use the setWN form, which also stores count, speed and attack time.
            g.setWN(type, num, v, radius, damage, ta, price);

            planeParametrs.Add(g);
        }
        bombHelpParametrs = new List<gun_parametrs>();
        foreach (XmlElement eTower in xmlDoc.SelectNodes("info/bombHelp"))
        {
            gun_parametrs g;
            g = new gun_parametrs();

            int type = int.Parse(eTower.GetAttribute("type"));
            int num = int.Parse(eTower.GetAttribute("num"));
            float v = float.Parse(eTower.GetAttribute("v"), CultureInfo.InvariantCulture);
            float radius = float.Parse(eTower.GetAttribute("radius"), CultureInfo.InvariantCulture);
            float damage = float.Parse(eTower.GetAttribute("damage"), CultureInfo.InvariantCulture);
            float ta = float.Parse(eTower.GetAttribute("timeAttack"), CultureInfo.InvariantCulture);
            int price = int.Parse(eTower.GetAttribute("price"));

            g.setWN(type, num, v, radius, damage, ta, price);

            bombHelpParametrs.Add(g);
        }
    }
}
