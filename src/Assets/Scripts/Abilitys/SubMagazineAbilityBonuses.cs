/*
 * Drives a shop page for ability bonuses. On enable it initialises the localized title and copies
 * its text and font to the shop header. SetParametrs forwards a price list to the page's buttons,
 * and the static SaveChanges writes a bonus count to the pref that matches the bonus.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SubMagazineAbilityBonuses : MonoBehaviour
{
    public List<SubMagazineBonusButton> bonusButton;

    public TextMeshProUGUI magazineName, myName;

    void OnEnable()
    {
        myName.GetComponent<Localization>().Init();
        
        magazineName.text = myName.text;
        magazineName.font = myName.font;
    }

    /// <summary>
    /// Only Damage and Speed have prefs; any other value writes nothing.
    /// </summary>
    public static void SaveChanges(tower_controller.Bonuses bonus, int num)
    {
        switch (bonus)
        {
            case tower_controller.Bonuses.Damage:
                PrefManager.SetPref(PrefManager.BonusDamage, num);
                break;
            
            case tower_controller.Bonuses.Speed:
                PrefManager.SetPref(PrefManager.BonusAS, num);
                break;
        }
    }

    /// <summary>
    /// Entry parametrs[i] goes to bonusButton[i], so the list needs at least as many entries as
    /// there are buttons.
    /// </summary>
    public void SetParametrs(List<int> parametrs)
    {
        for(int i = 0; i < bonusButton.Count; ++i)
        {
            bonusButton[i].SetParametrs(parametrs[i]);
        }
    }
}
