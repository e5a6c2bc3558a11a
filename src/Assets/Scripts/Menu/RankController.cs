/*
 * Shows the rank badge matching the player's experience and stores the rank index as both the
 * plane and the rocket bonus. After the end of the first frame it hides all badges, then tests
 * thresholds from maxLevel[5] down to maxLevel[0] and activates the first one that experience
 * reaches. Both lists need at least six entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RankController : MonoBehaviour {

    public List<GameObject> rankGameObject;
    public List<int> maxLevel;

    // Use this for initialization
    IEnumerator Start () {
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < rankGameObject.Count; i++)
        {
            rankGameObject[i].SetActive(false);
        }
        // With thresholds 0, 100, 300, 600, 1000, 2000 and experience 150, the result is 1. It
        // stays -1 below maxLevel[0], and then no badge shows and -1 is saved for both bonuses.
        int idHelpGun = -1;
        if (MagazineController.expirience >= maxLevel[5])
        {
            rankGameObject[5].SetActive(true);
            idHelpGun = 5;
        }
        else if (MagazineController.expirience >= maxLevel[4])
        {
            rankGameObject[4].SetActive(true);
            idHelpGun = 4;
        }
        else if (MagazineController.expirience >= maxLevel[3])
        {
            rankGameObject[3].SetActive(true);
            idHelpGun = 3;
        }
        else if (MagazineController.expirience >= maxLevel[2])
        {
            rankGameObject[2].SetActive(true);
            idHelpGun = 2;
        }
        else if (MagazineController.expirience >= maxLevel[1])
        {
            rankGameObject[1].SetActive(true);
            idHelpGun = 1;
        }
        else if (MagazineController.expirience >= maxLevel[0])
        {
            rankGameObject[0].SetActive(true);
            idHelpGun = 0;
        }
        PrefManager.SetPref(PrefManager.PlaneBonus, idHelpGun);
        PrefManager.SetPref(PrefManager.RocketBonus, idHelpGun);
    }
}
