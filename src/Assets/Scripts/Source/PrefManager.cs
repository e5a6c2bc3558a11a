/*
 * Этот класс предназначен для единой работы с файлами сохранений
 * */

using UnityEngine;

/// <summary>
/// Gathers the save-key names and typed wrappers around Unity PlayerPrefs; every member is static,
/// so no instance is needed. The overloads that take ints build a composite key as name + "_" +
/// each int joined by "_", for example HasPref("Level_Score_", 3) checks "Level_Score__3". Prefixes
/// that already end in "_" therefore get a double underscore in their indexed forms. The getters
/// and setters must be called with the same prefix, the same number of ints and the same value type
/// to reach the same entry.
/// </summary>
public class PrefManager : MonoBehaviour
{
    // SETTINGS
    public static string Language = "Language";
    public static string Difficult = "Difficult";
    public static string SoundEffect = "SoundEffect";
    public static string SoundMusic = "SoundMusic";

    // LEVELS
    public static string UnlockLevel = "UnlockLevel";
    public static string UnlockStage = "UnlockStage";
    public static string UnlockTowerID = "UnlockTowerID";
    public static string UnlockLevelUnreal = "UnlockLevelUnreal";
    public static string TotalEnemies = "TotalEnemies";
    public static string NumRewards = "NumRewards";
    public static string TimeRewards = "TimeRewards";
    public static string SpecialOffer = "SpecialOffer";
    public static string SpecialOfferCount = "SpecialOfferCount";
    public static string IsBronzeLevel = "IsBronzeLevel";
    public static string IsSilverLevel = "IsSilverLevel";
    public static string IsGoldLevel = "IsGoldLevel";
    public static string IsBrillLevel = "IsBrillLevel";
    public static string StartLiveLevel = "StartLiveLevel";
    public static string EndLiveLevel = "EndLiveLevel";

    //ADVICE
    public static string AdviceChoosePlay = "AdviceChoosePlay";
    public static string AdviceChooseReward = "AdviceChooseReward";

    public static string AdviceMagazineBuy = "AdviceMagazineBuy";
    public static string AdviceMagazineCallUpdate = "AdviceMagazineCallUpdate";
    public static string AdviceMagazinePlay = "AdviceMagazinePlay";

    public static string AdviceGameTowerSetup = "AdviceGameTowerSetup";

    public static string AdviceGamePushTowerToUpdate = "AdviceGamePushTowerToUpdate";
    public static string AdviceGameTowerUpdate = "AdviceGameTowerUpdate";
    public static string AdviceGameStartGame = "AdviceGameStartGame";
    public static string AdviceGameXP = "AdviceGameXP";
    public static string AdviceGameAir_Rocket = "AdviceGameAir_Rocket";
    public static string AdviceGameAir_Sniper = "AdviceGameAir_Sniper";

    //  SAVES
    public static string StageMoney = "StageMoney";
    /// <summary>
    /// This key ends in "_" while its neighbours do not, so their indexed keys differ in separator
    /// count, for example "TowerNumInStage__2" against "TowerTypeInStage_2".
    /// </summary>
    public static string TowerNumInStage = "TowerNumInStage_";
    public static string TowerTypeInStage = "TowerTypeInStage";
    public static string TowerLevelInStage = "TowerLevelInStage";
    public static string TowerXInStage = "TowerXInStage";
    public static string TowerYInStage = "TowerYInStage";
    public static string TowerAngInStage = "TowerAngInStage";
    public static string TowerStarsInStage = "TowerStarsInStage";
    public static string TowerXpDamageInStage = "TowerXpDamageInStage";
    public static string TowerXpSpeedInStage = "TowerXpSpeedInStage";
    public static string TowerXPInStage = "TowerXPInStage";
    public static string TowerkShipInStage = "TowerkShipInStage";

    // game state autosave
    public static string AutoSaveIdLevel = "AutoSaveIdLevel";
    public static string AutoSaveStageDifficult = "AutoSaveStageDifficult";
    public static string AutoSaveNumWave = "AutoSaveNumWave";
    public static string AutoSaveNumWaveTotal = "AutoSaveNumWaveTotal";

