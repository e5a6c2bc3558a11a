/*
 * Win screen that settles a finished level when it is enabled. It scores the run, pays out
 * currency, records per-level progress through PrefManager and reports to GPSManager. OnEnable
 * runs CountProgress once, which fills the private scores and money fields. AnimateScore and
 * AnimateMoney later count those values up on screen through AnimateText. A rewarded ad can add a
 * percentage bonus on top of money, and both navigation buttons leave through the fade
 * controller's scene switch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class WinGameMenu : MonoBehaviour {
    /// <summary>
    /// Set true in OnEnable; nothing in this class sets it back to false.
    /// </summary>
    public static bool IsShow = false;

    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI moneyText;

    public TextMeshProUGUI playerRankText;

    public List<GameObject> rankImages;

    public float timeToTextAnimation;
    public FadeController fade;

    int scores = 0;
    int money = 0;

    bool isClickContinue = false;

    public GameObject adBonusGameObject;
    /// <summary>
    /// Ad bonus as a percent of money: CountProgress divides the payout by 1.3 when ads are ready,
    /// and a finished ad adds 30% of that smaller value back.
    /// </summary>
    int adBonusMoney = 30;

    void OnEnable()
    {
        // Cleared on every enable so the continue button accepts a tap again if the menu is
        // reused.
        isClickContinue = false;

        camera_controller.SetTimeScale(1);
        gameObject.SetActive(true);
        IsShow = true;
        CountProgress();
        level_loader.DeleteAutoSave();
        GPSManager.ReportScores();
        GPSManager.UnlockAchivements();
        GPSManager.ReportAllScores();

        // Without an initialized ad service the bonus button is hidden, matching CountProgress,
        // which only reduces the payout when ads are initialized.
        if (!UnityEngine.Advertisements.Advertisement.isInitialized)
        {
            adBonusGameObject.SetActive(false);
        }
    }

    public void Restart()
    {
        StartCoroutine(fade.StartSwitch(SceneSwitcher.preloadSceneName));
    }

    public void AnimateMoney()
    {
        StartCoroutine(AnimateText(moneyText, money));
    }

    public void AnimateScore()
    {
        StartCoroutine(AnimateText(scoreText, scores));
    }

    /// <summary>
    /// Order matters: the first-win checks read LevelScore before this method writes it further
    /// down, and the replay branch compares against the stored score before overwriting it.
    /// </summary>
    void CountProgress()
    {
        //опыт
        if (!PrefManager.HasPref(PrefManager.LevelScore, PreLoadSceneController.idLevel))
        {
            // Experience rises only on the first win of a level, detected by the missing stored
            // score.
            PrefManager.SetPref(PrefManager.ExpirienceLevel, PrefManager.GetIntPref(PrefManager.ExpirienceLevel) + 1);
        }
        playerRankText.text = PrefManager.GetIntPref(PrefManager.ExpirienceLevel).ToString();
        MagazineController.expirience = PrefManager.GetIntPref(PrefManager.ExpirienceLevel);

        //очки
        float remainLife = ((interface_controller.life / (interface_controller.startLife + 1.5f * interface_controller.earnLifeByBonus)) );
        float remainMoneyMultiplier = (float)interface_controller.totalMoney / (float)interface_controller.spendMoney;
        scores = (int)(Mathf.Pow(remainLife, 2) * Mathf.Pow(remainMoneyMultiplier, 1) * (4 - GameParametrs.DIFFICULT) * 10000f);

        //валюта
        float needMoney = level_loader.needEarnMoney;
        float difficultMultiplier = 1f;

        // Lower DIFFICULT values lower the payout multiplier and set the matching medal flag for
        // this level. A value outside −1..2 keeps multiplier 1 and sets no flag.
        switch (GameParametrs.DIFFICULT)
        {
            case -1:
                difficultMultiplier = 0.7f;
                PrefManager.SetPref(PrefManager.IsBrillLevel, PreLoadSceneController.idLevel, 1);
                break;
            case 0:
                difficultMultiplier = 0.8f;
                PrefManager.SetPref(PrefManager.IsGoldLevel, PreLoadSceneController.idLevel, 1);
                break;
            case 1:
                difficultMultiplier = 0.9f;
                PrefManager.SetPref(PrefManager.IsSilverLevel, PreLoadSceneController.idLevel, 1);
                break;
            case 2:
                difficultMultiplier = 1.1f;
                PrefManager.SetPref(PrefManager.IsBronzeLevel, PreLoadSceneController.idLevel, 1);
                break;
        }


        float percentOneStep = 0.25f;
        // Three quarters of needEarnMoney are scaled by √((life / multiplier) / maxLives); the
        // last quarter is added unscaled below. E.g. needEarnMoney 100, startLife 20, no bonus
        // lives, life 20, DIFFICULT 0: √(25/20) ≈ 1.118, so 75 × 1.118 ≈ 83.9.
        needMoney = ((1 - percentOneStep) * level_loader.needEarnMoney) / Mathf.Pow((interface_controller.startLife + 1.5f * interface_controller.earnLifeByBonus) / ((interface_controller.life) / difficultMultiplier), 0.5f);
        // Adding 0.5 before the int cast rounds to the nearest whole number for positive values:
        // 83.9 + 25 + 0.5 truncates to 109.
        money = (int)(needMoney + (percentOneStep * level_loader.needEarnMoney + 0.5f));

        //если перепрошли новый рекорд
        if (PrefManager.HasPref(PrefManager.LevelScore, PreLoadSceneController.idLevel))
        {
            // Beating the stored score pays a third and records the new score and lives. A replay
            // that does not beat it pays a fifth and changes no records. Integer division, so 109
            // becomes 36 or 21.
            if (scores > PrefManager.GetIntPref(PrefManager.LevelScore, PreLoadSceneController.idLevel))
            {
                money /= 3;
                PrefManager.SetPref(PrefManager.LevelScore, PreLoadSceneController.idLevel, scores);
                PrefManager.SetPref(PrefManager.StartLiveLevel, PreLoadSceneController.idLevel, interface_controller.startLife + interface_controller.earnLifeByBonus);
                PrefManager.SetPref(PrefManager.EndLiveLevel, PreLoadSceneController.idLevel, interface_controller.life);
            }else
            {
                money /= 5;
            }
        }
        else
        {
            // First win of this level: the unlock flag and the first score and lives are written,
            // and money is not divided.
            PrefManager.SetPref(PrefManager.UnlockLevel, PreLoadSceneController.idLevel);
            PrefManager.SetPref(PrefManager.LevelScore, PreLoadSceneController.idLevel, scores);
            PrefManager.SetPref(PrefManager.StartLiveLevel, PreLoadSceneController.idLevel, interface_controller.startLife + interface_controller.earnLifeByBonus);
            PrefManager.SetPref(PrefManager.EndLiveLevel, PreLoadSceneController.idLevel, interface_controller.life);
        }

        //если был просмотр рекламы
        if (UnityEngine.Advertisements.Advertisement.isInitialized)
        {
            // When ads are available the payout is divided by 1.3 with rounding, e.g. 109 → 84. A
            // finished ad later adds 30% of 84, rounded, which is 25.
            money = (int)(money * 100f / (100 + adBonusMoney) + 0.5f);
        }
        // This reduced money is both what AnimateMoney shows and what is credited here, so the ad
        // handler only adds its increase.
        PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + money);
        PrefManager.SetPref(PrefManager.LevelLifes, PreLoadSceneController.idLevel, interface_controller.life);
        PrefManager.SetPref(PrefManager.LevelDiff, PreLoadSceneController.idLevel, GameParametrs.DIFFICULT);

        // UnlockLevelUnreal is set by a DIFFICULT 0 win that ends with life equal to startLife
        // plus earnLifeByBonus, or, below, once all four medal flags exist for this level.
        if (interface_controller.startLife == interface_controller.life-interface_controller.earnLifeByBonus && GameParametrs.DIFFICULT == 0)
        {
            PrefManager.SetPref(PrefManager.UnlockLevelUnreal, PreLoadSceneController.idLevel, 1);
        }
        if (PrefManager.HasPref(PrefManager.IsBronzeLevel, PreLoadSceneController.idLevel)
            && PrefManager.HasPref(PrefManager.IsSilverLevel, PreLoadSceneController.idLevel)
            && PrefManager.HasPref(PrefManager.IsGoldLevel, PreLoadSceneController.idLevel)
            && PrefManager.HasPref(PrefManager.IsBrillLevel, PreLoadSceneController.idLevel))
        {
            PrefManager.SetPref(PrefManager.UnlockLevelUnreal, PreLoadSceneController.idLevel, 1);
        }


        //награда
        if (!PrefManager.HasPref(PrefManager.NumRewards) && PreLoadSceneController.idLevel == 6)//если первый раз открыли награды
        {
            PrefManager.SetPref(PrefManager.NumRewards, 0);//обновляем счетчик наград
            PrefManager.SetPref(PrefManager.TimeRewards, RewardIcoController.timeToOneReward);//время обновления наград
        }
        //Отзыв
        if (PreLoadSceneController.idLevel > 4 && !PrefManager.HasPref(PrefManager.IsShowRate))
        {
            PrefManager.SetPref(PrefManager.IsShowRate, 0);
        }
        //спецпредложение
        if (PreLoadSceneController.idLevel > 9 && !PrefManager.HasPref(PrefManager.SpecialOfferCount))
        {
            PrefManager.SetPref(PrefManager.SpecialOfferCount, 10);
            PrefManager.SetPref(PrefManager.SpecialOffer, 0);
        }
    }

    //анимация текста
    IEnumerator AnimateText(TextMeshProUGUI text, int score)
    {
        float currentValue = 0;
        // Adds score / timeToTextAnimation per second, so the count reaches score in about
        // timeToTextAnimation seconds. The clamp makes currentValue equal score exactly, which
        // ends the loop. A score of 0 exits at once and leaves the text unchanged.
        while (currentValue != score)
        {
            currentValue += Time.deltaTime / timeToTextAnimation * score;
            if (currentValue > score)
            {
                currentValue = score;
            }
            text.text = ((int)currentValue).ToString();
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }
    public void CallChooseMenu()
    {
        // isClickContinue keeps repeated taps from starting a second switch, and a tap counts only
        // while FadeController.isClose is true.
        if (!isClickContinue && FadeController.isClose)
        {
            camera_controller.SetTimeScale(1);
            StartCoroutine(SwitchScene());
            isClickContinue = true; 
        }
    }

    IEnumerator SwitchScene()
    {
        // Time scale was set to 1 just before, so this scaled wait lasts 0.1 s of real time.
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(fade.StartSwitch(SceneSwitcher.chooseSceneName));
    }

    public void ShowPromoForBonusMoney()
    {
        UnityEngine.Advertisements.ShowOptions opt = new UnityEngine.Advertisements.ShowOptions();
        opt.resultCallback = HandleShowResultForBonusMoney;

        UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", opt);
        // The button is hidden right after the request, whatever the result, and this class never
        // shows it again.
        adBonusGameObject.SetActive(false);
    }

    void HandleShowResultForBonusMoney(UnityEngine.Advertisements.ShowResult result)
    {
        // Only a finished ad pays; skipped or failed views leave the balance and the label as they
        // are.
        switch (result)
        {
            case UnityEngine.Advertisements.ShowResult.Finished:
                //прибавляем валюту
                int increase = (int)(money * (float)adBonusMoney / 100f + 0.5f);
                PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + increase);
                PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
                moneyText.text = (money + increase).ToString();
                PreLoadSceneController.isNeedShowPromo = false;
                break;
            case UnityEngine.Advertisements.ShowResult.Skipped:
                break;
            case UnityEngine.Advertisements.ShowResult.Failed:
                break;
        }
    }
}
