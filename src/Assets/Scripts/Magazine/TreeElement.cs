/*
 * One node of a purchase tree in a shop screen: SetValues and then Load place it, Call selects it,
 * and Buy spends experience and money on it. activeState being visible means the node is unlocked,
 * and isBuy means it is bought. Purchases are saved under PrefManager keys chosen by the magazine
 * type (Tower, Plane, Rocket, SkillBonus), by bonus (0 for a base item) and by ability. Buying a
 * node, or loading a bought one, runs Activation, which unlocks the next nodes whose experience
 * need is met. Nodes in equal are alternatives, and only one of them is chosen at a time.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TreeElement : MonoBehaviour
{
    /// <summary>
    /// Alternatives on the same level: choosing or buying this node clears their isChoose, a bought
    /// alternative hides this node's new marker, and a bought node that has alternatives shows
    /// price 0 when selected.
    /// </summary>
    public List<TreeElement> equal;
    /// <summary>
    /// Nodes that Activation unlocks, visually only, once MagazineController.expirience reaches
    /// their experience need.
    /// </summary>
    public List<TreeElement> next;

    /// <summary>
    /// activeState.activeSelf serves as the unlocked flag everywhere: while it is hidden, Buy does
    /// nothing and Call shows "-".
    /// </summary>
    public GameObject activeState;
    public GameObject deActiveState;
    public GameObject chooseState;

    /// <summary>
    /// Selection flag, set on purchase or restore; within this class it is cleared only through a
    /// sibling's loop over equal.
    /// </summary>
    public bool isChoose;

    /// <summary>
    /// Set by Activation or by the last allowed Addition purchase, and never reset in this class.
    /// </summary>
    bool isBuy;

    public TextMeshProUGUI priceText;
    public TextMeshProUGUI bonusCountText;
    public TextMeshProUGUI expirienceText;

    /// <summary>
    /// 0 marks a base item and any other value a unique item; for Addition items it is also the
    /// purchase limit.
    /// </summary>
    private int bonus;
    private int price;
    private int expirience;

    /// <summary>
    /// Pref key parts, assigned only in Load, so Load has to run before Buy writes anything.
    /// </summary>
    private int idMagazine;
    private int idBonus;

    /// <summary>
    /// Picks both the advice hint and the value in the save key; the values checked are Level,
    /// Damage, Speed, All and Addition.
    /// </summary>
    public tower_controller.Bonuses ability;

    private TypeMagazine type;

    /// <summary>
    /// Owning sub-shop: supplies type, the advice panel and its hint children, and the recount
    /// methods.
    /// </summary>
    public SubMagazineController magazine;

    public bool isFirst;

    public BuyButtonController buyButton;

    public List<LineConnectController> lines;

    /// <summary>
    /// When set, Load tries to buy the node right away if it isn't bought yet.
    /// </summary>
    public bool isBuyAtStartGame;
    public GameObject newSign;

    /// <summary>
    /// Marks the node bought and unlocked, then unlocks each next node whose need is at most
    /// MagazineController.expirience. With expirience 40, a next node needing 40 unlocks and one
    /// needing 50 stays locked. Next nodes are not marked bought and their XP text is not
    /// refreshed.
    /// </summary>
    public void Activation()
    {
        isBuy = true;
        deActiveState.SetActive(false);
        activeState.SetActive(true);

        for (int i = 0; i < next.Count; i++)
        {
            if (MagazineController.expirience >= next[i].GetExpirience())
            {
                next[i].deActiveState.SetActive(false);
                next[i].activeState.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Picks one hint child of the shared advice panel from magazine type and ability; other
    /// combinations show nothing. Each path switches the panel off and on, so it is re-enabled even
    /// if already visible, and then leaves exactly one hint child on.
    /// </summary>
    private void ShowAdvice()
    {        
        if (magazine.type == TypeMagazine.Tower)
        {
            if (ability == tower_controller.Bonuses.Level)
            {                
                // Only the tower Level hint records the AdviceMagazineCallUpdate pref.
                PrefManager.SetPref(PrefManager.AdviceMagazineCallUpdate, 1);
                magazine.adviceGameObject.SetActive(false);
                magazine.adviceGameObject.SetActive(true);
                
                magazine.allDmg.SetActive(false);
                magazine.allSpd.SetActive(false);
                magazine.allStats.SetActive(false);
                magazine.towerDmg.SetActive(false);
                magazine.towerSpd.SetActive(false);
                magazine.towerLvl.SetActive(true);
                magazine.noMoney.SetActive(false);
                magazine.noXP.SetActive(false);
                fps_Controller.Activate(5);
            }
            if (ability == tower_controller.Bonuses.Damage)
            {
                magazine.adviceGameObject.SetActive(false);
                magazine.adviceGameObject.SetActive(true);

                magazine.allDmg.SetActive(false);
                magazine.allSpd.SetActive(false);
                magazine.allStats.SetActive(false);
                magazine.towerDmg.SetActive(true);
                magazine.towerSpd.SetActive(false);
                magazine.towerLvl.SetActive(false);
                magazine.noMoney.SetActive(false);
                magazine.noXP.SetActive(false);
                fps_Controller.Activate(5);
            }
            if (ability == tower_controller.Bonuses.Speed)
            {
                magazine.adviceGameObject.SetActive(false);
                magazine.adviceGameObject.SetActive(true);

                magazine.allDmg.SetActive(false);
                magazine.allSpd.SetActive(false);
                magazine.allStats.SetActive(false);
                magazine.towerDmg.SetActive(false);
                magazine.towerSpd.SetActive(true);
                magazine.towerLvl.SetActive(false);
                magazine.noMoney.SetActive(false);
                magazine.noXP.SetActive(false);
                fps_Controller.Activate(5);
            }
        }
        if (magazine.type == TypeMagazine.SkillBonus)
        {
            if (ability == tower_controller.Bonuses.All)
            {
                magazine.adviceGameObject.SetActive(false);
                magazine.adviceGameObject.SetActive(true);

                magazine.allDmg.SetActive(false);
                magazine.allSpd.SetActive(false);
                magazine.allStats.SetActive(true);
                magazine.towerDmg.SetActive(false);
                magazine.towerSpd.SetActive(false);
                magazine.towerLvl.SetActive(false);
                magazine.noMoney.SetActive(false);
                magazine.noXP.SetActive(false);
                fps_Controller.Activate(5);
            }
            if (ability == tower_controller.Bonuses.Damage)
            {
                magazine.adviceGameObject.SetActive(false);
                magazine.adviceGameObject.SetActive(true);

                magazine.allDmg.SetActive(true);
                magazine.allSpd.SetActive(false);
                magazine.allStats.SetActive(false);
                magazine.towerDmg.SetActive(false);
                magazine.towerSpd.SetActive(false);
                magazine.towerLvl.SetActive(false);
                magazine.noMoney.SetActive(false);
                magazine.noXP.SetActive(false);
                fps_Controller.Activate(5);
            }
            if (ability == tower_controller.Bonuses.Speed)
            {
                magazine.adviceGameObject.SetActive(false);
                magazine.adviceGameObject.SetActive(true);

                magazine.allDmg.SetActive(false);
                magazine.allSpd.SetActive(true);
                magazine.allStats.SetActive(false);
                magazine.towerDmg.SetActive(false);
                magazine.towerSpd.SetActive(false);
                magazine.towerLvl.SetActive(false);
                magazine.noMoney.SetActive(false);
                magazine.noXP.SetActive(false);
                fps_Controller.Activate(5);
            }
        }
    }
    /// <summary>
    /// Same panel reset as ShowAdvice, but with only the no-money hint visible; ShowNoXp below does
    /// the same for the experience hint.
    /// </summary>
    public void ShowNoMoney()
    {
        magazine.adviceGameObject.SetActive(false);
        magazine.adviceGameObject.SetActive(true);

        magazine.allDmg.SetActive(false);
        magazine.allSpd.SetActive(false);
        magazine.allStats.SetActive(false);
        magazine.towerDmg.SetActive(false);
        magazine.towerSpd.SetActive(false);
        magazine.towerLvl.SetActive(false);
        magazine.noMoney.SetActive(true);
        magazine.noXP.SetActive(false);
        fps_Controller.Activate(5);
    }
    public void ShowNoXp()
    {
        magazine.adviceGameObject.SetActive(false);
        magazine.adviceGameObject.SetActive(true);

        magazine.allDmg.SetActive(false);
        magazine.allSpd.SetActive(false);
        magazine.allStats.SetActive(false);
        magazine.towerDmg.SetActive(false);
        magazine.towerSpd.SetActive(false);
        magazine.towerLvl.SetActive(false);
        magazine.noMoney.SetActive(false);
        magazine.noXP.SetActive(true);
        fps_Controller.Activate(5);
    }

    /// <summary>
    /// Selects this node and refreshes its price text, hint, info panel and buy button.
    /// </summary>
    public void Call()
    {
        // Price text rules: unlocked and unbought shows the price plus a hint, locked shows "-",
        // and bought shows "0" when alternatives exist and "-" otherwise.
        if (!isBuy)
        {
            if (activeState.activeSelf)
            {
                priceText.text = price.ToString();

                ShowAdvice();
            }
            else
            {
                priceText.text = "-";
            }
        }
        else
        {
            if(equal.Count != 0)
            {
                priceText.text = "0";
            }
            else
            {
                priceText.text = "-";
            }
        }

        magazine.CloseChoose();
        chooseState.SetActive(true);

        // Unlocked nodes preview their bonus through SetTempParametrs with the GetAdditionalBonus
        // value, while locked nodes only recount the panel.
        if (activeState.activeSelf)
        {
            magazine.magazine.panelInfo.SetTempParametrs(magazine.GetAdditionalBonus(this));
        }
        else
        {
            magazine.CountPanelInfoParametr();         
        }

        buyButton.Call(this);
    }
    /// <summary>
    /// Does nothing while the node is locked. A purchase needs an unbought node, an experience need
    /// at most MagazineController.expirience, and SetMoneyText(price) returning true. Because of
    /// &amp;&amp; order, money is asked for only after the other checks pass. Even when nothing is
    /// bought, a node that is already bought is chosen again, and the totals are recounted.
    /// </summary>
    public void Buy()
    {
        if (activeState.activeSelf)
        {
            if (!isBuy && expirience <= MagazineController.expirience && MagazineController.SetMoneyText(price))
            {
                // Buying hides this node's new marker and those of its alternatives.
                if (newSign != null)
                {
                    newSign.SetActive(false);

                    for (int i =0; i < equal.Count; i++)
                    {
                        equal[i].newSign.SetActive(false);
                    }
                }
                //Покупаем базовый бонус
                if (bonus == 0)
                {
                    if (type == TypeMagazine.Tower)
                    {
                        // Tower base items store 1 and pass idBonus to GPSManager.TowerMagazine,
                        // while Plane and Rocket base items store 0 and are chosen at once. Load
                        // only checks whether the key exists.
                        PrefManager.SetPref(PrefManager.TowerBonus, idMagazine, idBonus, 1);
                        PrefManager.SetPref(PrefManager.AdviceMagazineBuy, 1);
                        GPSManager.TowerMagazine(idBonus);
                    }
                    if (type == TypeMagazine.Plane)
                    {
                        PrefManager.SetPref(PrefManager.PlaneBonus, idMagazine, idBonus, 0);
                        isChoose = true;
                    }
                    if (type == TypeMagazine.Rocket)
                    {
                        PrefManager.SetPref(PrefManager.RocketBonus, idMagazine, idBonus, 0);
                        isChoose = true;
                    }

                    Activation();
                }
                //Покупаем уникальный бонус
                else
                {
                    if (type == TypeMagazine.Tower)
                    {
                        // Speed maps to 0, Damage to 1 and any other ability to -1; Load rebuilds
                        // the same key to find the purchase.
                        int value = -1;
                        if (ability == tower_controller.Bonuses.Speed)
                        {
                            value = 0;
                        }
                        if (ability == tower_controller.Bonuses.Damage)
                        {
                            value = 1;
                        }
                        PrefManager.SetPref(PrefManager.TowerSubBonus, idMagazine, idBonus, value, 1);
                        Activation();
                    }
                    if (type == TypeMagazine.Plane)
                    {
                        //Открываем элемент аддишен
                        if (ability == tower_controller.Bonuses.Addition)
                        {
                            // Addition items can be bought several times: the stored counter goes
                            // up by one, and the node counts as bought once the new count reaches
                            // bonus. With bonus 3, counts 1 and 2 leave it buyable, and count 3
                            // gives 3 < 4, which marks it bought. This path never calls
                            // Activation, so it unlocks no next nodes.
                            int countAdd = PrefManager.GetIntPref(PrefManager.PlaneBonus, idMagazine, idBonus);
                            PrefManager.SetPref(PrefManager.PlaneBonus, idMagazine, idBonus, countAdd + 1);    

                            if (bonus < countAdd + 2)
                            {
                                isBuy = true;
                                isChoose = true;
                            }

                            bonusCountText.text = "+" + (countAdd+1);
                        }
                        //открываем доп бонус
                        if (ability == tower_controller.Bonuses.Damage)
                        {
                            PrefManager.SetPref(PrefManager.PlaneSubBonus, idMagazine, idBonus, 1);
                            Activation();
                            isChoose = true;
                        }
                    }
                    if (type == TypeMagazine.Rocket)
                    {
                        //Открываем элемент аддишен
                        if (ability == tower_controller.Bonuses.Addition)
                        {
                            int countAdd = PrefManager.GetIntPref(PrefManager.RocketBonus, idMagazine, idBonus);
                            PrefManager.SetPref(PrefManager.RocketBonus, idMagazine, idBonus, countAdd + 1);

                            if (bonus < countAdd + 2)
                            {
                                isBuy = true;
                                isChoose = true;
                            }

                            bonusCountText.text = "+" + (countAdd+1);
                        }
                        //открываем доп бонус
                        if (ability == tower_controller.Bonuses.Damage)
                        {
                            PrefManager.SetPref(PrefManager.RocketSubBonus, idMagazine, idBonus, 1);
                            Activation();
                            isChoose = true;
                        }
                    }
                    if (type == TypeMagazine.SkillBonus)
                    {
                        int value = -1;
                        if (ability == tower_controller.Bonuses.Speed)
                        {
                            value = 0;
                        }
                        if (ability == tower_controller.Bonuses.Damage)
                        {
                            value = 1;
                        }
                        // All has its own key per idBonus; other abilities are stored under their
                        // Speed/Damage value.
                        if (ability == tower_controller.Bonuses.All)
                        {
                            PrefManager.SetPref(PrefManager.BonusSkillAll, idBonus, 1);
                        }
                        else
                        {
                            PrefManager.SetPref(PrefManager.BonusSkillSubBonus, idBonus, value, 1);
                        }
                        Activation();
                    }
                }
            }

            //Автоматически выбираем бонус если его купили
            if (isBuy)
            {
                if (type == TypeMagazine.Tower)
                {
                    if (equal.Count != 0)
                    {
                        for (int i = 0; i < equal.Count; i++)
                        {
                            equal[i].isChoose = false;
                        }

                        isChoose = true;
                    }
                    int value = 0;
                    if (ability == tower_controller.Bonuses.Speed)
                    {
                        value = 0;
                    }
                    if (ability == tower_controller.Bonuses.Damage)
                    {
                        value = 1;
                    }
                    PrefManager.SetPref(PrefManager.TowerSubChooseBonus, idMagazine, idBonus, value);
                }
                if (type == TypeMagazine.SkillBonus)
                {
                    if (equal.Count != 0)
                    {
                        for (int i = 0; i < equal.Count; i++)
                        {
                            equal[i].isChoose = false;
                        }
                        isChoose = true;
                    }

                    int value = -1;
                    if (ability == tower_controller.Bonuses.Speed)
                    {
                        value = 0;
                    }
                    if (ability == tower_controller.Bonuses.Damage)
                    {
                        value = 1;
                    }
                    PrefManager.SetPref(PrefManager.BonusSkillSubChooseBonus, idBonus, value);
                }
            }
            // Recounted on every call while the node is unlocked, whether or not anything was
            // bought.
            magazine.CountAdditionalBonus();
            magazine.CountPanelInfoParametr();
        }
    }

    /// <summary>
    /// Must run before Load, because Load and Buy branch on bonus and on type, which is copied here
    /// from magazine.type.
    /// </summary>
    public void SetValues(int bonus, int price, int expirience)
    {
        this.bonus = bonus;
        this.price = price;
        this.expirience = expirience;
        type = magazine.type;
    }

    /// <summary>
    /// Restores the node from prefs in this order: unlock, purchase state, Addition count, chosen
    /// alternative, XP label and new marker. Nodes load one by one, so checks of a sibling's isBuy
    /// only see siblings that were loaded earlier.
    /// </summary>
    public void Load(int idMagazine, int idBonus)
    {
        this.idMagazine = idMagazine;
        this.idBonus = idBonus;

        // The first node is unlocked without any purchase.
        if (isFirst)
        {
            deActiveState.SetActive(false);
            activeState.SetActive(true);
        }

        //Проверяет базовый ли бонус
        if (bonus == 0)
        {
            if (type == TypeMagazine.Tower)
            {
                if (PrefManager.HasPref(PrefManager.TowerBonus, idMagazine, idBonus))
                {
                    Activation();
                }
            }
            if (type == TypeMagazine.Plane)
            {
                if (PrefManager.HasPref(PrefManager.PlaneBonus, idMagazine, idBonus))
                {
                    Activation();
                    isChoose = true;
                }
            }
            if (type == TypeMagazine.Rocket)
            {
                if (PrefManager.HasPref(PrefManager.RocketBonus, idMagazine, idBonus))
                {
                    Activation();
                    isChoose = true;
                }
            }
        }
        //если уникальный
        else
        {
            if (type == TypeMagazine.Tower)
            {
                int value = -1;
                if (ability == tower_controller.Bonuses.Speed)
                {
                    value = 0;
                }
                if (ability == tower_controller.Bonuses.Damage)
                {
                    value = 1;
                }

                if (PrefManager.HasPref(PrefManager.TowerSubBonus, idMagazine, idBonus, value))
                {
                    Activation();
                }
            }

            if (type == TypeMagazine.Plane)
            {
                //если аддишен
                if (ability == tower_controller.Bonuses.Addition)
                {
                    if (PrefManager.HasPref(PrefManager.PlaneBonus, idMagazine, idBonus))
                    {
                        // Here countAdd is already the stored count, hence countAdd + 1 where Buy
                        // uses countAdd + 2. Both mark the node bought once the count reaches
                        // bonus; for example, bonus 3 with stored count 3 gives 3 < 4.
                        int countAdd = PrefManager.GetIntPref(PrefManager.PlaneBonus, idMagazine, idBonus);

                        bonusCountText.text = "+" + countAdd;

                        if (bonus < countAdd + 1)
                        {
                            isBuy = true;
                            isChoose = true;
                        }
                    }
                }
                //если дамаг
                if (ability == tower_controller.Bonuses.Damage)
                {
                    if (PrefManager.HasPref(PrefManager.PlaneSubBonus, idMagazine, idBonus))
                    {
                        Activation();
                        isChoose = true;
                    }
                }
            }

            if (type == TypeMagazine.Rocket)
            {
                //если аддишен
                if (ability == tower_controller.Bonuses.Addition)
                {
                    if (PrefManager.HasPref(PrefManager.RocketBonus, idMagazine, idBonus))
                    {
                        int countAdd = PrefManager.GetIntPref(PrefManager.RocketBonus, idMagazine, idBonus);

                        bonusCountText.text = "+" + countAdd;
                        if (bonus < countAdd + 1)
                        {
                            isBuy = true;
                            isChoose = true;
                        }
                    }
                }
                //если дамаг
                if (ability == tower_controller.Bonuses.Damage)
                {
                    if (PrefManager.HasPref(PrefManager.RocketSubBonus, idMagazine, idBonus))
                    {
                        Activation();
                        isChoose = true;
                    }
                }
            }

            if (type == TypeMagazine.SkillBonus)
            {
                int value = -1;
                if (ability == tower_controller.Bonuses.Speed)
                {
                    value = 0;
                }
                if (ability == tower_controller.Bonuses.Damage)
                {
                    value = 1;
                }
                if (ability == tower_controller.Bonuses.All)
                {
                    if (PrefManager.HasPref(PrefManager.BonusSkillAll, idBonus))
                    {
                        Activation();
                    }
                }
                else
                {
                    if (PrefManager.HasPref(PrefManager.BonusSkillSubBonus, idBonus, value))
                    {
                        Activation();
                    }
                }
            }
        }

        if (isBuy)
        {
            if (type == TypeMagazine.Tower)
            {
                if (equal.Count != 0)
                {
                    // A saved choice is restored only when it equals this node's Speed/Damage
                    // value; this node then becomes the only chosen one among its alternatives.
                    if (PrefManager.HasPref(PrefManager.TowerSubChooseBonus, idMagazine, idBonus))
                    {

                        int value = 0;
                        if (ability == tower_controller.Bonuses.Speed)
                        {
                            value = 0;
                        }
                        if (ability == tower_controller.Bonuses.Damage)
                        {
                            value = 1;
                        }
                        int sub = PrefManager.GetIntPref(PrefManager.TowerSubChooseBonus, idMagazine, idBonus);
                        if (sub == value)
                        {
                            for (int i = 0; i < equal.Count; i++)
                            {
                                equal[i].isChoose = false;
                            }

                            isChoose = true;
                        }
                    }
                }
            }
            if (type == TypeMagazine.SkillBonus)
            {
                if (equal.Count != 0)
                {
                    if (PrefManager.HasPref(PrefManager.BonusSkillSubChooseBonus, idBonus))
                    {
                        int value = -1;
                        if (ability == tower_controller.Bonuses.Speed)
                        {
                            value = 0;
                        }
                        if (ability == tower_controller.Bonuses.Damage)
                        {
                            value = 1;
                        }
                        int sub = PrefManager.GetIntPref(PrefManager.BonusSkillSubChooseBonus, idBonus);
                        if (sub == value)
                        {
                            for (int i = 0; i < equal.Count; i++)
                            {
                                equal[i].isChoose = false;
                            }

                            isChoose = true;
                        }
                    }
                }
            }
        }
        else
        {
            // Unbought nodes flagged isBuyAtStartGame go through Buy, with all of its unlock,
            // experience and money checks.
            if (isBuyAtStartGame)
            {
                Buy();
            }
        }

        // While the node is locked, its experience need is shown only if
        // MagazineController.expirience is still below it; otherwise the label is blank.
        if (deActiveState.activeSelf)
        {
            if (expirience > MagazineController.expirience)
            {
                expirienceText.text = expirience.ToString();
            }
            else
            {
                expirienceText.text = string.Empty;
            }
        }

        //Раставляем метки нового
        if (newSign != null)
        {
            // The new marker shows on an unbought node whose need equals
            // MagazineController.expirience exactly (need 40 at 40), unless an alternative is
            // already bought. A bought node hides its own marker and its alternatives' markers.
            if (!isBuy)
            {
                if(expirience == MagazineController.expirience)
                {
                    newSign.SetActive(true);

                    for (int i = 0; i < equal.Count; i++)
                    {
                        if (equal[i].isBuy)
                        {
                            newSign.SetActive(false);
                            break;
                        }
                    }
                }
                else
                {
                    newSign.SetActive(false);
                }                
            }
            else
            {
                newSign.SetActive(false);

                for (int i = 0; i < equal.Count; i++)
                {
                    equal[i].newSign.SetActive(false);
                }
            }
        }
    }

    public int GetExpirience()
    {
        return expirience;
    }

    public int GetBonus()
    {
        return bonus;
    }

    public int GetPrice()
    {
        return price;
    }

    public int GetIdBonus()
    {
        return idBonus;
    }

    /// <summary>
    /// For Addition items this becomes true only when the purchase limit is reached.
    /// </summary>
    public bool GetInfoBuy()
    {
        return isBuy;
    }
}
