/*
 * Hides the promo group and shows the other group when Switch is called.
 */
using UnityEngine;

public class SwitchGroupAfterPromo : MonoBehaviour {

    public GameObject promoGroup;
    public GameObject noPromoGroup;

    public void Switch() {
        promoGroup.SetActive(false);
        noPromoGroup.SetActive(true);
    }
}
