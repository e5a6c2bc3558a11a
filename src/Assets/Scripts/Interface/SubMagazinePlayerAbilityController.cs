/*
 * Runs a shop panel where each player bonus is raised step by step for money. SetParametrs takes
 * the per-bonus settings, loads the saved step counts, derives the current bonus and next price
 * from them, and fills the text lists. IncreaseBonus then charges, advances one step and saves
 * both step and bonus to prefs. Prices double per step up to step 4 and then grow by 1.2 per step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SubMagazinePlayerAbilityController : MonoBehaviour {

    private List<MagazineBonusParametrs> parametrs;

    public List<Text> bonusText;
    public List<Text> pricesText;

    public TextMeshProUGUI magazineName;
    public TextMeshProUGUI thisMagazineName;

    private List<int> bonuses;
    private List<int> bonusePrices;
    private List<int> steps;

    public MagazineController magazine;

    /// <summary>
    /// Price factor per step once idStepsWithCoef steps are reached; below that each step doubles
    /// the price.
    /// </summary>
    private float coefAfterSteps = 1.2f; 
    private int idStepsWithCoef = 4;

    void OnEnable() {
        thisMagazineName.GetComponent<Localization>().Init();
        magazineName.text = thisMagazineName.text;
        magazineName.font = thisMagazineName.font;
    }

    private void LoadSteps() {
        steps = new List<int>();
        // A missing step pref is created as 0 so later reads find it; one entry is kept per price
        // text.
        for (int i = 0; i < pricesText.Count; i++) {
            if(PrefManager.HasPref(PrefManager.PlayerSteps, i))
                steps.Add(PrefManager.GetIntPref(PrefManager.PlayerSteps, i));
            else {
                steps.Add(0);
                PrefManager.SetPref(PrefManager.PlayerSteps, i, 0);
            }
        }
    }

    private void LoadBonuses() {
        bonuses = new List<int>();
        bonusePrices = new List<int>();
        for(int i = 0; i < parametrs.Count; i++) {
            bonuses.Add(parametrs[i].increase * steps[i]);
            // Example: base price 100 at step 3 gives 100*2^3 = 800; at step 6 it gives
            // 100*2^4*1.2^2 = 2304, truncated by the int cast.
            if(steps[i] <= idStepsWithCoef)
                bonusePrices.Add((int)(parametrs[i].price * Mathf.Pow(2f, steps[i])));
            else
                bonusePrices.Add((int)(parametrs[i].price * Mathf.Pow(2f, idStepsWithCoef) * Mathf.Pow(coefAfterSteps, (steps[i] - idStepsWithCoef))));
        }
    }

    public void IncreaseBonus(int id) {
        if(steps[id] < parametrs[id].steps) {
            // Nothing changes unless SetMoneyText returns true.
            if(MagazineController.SetMoneyText(bonusePrices[id])) {
                bonuses[id] += parametrs[id].increase;
                // The check runs before the increment, so the move from step 4 to 5 uses the 1.2
                // factor, matching what LoadBonuses computes for step 5.
                if(steps[id] < idStepsWithCoef)
                    bonusePrices[id] *= 2;
                else
                    bonusePrices[id] = (int)(bonusePrices[id] * coefAfterSteps);
                steps[id]++;
                PrefManager.SetPref(PrefManager.PlayerSteps, id, steps[id]);
                PrefManager.SetPref(PrefManager.PlayerBonus, id, bonuses[id]);
                SetBonusText();
                SetPricesText();
            }
        }
    }

    private void SetBonusText() {
        for(int i = 0; i < bonusText.Count; i++) {
            if(steps[i] < parametrs[i].steps)
                bonusText[i].text = "+ " + (bonuses[i] + parametrs[i].increase).ToString() + "%";
            else
                bonusText[i].text = "- MAX";
        }
    }

    private void SetPricesText() {
        for (int i = 0; i < pricesText.Count; i++) {
            if(steps[i] < parametrs[i].steps)
                pricesText[i].text = bonusePrices[i].ToString();
            else
                pricesText[i].text = "-";
        }
    }

    private void SaveBaseText() {
        for(int i = 0; i < bonusText.Count; i++) {
        }
    }

    public void SetParametrs(List<MagazineBonusParametrs> parametrs) {
        this.parametrs = parametrs;
        LoadSteps();
        LoadBonuses();
        SaveBaseText();
        SetBonusText();
        SetPricesText();
    }
}
