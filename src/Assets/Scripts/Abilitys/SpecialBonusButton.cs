/*
 * Lets the player spend a stored count of a damage or speed bonus during play. A permitted click
 * lowers the count, saves it through SubMagazineAbilityBonuses.SaveChanges and starts a coroutine.
 * That coroutine applies the bonus to the active towers, removes it once timeActive has passed and
 * refills the reload image until timeReloading has passed. Start reads the count from PrefManager
 * and seeds it with 3 when no pref exists, and Add raises it. The static isSomeBonusActive flag is
 * shared by all instances: a click raises it and the coroutine drops it on its first playing
 * frame.
 */
using System.Collections;
using cakeslice;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SpecialBonusButton : MonoBehaviour
{
    public Image reloadImage;

    public float timeReloading;

    public float timeActive;

    public tower_controller.Bonuses bonus;

    public TextMeshProUGUI numBonusText;

    public static bool isSomeBonusActive = false;

    private int numBonus;

    /// <summary>
    /// True while no reload coroutine is running; OnMouseDown checks it, so one button cannot start
    /// a second activation before the first reload ends.
    /// </summary>
    private bool isReload = true;

    public GameObject textBonusObject;

    private void Start()
    {
        numBonus = 0;
        // Only Damage and Speed are handled; any other bonus value leaves the count at 0, so
        // clicks on that button never pass the check in OnMouseDown.
        switch (bonus)
        {
            case tower_controller.Bonuses.Damage:
                if(PrefManager.HasPref(PrefManager.BonusDamage))
                    numBonus = PrefManager.GetIntPref(PrefManager.BonusDamage);
                else
                {
                    // When no pref exists yet, three uses are granted and written back, so the
                    // pref exists on the next read.
                    numBonus = 3;
                    SubMagazineAbilityBonuses.SaveChanges(bonus, numBonus);
                }
                break;
            
            case tower_controller.Bonuses.Speed:
                if(PrefManager.HasPref(PrefManager.BonusAS))
                    numBonus = PrefManager.GetIntPref(PrefManager.BonusAS);
                else
                {
                    numBonus = 3;
                    SubMagazineAbilityBonuses.SaveChanges(bonus, numBonus);
                }
                break;
        }
        
        SetTextNumBonus();
    }

    void OnMouseDown()
    {


        // A use needs a finished reload, an unpaused game, a count above zero, no win, lose, game
        // or bonus menu showing, and the start-of-game advice pref to exist.
        if (isReload && Time.timeScale != 0 && numBonus > 0 
            && !WinGameMenu.IsShow && !game_menu_interface.isShow && !LoseGameMenu.IsShow && !GameBonusMenuController.IsShow && PrefManager.HasPref(PrefManager.AdviceGameStartGame))
        {
            isSomeBonusActive = true;
            numBonus--;
            SetTextNumBonus();
            SubMagazineAbilityBonuses.SaveChanges(bonus, numBonus);
            StartCoroutine(WaitReloading());
        }

    }

    void SetTextNumBonus()
    {
        numBonusText.text = "X" + numBonus.ToString();
    }

    public void Add()
    {
        numBonus++;
        SubMagazineAbilityBonuses.SaveChanges(bonus, numBonus);
        SetTextNumBonus();
    }

    /// <summary>
    /// Elapsed time only grows on frames where GameParametrs.ISPLAY is true, so pausing freezes
    /// both the active window and the reload fill. Example: timeActive 5 and timeReloading 20 keep
    /// the bonus for just over 5 playing seconds and block the button for 20.
    /// </summary>
    IEnumerator WaitReloading()
    {
        isReload = false;
        reloadImage.fillAmount = 0f;
        float time = 0;
        ActivateBonus();
        bool firstFrame = true;
        bool isDeactivate = false;
        while (time < timeReloading)
        {
            yield return new WaitForEndOfFrame();
            if (GameParametrs.ISPLAY)
            {
                if(firstFrame)
                {
                    isSomeBonusActive = false;
                    firstFrame = false;
                }
                // The comparison is strict, so deactivation happens on the first playing frame
                // after time has passed timeActive.
                if (time > timeActive && !isDeactivate)
                {

                    DeActivateBonus();
                    isDeactivate = true;
                }
                time += Time.deltaTime;
                reloadImage.fillAmount = time / timeReloading;
            }
        }
        // Covers timeActive at or above timeReloading, where the loop ends before the in-loop
        // deactivation can run.
        if (!isDeactivate)
        {
            DeActivateBonus();
        }

        isReload = true;
    }

    /// <summary>
    /// Hides every child of textBonusObject's parent, then shows only this bonus's text and the
    /// parent again.
    /// </summary>
    void ActivateBonus()
    {
        textBonusObject.transform.parent.gameObject.SetActive(false);
        for (int i = 0; i < textBonusObject.transform.parent.childCount; ++i)
        {
            textBonusObject.transform.parent.GetChild(i).gameObject.SetActive(false);
        }

        textBonusObject.SetActive(true);
            textBonusObject.transform.parent.gameObject.SetActive(true);
            // Walks three levels below level_factory.towers and calls ActivateBonus on the
            // tower_controller of each active third-level object; objects added after this call
            // are not visited.
            for (int i = 0; i < level_factory.towers.childCount; ++i)
                for (int j = 0; j < level_factory.towers.GetChild(i).childCount; ++j)
                    for (int z = 0; z < level_factory.towers.GetChild(i).GetChild(j).childCount; ++z)
                        if (level_factory.towers.GetChild(i).GetChild(j).GetChild(z).gameObject.activeSelf)
                            level_factory.towers.GetChild(i).GetChild(j).GetChild(z).GetComponent<tower_controller>().ActivateBonus(bonus);

    }

    /// <summary>
    /// Uses the same traversal as ActivateBonus; objects that are inactive at this moment are
    /// skipped.
    /// </summary>
    void DeActivateBonus()
    {
        for (int i = 0; i < level_factory.towers.childCount; ++i)
            for (int j = 0; j < level_factory.towers.GetChild(i).childCount; ++j)
                for (int z = 0; z < level_factory.towers.GetChild(i).GetChild(j).childCount; ++z)
                    if (level_factory.towers.GetChild(i).GetChild(j).GetChild(z).gameObject.activeSelf)
                        level_factory.towers.GetChild(i).GetChild(j).GetChild(z).GetComponent<tower_controller>().DeActivateBonus(bonus);
    }
}
