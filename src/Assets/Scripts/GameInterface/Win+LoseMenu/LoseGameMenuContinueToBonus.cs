/*
 * Decides whether the lose-menu offer to watch a rewarded ad for lives is usable, and applies the
 * reward. The button state is chosen each time the object is enabled, from the lives already
 * earned this way and whether the ad service is initialized. ShowPromoForLife plays the ad, and
 * HandleShowResultForLife grants lives and closes the lose menu only when the view finished.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class LoseGameMenuContinueToBonus : MonoBehaviour {
    
    public GameObject activeState;
    public GameObject disableState;
    public LoseGameMenu loseMenu;
    /// <summary>
    /// Lives granted per finished ad and also the cap for the offer: with no other change, one
    /// finished ad raises earnLifeByBonus from 0 to 5, so the next OnEnable shows the disabled
    /// state.
    /// </summary>
    private int lifeForPromo = 5;
    
    void OnEnable()
    {
        if(interface_controller.earnLifeByBonus >= lifeForPromo)
        {
            activeState.SetActive(false);
            disableState.SetActive(true);
        }
        else if (Advertisement.isInitialized)
        {
            activeState.SetActive(true);
            disableState.SetActive(false);
        }
        else
        {
            activeState.SetActive(false);
            disableState.SetActive(true);
        }
    }

    public void ShowPromoForLife()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResultForLife;

        Advertisement.Show("rewardedVideo", options);
    }

    void HandleShowResultForLife(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                interface_controller.life += lifeForPromo;
                interface_controller.setLife();
                interface_controller.earnLifeByBonus += lifeForPromo;
                // Reads the stored count of finished ads and writes it back increased by one.
                PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
                loseMenu.gameObject.SetActive(false);
                PreLoadSceneController.isNeedShowPromo = false;
                break;
            // Skipped and Failed results grant nothing and leave the lose menu open.
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }
}
