/*
 * Shows the level-up badge for one star tier: type 0 to 3 selects bronze, silver, gold or brill,
 * and any other value shows none of them but still activates the sign. Disable hides all four and
 * the sign itself.
 */
using UnityEngine;

public class TowerInterfaceLevelUpSign : MonoBehaviour
{
    public GameObject starsBronzeGameObject;
    public GameObject starsSilverGameObject;
    public GameObject starsGoldGameObject;
    public GameObject starsBrillGameObject;

    public void Activate(int type)
    {
        // Hides all four first, so at most one badge stays shown.
        starsBronzeGameObject.SetActive(false);
        starsSilverGameObject.SetActive(false);
        starsGoldGameObject.SetActive(false);
        starsBrillGameObject.SetActive(false);

        switch (type) {
            case 0: {
                starsBronzeGameObject.SetActive(true);
                break;
            }
            case 1: {
                starsSilverGameObject.SetActive(true);
                break;
            }
            case 2: {
                starsGoldGameObject.SetActive(true);
                break;
            }
            case 3: {
                starsBrillGameObject.SetActive(true);
                break;
            }
        }
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        starsBronzeGameObject.SetActive(false);
        starsSilverGameObject.SetActive(false);
        starsGoldGameObject.SetActive(false);
        starsBrillGameObject.SetActive(false);
        gameObject.SetActive(false);
    }
}
