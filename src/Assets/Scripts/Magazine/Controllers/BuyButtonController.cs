/*
 * Drives the shop's single buy button for whichever item was selected last. Call picks the
 * button's active or inactive look, Update slides it in or out through the animator, and Buy
 * passes the purchase on. currentObject and currentAbilityBonus hold the selection; choosing a
 * bonus sets currentObject to null, so Buy falls through to the bonus branch. The "-" price text
 * set by ResetState is the marker NotEnoughtMoney checks before offering to buy the missing money.
 */
using UnityEngine;
using TMPro;

public class BuyButtonController : MonoBehaviour {


    public TreeElement currentObject;
    public SubMagazineBonusButton currentAbilityBonus;
    public GameObject activeState;
    public GameObject deActiveState;

    public TextMeshProUGUI priceText;
    public Animator animatorBuyButton;

    public MagazineRecomendButtonController buyEnoughMoney;

    //Нажатие на кнопку
    public void Call(TreeElement element)
    {
        currentObject = element;
        //проверка на денежку и активировать
        if (currentObject.activeState.activeSelf && MagazineController.money >= currentObject.GetPrice() && MagazineController.expirience >= currentObject.GetExpirience())
        {
            // Grouped as (not bought and no equal entries) or (equal entries present), so items
            // with a non-empty equal list stay buyable after purchase. An item that is already
            // chosen never activates the button.
            if ((!currentObject.GetInfoBuy()) && currentObject.equal.Count == 0 || (currentObject.equal.Count != 0))
            {
                if (!currentObject.isChoose)
                {
                    activeState.SetActive(true);
                    deActiveState.SetActive(false);
                    return;
                }
            }
        }
        // Any failed check falls through to the inactive look, and the hints below show why.
        activeState.SetActive(false);
        deActiveState.SetActive(true);

        //визуальный показ того, что он недоступен
        if (MagazineController.expirience >= currentObject.GetExpirience() && currentObject.activeState.activeSelf && MagazineController.money < currentObject.GetPrice() && !currentObject.GetInfoBuy())
        {
            currentObject.ShowNoMoney();
        }
        if (MagazineController.expirience < currentObject.GetExpirience() && !currentObject.GetInfoBuy())
        {
            currentObject.ShowNoXp();
        }
    }

    void Update()
    {
        if (currentObject != null)
        {
            // Shown while the element is chosen and not in its inactive look. Otherwise it is
            // hidden when the shop is closed or the element is not bought.
            // fps_Controller.Activate(0.5F) runs before every animator change.
            if (!currentObject.deActiveState.activeSelf && currentObject.chooseState.activeSelf)
            {
                if (!animatorBuyButton.GetBool("show"))
                {
                    fps_Controller.Activate(0.5F);
                    animatorBuyButton.SetBool("show", true);
                }
            }
            else
            {
                if (!currentObject.magazine.gameObject.activeSelf)
                {
                    fps_Controller.Activate(0.5F);
                    animatorBuyButton.SetBool("show", false);
                }
                if (!currentObject.GetInfoBuy())
                {
                    fps_Controller.Activate(0.5F);
                    animatorBuyButton.SetBool("show", false);
                }
            }
        }else
        {
            // With nothing selected, which includes after Buy or a bonus Call, the button is
            // hidden once.
            if (animatorBuyButton.GetBool("show"))
            {
                fps_Controller.Activate(0.5F);
                animatorBuyButton.SetBool("show", false);
            }
        }
    }

    public void CallFromPurchaser()
    {
        // Re-checks the button only while the element's shop object and that object's grandparent
        // are active.
        if (currentObject != null && currentObject.magazine.gameObject.activeSelf && currentObject.magazine.transform.parent.parent.gameObject.activeSelf)
        {
            Call(currentObject);
        }
    }

    //Нажатие на кнопку
    public void Call(SubMagazineBonusButton abilityBonus)
    {
        currentObject = null;
        currentAbilityBonus = abilityBonus;
        // Bonus buttons check money only, with no experience or purchase state.
        if (MagazineController.money >= currentAbilityBonus.GetPrice())
        {
            activeState.SetActive(true);
            deActiveState.SetActive(false);
        }
        else
        {
            activeState.SetActive(false);
            deActiveState.SetActive(true);
        }

    }

    //Сброс статуса кнопки
    public void ResetState()
    {
            activeState.SetActive(false);
            deActiveState.SetActive(true);
            priceText.text = "-";
    }

    public void NotEnoughtMoney()
    {
        //отправляем вызов диалога с покупкой
        if (PrefManager.HasPref(PrefManager.UnlockLevel) && PrefManager.GetIntPref(PrefManager.UnlockLevel) > 1 && currentObject != null && !priceText.text.Equals("-") && MagazineController.money < currentObject.GetPrice() && MagazineController.expirience >= currentObject.GetExpirience() && !currentObject.GetInfoBuy())
        {
            buyEnoughMoney.Call(currentObject.GetPrice() - MagazineController.money);
        }
    }

    public void Buy()
    {
        if (currentObject != null)
        {
            // Acts only when Call left the button active. The selection is then cleared, so Update
            // hides the button.
            if (activeState.activeSelf)
            {
                currentObject.Buy();
                currentObject = null;
                activeState.SetActive(false);
                deActiveState.SetActive(true);
                ResetState();
            }
        }else if(currentAbilityBonus != null)
        {
            // This path has no active-state check; any price check is left to BuyAbilityBonus.
            currentAbilityBonus.BuyAbilityBonus();
        }
    }
}