    public static string AutoSavePercentToCurentLevelDiff = "AutoSavePercentToCurentLevelDiff";
    public static string AutoSavePercentToCurentLevelWaveDiff = "AutoSavePercentToCurentLevelWaveDiff";



    public static string AutoSaveMoney = "AutoSaveMoney";
    public static string AutoSaveLife = "AutoSaveLife";
    public static string AutoSaveSpendMoney = "AutoSaveSpendMoney";
    public static string AutoSaveEarnLifeByBonus = "AutoSaveEarnLifeByBonus";

    public static string AutoSaveTowerNum = "AutoSaveTowerNum";
    public static string AutoSaveTowerType = "AutoSaveTowerType";
    public static string AutoSaveTowerLevel = "AutoSaveTowerLevel";
    public static string AutoSaveTowerX = "AutoSaveTowerX";
    public static string AutoSaveTowerY = "AutoSaveTowerY";
    public static string AutoSaveTowerAng = "AutoSaveTowerAng";
    public static string AutoSaveTowerStars = "AutoSaveTowerStars";
    public static string AutoSaveTowerXpDamage = "AutoSaveTowerXpDamage";
    public static string AutoSaveTowerXpSpeed = "AutoSaveTowerXpSpeed";
    public static string AutoSaveTowerXP = "AutoSaveTowerXP";
    public static string AutoSaveTowerkShip = "AutoSaveTowerkShip";

    public static string AutoSaveNumBuyBonusLife = "AutoSaveNumBuyBonusLife";
    public static string AutoSaveNumBuyBonusMoney = "AutoSaveNumBuyBonusMoney";
    public static string AutoSaveNumBuyBonusDamage = "AutoSaveNumBuyBonusDamage";
    public static string AutoSaveNumBuyBonusSpeed = "AutoSaveNumBuyBonusSpeed";


    // BONUS
    public static string BonusDamage = "BonusDamage";
    public static string BonusAS = "BonusAS";

    /// <summary>
    /// Prefixes ending in "_" are meant for the indexed overloads, which add a further "_" and the
    /// index.
    /// </summary>
    public static string BonusSkillSubBonus = "BonusSkill_Sub_Bonus_";
    public static string BonusSkillSubChooseBonus = "BonusSkill_Sub_Choose_Bonus_";

    public static string BonusSkillDamage = "BonusSkill_Damage_";
    public static string BonusSkillSpeed = "BonusSkill_Speed_";
    public static string BonusSkillAll = "BonusSkill_All_";

    //League skill
    public static string PlaneBonus = "Plane_IdBonus_";
    public static string PlaneSubBonus = "Plane_Sub_Bonus_";
    public static string PlaneDamageBonus = "Plane_Damage_Bonus_";

    //League skill
    public static string RocketBonus = "Rocket_IdBonus_";
    public static string RocketSubBonus = "Rocket_Sub_Bonus_";
    public static string RocketDamageBonus = "Rocket_Damage_Bonus_";

    //League skill
    public static string TowerBonus = "Tower_IdBonus_";
    public static string TowerDamageBonus = "Tower_Damage_Bonus_";
    public static string TowerAttackSpeedBonus = "Tower_AttackSpeed_Bonus_";
    public static string TowerSubBonus = "Tower_Sub_Bonus_";
    public static string TowerSubChooseBonus = "Tower_Sub_Choose_Bonus_";

    //Individual skill
    public static string PlayerBonus = "Player_IdBonus_";
    public static string PlayerSteps = "Player_IdBonus_Step_";

    public static string MagazineMoney = "Magazine_Money";

    public static string ExpirienceLevel = "ExpirienceLevel";

    //! Levels score save KEY "_arg1_"
    public static string LevelScore = "Level_Score_";
    public static string LevelDiff = "Level_Diff_";
    public static string LevelLifes = "Level_Lifes_";

    public static string NoAD = "NoAD";

    //! BONUS ADVICE
    public static string CurAdvice = "CurAdvice";

    //! is rate popup 
    public static string IsShowRate = "IsShowRate";
    public static string LastDateVisit = "LastDateVisit";

