/*
 * Keeps the player's shop money and experience in static fields that every caller shares, and
 * mirrors them to saved prefs and two text labels. LoadParametrs must run first: it binds the
 * static labels from the inspector fields, loads or seeds both values, starts purchasing and
 * advances the special-offer counter. After that, the static methods update money and experience
 * from anywhere, and LoadGame leaves the shop through the fade controller.
 */
using UnityEngine;
using TMPro;
using System;

public class MagazineController : MonoBehaviour
{
	public static int money = 0;
	public static int expirience = 0;

	public int startMoney;
	public int startXP;

	public static TextMeshProUGUI moneyText;
    public static TextMeshProUGUI expirienceText;

    public TextMeshProUGUI moneyTextUnStatic;
    public TextMeshProUGUI expirienceTexUnStatic;

    public FadeController fade;

    public Purchaser purchaser;

    public MagazineInfoPanelController_2 panelInfo;

    public MagazineSpecialOffer specialOffer;

    public void LoadParametrs()
	{
		moneyText = moneyTextUnStatic;
		expirienceText = expirienceTexUnStatic;
		// On the first run the inspector start values are saved, so later reads find a stored
		// value.
		if (PrefManager.HasPref(PrefManager.MagazineMoney))
		{
			money = PrefManager.GetIntPref(PrefManager.MagazineMoney);
		}
		else
		{
			money = startMoney;
			PrefManager.SetPref(PrefManager.MagazineMoney, money);
		}
		if (PrefManager.HasPref(PrefManager.ExpirienceLevel))
		{
			expirience = PrefManager.GetIntPref(PrefManager.ExpirienceLevel);
		}
		else
		{
			expirience = startXP;
			PrefManager.SetPref(PrefManager.ExpirienceLevel, expirience);
		}
		// Spending zero cannot fail, so this call only refreshes the money label and saves the
		// balance.
		SetMoneyText(0);
		SetExpirienceText();
        purchaser.InitializePurchasing();
        // If the purchase advice flag is missing, the update-advice key is cleared as well.
        if (!PrefManager.HasPref(PrefManager.AdviceMagazineBuy))
        {
            PlayerPrefs.DeleteKey(PrefManager.AdviceMagazineCallUpdate);
        }
        CountSpecialOffer();
    }

    private void CountSpecialOffer()
    {
        // The counter only advances once its key exists. On the step from 9 to 10 (above 9), the
        // offer stored under SpecialOffer is shown and the count restarts at 0.
        if (PrefManager.HasPref(PrefManager.SpecialOfferCount))
        {
            PrefManager.SetPref(PrefManager.SpecialOfferCount, PrefManager.GetIntPref(PrefManager.SpecialOfferCount) + 1);
            if (PrefManager.GetIntPref(PrefManager.SpecialOfferCount) > 9)
            {
                specialOffer.Call(PrefManager.GetIntPref(PrefManager.SpecialOffer));
                PrefManager.SetPref(PrefManager.SpecialOfferCount, 0);
            }
        }
    }


    /// <summary>
    /// Reads a value that was written to prefs elsewhere; LoadParametrs must already have bound the
    /// label.
    /// </summary>
    public static void RefrashMoneyAfterAD()
    {
        money = PrefManager.GetIntPref(PrefManager.MagazineMoney);
        moneyText.text = money.ToString();
    }

    public static void RefrashXpAfterAD()
    {
        expirience = PrefManager.GetIntPref(PrefManager.ExpirienceLevel);
        expirienceText.text = expirience.ToString();
    }

	/// <summary>
	/// A cost above the balance is refused with no change. For example, with a balance of 100, a
	/// cost of 30 leaves 70, which is shown and saved, while a cost of 120 returns false.
	/// </summary>
	public static bool SetMoneyText(int moneyBuy)
	{
		if (moneyBuy > money)
		{
			return false;
		}
		money -= moneyBuy;
        moneyText.text = money.ToString();
		PrefManager.SetPref(PrefManager.MagazineMoney, money);
		return true;
	}

	public static void SetExpirienceText()
	{
        expirienceText.text = expirience.ToString();
		PrefManager.SetPref(PrefManager.ExpirienceLevel, expirience);
	}

    public void Play()
    {
        // Play only works once the purchase advice flag exists. It sets the play advice flag that
        // MagazineInterfaceController.Back checks.
        if (PrefManager.HasPref(PrefManager.AdviceMagazineBuy))
        {
            PrefManager.SetPref(PrefManager.AdviceMagazinePlay, 1);
            LoadGame();
        }
    }
    public void LoadGame()
    {
        // Runs only while the fade reports closed, so repeated calls during a transition don't
        // start a second switch.
        if (FadeController.isClose)
        {
            fps_Controller.Activate(0.5f);
            // The visit date is saved in the current culture's format.
            if (PreLoadSceneController.idLevel == -1)
            {
                DateTime now = DateTime.Now;
                PrefManager.SetPref(PrefManager.LastDateVisit, now.ToString());
            }
            StartCoroutine(fade.StartSwitch(SceneSwitcher.preloadSceneName));
        }
    }

    private void Update()
    {
        // With zero experience the shop tries to leave. The attempt repeats every frame and is
        // gated by the fade state.
        if (expirience == 0)
        {
            LoadGame();
        }
        if (Input.GetMouseButtonDown(0))
        {
            fps_Controller.Activate(0.1f);
        }
    }
}
