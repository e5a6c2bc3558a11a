/*
 * Shows a tower's star rank and experience bar. Call SetMaxParametrs first, because
 * SetCurrentParametrs divides experience by maxExpirience. The star images change only when the
 * star count differs from the last call, and a level-up badge is shown then unless isFirst is set.
 * Open and Close drive the panel's animator through bool flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerInterfaceController : MonoBehaviour
{
    public Image expirienceImage;
    public Image starsBronzeImage;
    public Image starsSilverImage;
    public Image starsGoldImage;
    public Image starsBrillImage;

    private int stars;
    private int maxStars;
    private float expirience;
    private float maxExpirience;
    
    public void SetMaxParametrs(int maxStars, float maxExpirience)
    {
        this.maxStars = maxStars;
        this.maxExpirience = maxExpirience;
    }

    public void SetCurrentParametrs(int stars, float expirience, bool isFirst)
    {
        // stars starts at 0, so the first call with one or more stars always enters here.
        if (this.stars != stars) { //это значит что lvl up
            this.stars = stars;
            Image currentStars = null;

            starsBronzeImage.gameObject.SetActive(false);
            starsSilverImage.gameObject.SetActive(false);
            starsGoldImage.gameObject.SetActive(false);
            starsBrillImage.gameObject.SetActive(false);

            // Four stars per tier: 1–4 bronze, 5–8 silver, 9–12 gold, 13–16 brill. Stars 0 gives
            // (0 - 1) / 4, which truncates to 0, so bronze shows with fill 0. Above 16, no case
            // matches and all four images stay hidden.
            switch ((stars - 1) / 4) { // 4 - stars in phase
                case 0: {
                    currentStars = starsBronzeImage;
                    starsBronzeImage.gameObject.SetActive(true);
                    currentStars.fillAmount = (float)stars/4.0f;
                    if (!isFirst) {
                        transform.parent.GetComponent<tower_controller>().towerInterfaceLevelUpSign.Activate(0);
                    }
                    break;
                }
                case 1: {
                    currentStars = starsSilverImage;
                    starsSilverImage.gameObject.SetActive(true);
                    // The fill is the position within the tier; e.g. 6 stars gives (6 - 4) / 4 =
                    // 0.5 of the silver image.
                    currentStars.fillAmount = (float)(stars - 4) / 4.0f;
                    if (!isFirst) {
                        transform.parent.GetComponent<tower_controller>().towerInterfaceLevelUpSign.Activate(1);
                    }
                    break;
                }
                case 2: {
                    currentStars = starsGoldImage;
                    starsGoldImage.gameObject.SetActive(true);
                    currentStars.fillAmount = (float)(stars - 8) / 4.0f;
                    if (!isFirst) {
                        transform.parent.GetComponent<tower_controller>().towerInterfaceLevelUpSign.Activate(2);
                    }
                    break;
                }
                case 3: {
                    currentStars = starsBrillImage;
                    starsBrillImage.gameObject.SetActive(true);
                    currentStars.fillAmount = (float)(stars - 12) / 4.0f;
                    if (!isFirst) {
                        transform.parent.GetComponent<tower_controller>().towerInterfaceLevelUpSign.Activate(3);
                    }
                    break;
                }
            }
        }

        this.expirience = expirience;
        // Experience updates on every call, whether or not the star count changed.
        expirienceImage.fillAmount = expirience / maxExpirience;
    }

    public void Close()
    {
        transform.GetChild(0).GetComponent<Animator>().SetBool("close", true);
    }

    public void Open()
    {
        // Turning the object off and on again runs its disable and enable handlers before the open
        // flag is set.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        transform.GetChild(0).GetComponent<Animator>().SetBool("open", true);
        PrefManager.SetPref(PrefManager.AdviceGamePushTowerToUpdate, 1);
    }

    public void OpenNoAnimation()
    {
        gameObject.SetActive(true);
    }
}
