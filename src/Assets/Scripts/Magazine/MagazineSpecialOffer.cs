/*
 * Opens a special-offer panel for one of three offer types, activating that type's object and
 * writing fixed amounts. Types other than 0, 1 and 2 open the panel with no offer object and
 * unchanged texts. Close only clears the animator's show flag and refreshes the frame-rate
 * control.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MagazineSpecialOffer : MonoBehaviour {

    public List<GameObject> typeOffer;
    public TextMeshProUGUI newPriceText;
    public TextMeshProUGUI oldPriceText;

    public void Call(int type)
    {
        fps_Controller.Activate(1);
        gameObject.SetActive(true);
        switch (type)
        {
            case 0:
                typeOffer[0].SetActive(true);
                // The new amount is always twice the old one, e.g. +4000 against +2000.
                newPriceText.text = "+4000";
                oldPriceText.text = "+2000";
                break;
            case 1:
                typeOffer[1].SetActive(true);
                newPriceText.text = "+12000";
                oldPriceText.text = "+6000";
                break;
            case 2:
                typeOffer[2].SetActive(true);
                newPriceText.text = "+28000";
                oldPriceText.text = "+14000";
                break;
        }
        
    }

    public void Close()
    {
        GetComponent<Animator>().SetBool("show", false);
        fps_Controller.Activate(1);
    }

}
