/*
 * Shows one reward from an inspector-set list of amounts and pays it out. Set picks the entry
 * indexed by the number of rewards already claimed, clamped to the last entry, and raises the
 * panel. GetReward adds that amount to MagazineMoney and TotalMoney, increments NumRewards and
 * hides the panel. GetReward does nothing until Set has run, because idReward stays -1 before then
 * and is reset after each payout.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class RewardPanelController : MonoBehaviour
{
    public List<int> rewards;
    public TextMeshProUGUI rewardText;
    public bool isActive;
    private int idReward = -1;
    public void Set()
    {
        idReward = PrefManager.GetIntPref(PrefManager.NumRewards);
        // Once the list runs out, every further reward repeats the last amount; e.g. with 3
        // entries the fifth reward uses rewards[2].
        if (idReward > rewards.Count - 1)
        {
            idReward = rewards.Count - 1;
        }
        rewardText.text = "+" + rewards[idReward].ToString();
        fps_Controller.Activate(1f);
        GetComponent<Animator>().SetBool("show", true);
        isActive = true;
    }

    public void GetReward()
    {
        if (idReward > -1)
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + rewards[idReward]);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + rewards[idReward]);
            fps_Controller.Activate(1f);
            GetComponent<Animator>().SetBool("show", false);
            PrefManager.SetPref(PrefManager.NumRewards, PrefManager.GetIntPref(PrefManager.NumRewards) + 1);
            PrefManager.SetPref(PrefManager.AdviceChooseReward, 1);
            idReward = -1;
            isActive = false;
        }
    }
}
