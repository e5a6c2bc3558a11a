/*
 * Represents one bonus in the shop. It shows the player's stored count and a price set through
 * SetParametrs, and the count can grow by paying in-game money or by watching a rewarded ad.
 * Counts are kept in the BonusDamage or BonusAS prefs, which SpecialBonusButton also reads, and
 * SetNumText seeds the pref with startNumBonus when it is missing. Call puts the price on the buy
 * button's text and passes this button to BuyButtonController.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class SubMagazineBonusButton : MonoBehaviour
{
    public tower_controller.Bonuses bonus;

    public int startNumBonus;

    public Text numText;

    public Text priceText;

    public int idAbility;

    /// <summary>
    /// Stays 0 until SetParametrs runs, so enabling the button before then shows a price of 0.
    /// </summary>
    int price;

    public MagazineController magazine;

    public BuyButtonController buyButton;

    public Text priceBuyButtonText;

    /// <summary>
    /// Re-reads the prefs and the price each time the app regains focus.
    /// </summary>
    void OnApplicationFocus( bool focusStatus ) {
        if(focusStatus)
        {
            SetNumText();
            SetPriceText();
        }
    }

    void OnEnable()
    {
        SetNumText();
        SetPriceText();
    }

    public void Call()
    {
        priceBuyButtonText.text = price.ToString();
        buyButton.Call(this);
    }

    public void BuyAbilityBonus()
    {
        // The count rises only when MagazineController.SetMoneyText(price) returns true.
        if(MagazineController.SetMoneyText(price))
        {
            switch (bonus)
            {
                case tower_controller.Bonuses.Damage:
                    // No pref is seeded here, so the increment starts from whatever GetIntPref
                    // returns.
                    PrefManager.SetPref(PrefManager.BonusDamage, PrefManager.GetIntPref(PrefManager.BonusDamage) + 1);
                    break;

                case tower_controller.Bonuses.Speed:
                    PrefManager.SetPref(PrefManager.BonusAS, PrefManager.GetIntPref(PrefManager.BonusAS) + 1);
                    break;
            }
            SetNumText();
        }
    }

    public void PromoForAbilityBonus()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show ("rewardedVideo", options);
    }

    void HandleShowResult (ShowResult result) {
        switch (result)
        {
            case ShowResult.Finished:
                // The reward is chosen by idAbility, not by bonus: 0 adds to BonusDamage, 1 adds
                // to BonusAS, and any other value grants nothing. NumWatchAD only counts granted
                // rewards.
                switch (idAbility)
                {
                    case 0:
                        PrefManager.SetPref(PrefManager.BonusDamage, PrefManager.GetIntPref(PrefManager.BonusDamage) + 1);
                        PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
                        break;
                    case 1:
                        PrefManager.SetPref(PrefManager.BonusAS, PrefManager.GetIntPref(PrefManager.BonusAS) + 1);
                        PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
                        break;
                }
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
        // The texts refresh for every result, including skipped and failed ads.
        SetNumText();
        SetPriceText();
    }

    void SetPriceText()
    {
        priceText.text = price.ToString();
    }

    void SetNumText()
    {
        switch (bonus)
        {
            case tower_controller.Bonuses.Damage:
                if(PrefManager.HasPref(PrefManager.BonusDamage))
                    numText.text = "X" + PrefManager.GetIntPref(PrefManager.BonusDamage).ToString();
                else
                {
                    // On the first view, the pref is seeded with startNumBonus, so later reads and
                    // increments start from that value.
                    numText.text = "X" + startNumBonus.ToString();
                    PrefManager.SetPref(PrefManager.BonusDamage, startNumBonus);
                }
                
                break;

            case tower_controller.Bonuses.Speed:
                if(PrefManager.HasPref(PrefManager.BonusAS))
                    numText.text = "X" + PrefManager.GetIntPref(PrefManager.BonusAS).ToString();
                else
                {
                    numText.text = "X" + startNumBonus.ToString();
                    PrefManager.SetPref(PrefManager.BonusAS, startNumBonus);
                }
                
                break;
        }
    }

    public void SetParametrs(int price)
    {
        this.price = price;
        SetPriceText();
    }

    public int GetPrice()
    {
        return price;
    }
}