    //! ovevday bonus
    public static string RewardBonusDmg = "RewardBonusDmg";
    public static string RewardBonusMoney = "RewardBonusMoney";

    public static string NumSessions = "NumSessions";
    public static string TotalMoney = "TotalMoney";
    public static string NumWatchAD = "NumWatchAD";

    //!Share
    public static string IsShare = "IsShare";

    public static string IsMagazineFirstLoadingComplite = "IsMagazineFirstLoadingComplite";

    public static string IsSkipReward = "IsSkipReward";
    public static string IsUnlockFPS = "IsUnlockFPS";

    public static string stringItemDonate = "stringItemDonate";


    public static string timeToBonusDamageActive = "timeToBonusDamageActive";
    public static string numTimeToBonusDamageActive = "numTimeToBonusDamageActive";
    public static string currentLevelForHelpPercent = "currentLevelForHelpPercent";
    public static string currentLevelForHelpPercentNum = "currentLevelForHelpPercentNum";
    

    //! This key needed for clear prefs for testing 
    public static string Data = "Data";
    /// <summary>
    /// Reports only whether the Data key exists and ignores its value.
    /// </summary>
    public static bool HasDataPref()
    {
        if (PlayerPrefs.HasKey(Data))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Works on the exact key given; callers use it to tell "never saved" apart from a stored 0,
    /// which the getters cannot show.
    /// </summary>
    public static bool HasPref(string name)
    {
        if (PlayerPrefs.HasKey(name))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Checks name + "_" + arg, the same key that SetPref(name, arg, value) writes.
    /// </summary>
    public static bool HasPref(string name, int arg)
    {
        if (PlayerPrefs.HasKey(name + "_" + arg))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// With two indices the key is name_arg1_arg2, for example HasPref("A", 1, 2) checks "A_1_2".
    /// </summary>
    public static bool HasPref(string name, int arg1, int arg2)
    {
        if (PlayerPrefs.HasKey(name + "_" + arg1 + "_" + arg2))
        {
            return true;
        }
        return false;
    }
    public static bool HasPref(string name, int arg1, int arg2, int arg3)
    {
        if (PlayerPrefs.HasKey(name + "_" + arg1 + "_" + arg2 + "_" + arg3))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the PlayerPrefs default when Data has never been written.
    /// </summary>
    public static string GetDataPref()
    {
        return PlayerPrefs.GetString(Data);
    }

    /// <summary>
    /// For a missing key this returns the PlayerPrefs default string; call HasPref first when
    /// absence matters.
    /// </summary>
    public static string GetStringPref(string name)
    {
        if (HasPref(name))
        {

        }
        return PlayerPrefs.GetString(name);
    }

    /// <summary>
    /// A missing key gives 0, the same as a stored 0; AdviceManager checks HasPref before reading
    /// CurAdvice for this reason.
    /// </summary>
    public static int GetIntPref(string name)
    {
        if (HasPref(name))
        {

        }
        return PlayerPrefs.GetInt(name);
    }
    /// <summary>
    /// Reads the string stored under name_arg, the key written by SetPref(name, arg, string).
    /// </summary>
    public static string GetStringPref(string name, int arg)
    {
        string NAME = name + "_" + arg;
        if (HasPref(NAME))
        {

        }
        return PlayerPrefs.GetString(NAME);
    }
    /// <summary>
    /// Reads name_arg; a missing key gives 0.
    /// </summary>
    public static int GetIntPref(string name, int arg)
    {
        string NAME = name + "_" + arg;
        if (HasPref(NAME))
        {
        }
        return PlayerPrefs.GetInt(NAME);
    }
    /// <summary>
    /// Reads name_arg1_arg2; a missing key gives 0.
    /// </summary>
    public static int GetIntPref(string name, int arg1, int arg2)
    {
        string NAME = name + "_" + arg1 + "_" + arg2;
        if (HasPref(NAME))
        {
        }
        return PlayerPrefs.GetInt(NAME);
    }
    /// <summary>
    /// Reads name_arg1_arg2_arg3; a missing key gives 0.
    /// </summary>
    public static int GetIntPref(string name, int arg1, int arg2, int arg3)
    {
        string NAME = name + "_" + arg1 + "_" + arg2 + "_" + arg3;
        if (HasPref(NAME))
        {
        }
        return PlayerPrefs.GetInt(NAME);
    }

    /// <summary>
    /// A missing key gives 0f.
    /// </summary>
    public static float GetFloatPref(string name)
    {
        if (HasPref(name))
        {

        }
        return PlayerPrefs.GetFloat(name);
    }
    /// <summary>
    /// Reads the float under name_arg; it pairs only with the float SetPref overload that uses one
    /// index.
    /// </summary>
    public static float GetFloatPref(string name, int arg)
    {
        string NAME = name + "_" + arg;
        if (HasPref(NAME))
        {
        }
        return PlayerPrefs.GetFloat(NAME);
    }
    public static float GetFloatPref(string name, int arg1, int arg2)
    {
        string NAME = name + "_" + arg1 + "_" + arg2;
        if (HasPref(NAME))
        {
        }
        return PlayerPrefs.GetFloat(NAME);
    }
    public static float GetFloatPref(string name, int arg1, int arg2, int arg3)
    {
        string NAME = name + "_" + arg1 + "_" + arg2 + "_" + arg3;
        if (HasPref(NAME))
        {
        }
        return PlayerPrefs.GetFloat(NAME);
    }

    public static void SetDataPref()
    {

    }
    /// <summary>
    /// The overload is picked by the compile-time type of value, so a value written as a string
    /// must be read back with GetStringPref.
    /// </summary>
    public static void SetPref(string name, string value)
    {
        PlayerPrefs.SetString(name, value);
    }
    /// <summary>
    /// A value stored here as an int must be read back with GetIntPref, not GetFloatPref.
    /// </summary>
    public static void SetPref(string name, int value)
    {
        PlayerPrefs.SetInt(name, value);
    }
    public static void SetPref(string name, float value)
    {
        PlayerPrefs.SetFloat(name, value);
    }

    /// <summary>
    /// With one index the value goes under name_arg, for example SetPref("A", 2, "x") writes "A_2".
    /// </summary>
    public static void SetPref(string name, int arg, string value)
    {
        string NAME = name + "_" + arg;
        PlayerPrefs.SetString(NAME, value);
    }
    /// <summary>
    /// Overload resolution matters here: SetPref("A", 1, 2) stores 2 under "A_1", while the
    /// four-argument int overload below treats its second int as part of the key.
    /// </summary>
    public static void SetPref(string name, int arg, int value)
    {
        string NAME = name + "_" + arg;
        PlayerPrefs.SetInt(NAME, value);
    }
    public static void SetPref(string name, int arg, float value)
    {
        string NAME = name + "_" + arg;
        PlayerPrefs.SetFloat(NAME, value);
    }

    /// <summary>
    /// Both middle ints form the key and the last is the value, for example SetPref("A", 1, 2, 3)
    /// stores 3 under "A_1_2".
    /// </summary>
    public static void SetPref(string name, int arg1, int arg2, int value)
    {
        string NAME = name + "_" + arg1 + "_" + arg2;
        PlayerPrefs.SetInt(NAME, value);
    }
    /// <summary>
    /// SetPref("A", 1, 2, 3, 4) stores 4 under "A_1_2_3".
    /// </summary>
    public static void SetPref(string name, int arg1, int arg2, int arg3, int value)
    {
        string NAME = name + "_" + arg1 + "_" + arg2 + "_" + arg3;
        PlayerPrefs.SetInt(NAME, value);
    }
    /// <summary>
    /// The value argument must be a float for this overload to be chosen; an int literal would
    /// select the int overload above instead.
    /// </summary>
    public static void SetPref(string name, int arg1, int arg2, float value)
    {
        string NAME = name + "_" + arg1 + "_" + arg2;
        PlayerPrefs.SetFloat(NAME, value);
    }
    public static void SetPref(string name, int arg1, int arg2, int arg3, float value)
    {
        string NAME = name + "_" + arg1 + "_" + arg2 + "_" + arg3;
        PlayerPrefs.SetFloat(NAME, value);
    }
}
