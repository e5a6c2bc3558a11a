/*
 * Shows progress toward the next time-based reward as a fill image. It opens the reward panel once
 * the stored TimeRewards total covers more whole reward periods than NumRewards records as
 * claimed. The icon hides itself if NumRewards was never saved. After the first frame, Update
 * rechecks the prefs only once every 61 frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardIcoController : MonoBehaviour
{
    public Image fillImage;
    public static float timeToOneReward = 2400f;
    public RewardPanelController rewardPanel;
    private int countToUpdate;
    private int countToUpdate0 = 60;
    // Start is called before the first frame update
    void Start()
    {
        if (!PrefManager.HasPref(PrefManager.NumRewards))
        {
            gameObject.SetActive(false);
            
        }
        else
        {
            countToUpdate = countToUpdate0;
            // Fill is the elapsed fraction of the current 2400-unit period, floored at 0.032; e.g.
            // TimeRewards 3000 gives 600 / 2400 = 0.25.
            fillImage.fillAmount = Mathf.Clamp(PrefManager.GetFloatPref(PrefManager.TimeRewards) % timeToOneReward / timeToOneReward, 0.032f, 2f);

            // Earned rewards are whole periods elapsed; e.g. 5000 gives 2, which opens the panel
            // while NumRewards is 0 or 1.
            if ((int)(PrefManager.GetFloatPref(PrefManager.TimeRewards) / timeToOneReward) > PrefManager.GetIntPref(PrefManager.NumRewards))
            {
                rewardPanel.Set();
            }
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        // Start sets the counter to 60, so the first Update checks at once; the counter then wraps
        // to 0 after 60, so later checks come 61 frames apart.
        if (countToUpdate > countToUpdate0)
        {
            countToUpdate = 0;
        }
        if (countToUpdate == countToUpdate0)
        {
            fillImage.fillAmount = Mathf.Clamp(PrefManager.GetFloatPref(PrefManager.TimeRewards) % timeToOneReward / timeToOneReward, 0.032f, 2f);
            // isActive stops Set from being called again while the panel is already showing.
            if (!rewardPanel.isActive && (int)(PrefManager.GetFloatPref(PrefManager.TimeRewards) / timeToOneReward) > PrefManager.GetIntPref(PrefManager.NumRewards))
            {
                rewardPanel.Set();
            }
        }
        countToUpdate++;
    }
}
