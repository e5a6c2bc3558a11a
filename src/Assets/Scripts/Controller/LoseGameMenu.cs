/*
 * Lose screen. While it is enabled it stops play through GameParametrs.ISPLAY and raises the
 * static IsShow flag, which interface_controller reads to block the Escape menu. Buttons either
 * fade back to the chooser scene, or wipe the autosave and reload through the preload scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoseGameMenu : MonoBehaviour
{
    public FadeController fade;
    // стоит ли меню
    public static bool IsShow = false;

    void OnEnable()
    {
        // Play is paused for as long as this menu object is active and resumes when it is
        // disabled.
        GameParametrs.ISPLAY = false;
        IsShow = true;
    }

    void OnDisable()
    {
        GameParametrs.ISPLAY = true;
        IsShow = false;
    }

    public void ExitGame()
    {
        // The exit is ignored unless FadeController.isClose is true.
        if (FadeController.isClose)
        {
            // The time scale is reset to 1 before switching, so the next scene does not start
            // slowed or frozen.
            camera_controller.SetTimeScale(1.0f);
            StartCoroutine(fade.StartSwitch(SceneSwitcher.chooseSceneName));
        }
    }

    public void Restart()
    {
        // Every autosave key is deleted before reloading. Without AutoSaveIdLevel,
        // interface_controller.Start begins with spendMoney and earnLifeByBonus at 0 instead of
        // restoring them.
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
        StartCoroutine(fade.StartSwitch(SceneSwitcher.preloadSceneName));
    }
}
