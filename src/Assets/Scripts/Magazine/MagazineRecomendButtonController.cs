/*
 * Pops up a recommendation to buy a currency pack sized to a given price. Call picks the first
 * pack, in index order, whose value is at least the price, fills the price and value texts from
 * MagazineDonateController and plays the show animation. Buy closes the popup and asks Purchaser
 * for that pack, while Close and the Escape key only hide it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MagazineRecomendButtonController : MonoBehaviour {

    public MagazineDonateController magazineDonate;
    public TextMeshProUGUI priceText;
    public TextMeshProUGUI valueText;
    private int idConsumable;
    public Purchaser purchaser;
    public GameObject raycastBlocker;

    public void Call(int price)
    {
        fps_Controller.Activate(1);
        // -1 means no pack covers the price, and then Call shows nothing and Buy buys nothing.
        // With values 100, 500, 1200, 3000, 8000, a price of 300 gives index 1, and a price above
        // 8000 leaves -1.
        idConsumable = -1;
        if (price <= magazineDonate.valuesDonate[0])
        {
            idConsumable = 0;
        }
        else if (price <= magazineDonate.valuesDonate[1])
        {
            idConsumable = 1;
        }
        else if (price <= magazineDonate.valuesDonate[2])
        {
            idConsumable = 2;
        }
        else if (price <= magazineDonate.valuesDonate[3])
        {
            idConsumable = 3;
        }
        else if (price <= magazineDonate.valuesDonate[4])
        {
            idConsumable = 4;
        }
        
        if(idConsumable != -1)
        {
            raycastBlocker.SetActive(true);
            // When the preference read with stringItemDonate and 4 equals "ERROR", the fixed price
            // from pricesDonate with a dollar sign is shown instead of the store item's text.
            if (PrefManager.GetStringPref(PrefManager.stringItemDonate, 4) == "ERROR")
            {
                priceText.text = magazineDonate.pricesDonate[idConsumable].ToString() + "$";
            }
            else
            {
                priceText.text = magazineDonate.itemDonate[idConsumable].moneyText.text;
            }
            valueText.text = "+" + magazineDonate.valuesDonate[idConsumable].ToString();
            GetComponent<Animator>().SetBool("show", true);
        }
    }

    public void Buy()
    {
        // Close runs first, so the popup hides even when no pack is bought; idConsumable keeps the
        // value from the last Call.
        Close();
        if (idConsumable != -1)
        {
            purchaser.BuyConsumable(idConsumable);
        }
    }


    public void Close()
    {
        fps_Controller.Activate(1);
        GetComponent<Animator>().SetBool("show", false);
        raycastBlocker.SetActive(false);
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }
}
