/*
 * Holds the match state (wave, money, life and spending totals) as static fields that other
 * scripts read and change. Static setters push values into TextMeshPro labels, finding each label
 * by scene path on first use. Start restores the spending counters from the autosave, resets the
 * menu flags and loads the bonus menu. Update opens the pause menu on Escape and shows the tower
 * hint once.
 */
using UnityEngine;
using TMPro;

public class interface_controller : MonoBehaviour
{
    public static int wave;
    /// <summary>
    /// Written through setMoney, which also keeps spendMoney in step.
    /// </summary>
    public static int money = 0;
    public static int life;
    public static int startLife;
    public static int earnLifeByBonus;
    public static int maxWave;
    /// <summary>
    /// Grows only when setMoney lowers money, so earnings never reduce it.
    /// </summary>
    public static int spendMoney;
    public static int totalMoney;
    public static TextMeshProUGUI moneyText;
    public static TextMeshProUGUI lifeText;
    public static TextMeshProUGUI waveText;
    public GameObject menu;
    public GameBonusMenuController bonusMenu;
    bool showLesson = false;
    public GameObject handAdviceSetupTower;
 
    void Start()
    {
        // With no saved level, both counters start at 0; otherwise they continue from the saved
        // values.
        if (!PrefManager.HasPref(PrefManager.AutoSaveIdLevel)) // если еще не сохранялась t.e (+= 0)
        {
            spendMoney = 0;
            earnLifeByBonus = 0;
        }
        else  // если сохранен уровень 
        {
            spendMoney = PrefManager.GetIntPref(PrefManager.AutoSaveSpendMoney);
            earnLifeByBonus = PrefManager.GetIntPref(PrefManager.AutoSaveEarnLifeByBonus);
        }
        WinGameMenu.IsShow = false;
        LoseGameMenu.IsShow = false;
        game_menu_interface.isShow = false;
        GameBonusMenuController.IsShow = false;
        bonusMenu.LoadParametrs();
        // If item 4 of the donate strings reads "ERROR", the item strings are fetched again
        // through the Purchaser coroutine.
        if (PrefManager.GetStringPref(PrefManager.stringItemDonate, 4) == "ERROR")
        {
            StartCoroutine(bonusMenu.GetComponent<Purchaser>().LoadStingItemsDonate());
        }
        showLesson = false;
    }

    public static void setMoney(int money)
    {
        // The label is looked up only once the full path exists; if it is missing, moneyText stays
        // null and only the static value changes.
        if (moneyText == null)
        {
            GameObject tmpPanel = GameObject.Find("Interface Camera");
            if (tmpPanel != null)
            {
                Transform tmpTr = tmpPanel.transform.Find("Canvas/Panel_up/Stats_bg/Money/Num");
                if (tmpTr != null)
                {
                    moneyText = GameObject.Find("Interface Camera").transform.Find("Canvas").Find("Panel_up").Find("Stats_bg").Find("Money").Find("Num").GetComponent<TextMeshProUGUI>();
                }
            }                      
        }
        // A drop from 300 to 250 adds 50 to spendMoney, while a rise from 250 to 300 leaves it
        // unchanged.
        if (money < interface_controller.money)
        {
            spendMoney += interface_controller.money - money;
        }
        interface_controller.money = money;
        if (moneyText != null)
        {
            moneyText.text = money.ToString();
        }

    }
    public static void setWave(int wave)
    {
        if (waveText == null)
        {
            waveText = GameObject.Find("Interface Camera").transform.Find("Canvas").Find("Panel_up").Find("Stats_bg").Find("Wave").Find("Num").GetComponent<TextMeshProUGUI>();
        }
        interface_controller.wave = wave;
        // Shows the wave against the total, e.g. "3/10" for wave 3 with maxWave 10.
        waveText.text = wave.ToString() + "/" + maxWave;
    }
    /// <summary>
    /// Shows the static life value, so callers set life before calling this.
    /// </summary>
    public static void setLife()
    {
        if (lifeText == null)
        {
            lifeText = GameObject.Find("Interface Camera").transform.Find("Canvas").Find("Panel_up").Find("Stats_bg").Find("Life").Find("Num").GetComponent<TextMeshProUGUI>();
        }
        if (lifeText != null)
        {
            lifeText.text = life.ToString();
        }
    }

    void Update()
    {
        // Escape opens the menu only while no win, lose or bonus menu is showing and after the
        // AdviceGameStartGame pref exists.
        if (Input.GetKeyDown(KeyCode.Escape) && !WinGameMenu.IsShow && !LoseGameMenu.IsShow && !GameBonusMenuController.IsShow)
        {
            if (PrefManager.HasPref(PrefManager.AdviceGameStartGame))
            {
                menu.SetActive(true);
            }
        }
        // The hint hand is turned on in the first Update only; after that, showLesson stops this
        // branch, and GunIcoController2_0 hides and reshows the hand in lesson mode.
        if (!showLesson && handAdviceSetupTower != null)
        {
            handAdviceSetupTower.SetActive(true);
            showLesson = true;
        }
    }
}
