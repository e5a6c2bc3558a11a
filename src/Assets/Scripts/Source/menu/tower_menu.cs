/*
 * Drives the upgrade and sell popup for one selected tower. setTower binds the popup to a tower,
 * shows it along with that tower's range, closes the previous tower's interface and fills in the
 * level, the upgrade price and the sell refund. updateTower and deleteTower act only while no
 * other game menu is open, time is not paused and the popup is showing. Each frame, a click
 * outside the popup closes it, except a click on a "tower_interface" object. The upgrade price is
 * tinted with wrongColor whenever the player's money is below it.
 */
using UnityEngine;
using TMPro;

public class tower_menu: MonoBehaviour
{
    public tower_controller tower;
    public Camera cam;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI updatePriceText;
    public TextMeshProUGUI deletePriceText;

    public Color wrongColor;
    private Color startColor;
    private bool isInitColor = false;

    public level_loader loader;
    public GameObject handAdviceSetupTower;
    private RaycastHit2D hitCurrent;
    private bool firstTouch = true;

    private int price = -1;

    //! Устанавливает текущую башню меню, и активирует назодящиеся на ней компоненты, и отключает на предыдущей башне
    public void setTower(tower_controller tower, bool isOnlyDamageXpUpdate)
    {
        GetComponent<BoxCollider2D>().enabled = true;
        GetComponentInParent<Animator>().SetBool("show", true);

        if (this.tower != null)
        {
            // Hides the previous tower's range; its interface is closed only when a different
            // tower is being selected.
            this.tower.radius.parent.GetComponent<Animator>().SetBool("show", false);
            if (this.tower != tower && this.tower.towerInterface != null)
            {
                this.tower.towerInterface.Close();
            }
        }

        tower.radius.parent.GetComponent<Animator>().SetBool("show", true);

        this.tower = tower;
        this.firstTouch = true;
        // The level is shown counting from 1, so internal level 0 is shown as "1".
        this.levelText.text = (tower.getLevel() + 1).ToString();
        this.updatePriceText.text = tower.getUpdatePrice().ToString();
        // An upgrade price of 0 marks the top level and is shown as "MAX".
        if (this.updatePriceText.text == 0.ToString())
        {
            this.updatePriceText.text = "MAX";
        }
        // The sell text shows half of the tower's getPrice() with a leading "+".
        this.deletePriceText.text = "+" + (tower.getPrice() / 2).ToString();
        // Keeps the numeric price so SetPriceUpdateTextColor can compare it with the money each
        // frame.
        this.price = tower.getUpdatePrice();

        // The original text color is captured only once, before any tint is applied, so it can be
        // restored later.
        if (isInitColor == false)
        {
            startColor = updatePriceText.color;
            isInitColor = true;
        }

        //! Указываем на улучшение
        handAdviceSetupTower.SetActive(true);
    }

    public void updateTower()
    {
        // Besides upgrading, setting AdviceGameTowerUpdate is what allows CloseMenu to close the
        // popup afterwards.
        if (!game_menu_interface.isShow && !WinGameMenu.IsShow && !LoseGameMenu.IsShow && !GameBonusMenuController.IsShow && Time.timeScale != 0 && GetComponentInParent<Animator>().GetBool("show"))
        {
            //! Обновляем башню
            tower.updateLevel();
            //! Убираем совет
            PrefManager.SetPref(PrefManager.AdviceGameTowerUpdate, 1);
        }
    }
    public void deleteTower()
    {
        // Selling also requires AdviceGameStartGame to exist, so towers cannot be sold until that
        // advice has been recorded.
        if (!game_menu_interface.isShow && !WinGameMenu.IsShow && !LoseGameMenu.IsShow && !GameBonusMenuController.IsShow && Time.timeScale != 0 && PrefManager.HasPref(PrefManager.AdviceGameStartGame) && GetComponentInParent<Animator>().GetBool("show"))
        {
            //! Скрываем меню
            GetComponentInParent<Animator>().SetBool("show", false);
            //! Удаляем башню
            tower.deleteTower();
        }
    }

    void Update()
    {
        //! Специально для скриншотов, чтобы не схлопывалось меню после их нажатия
        if (firstTouch)
        {
            // setTower resets firstTouch, so clicks are ignored for one frame after the popup
            // opens.
            firstTouch = false;
        }
        else if (Input.GetMouseButtonDown(0))
        {
            // A zero-direction raycast returns the collider under the clicked point, if there is
            // one.
            hitCurrent = Physics2D.Raycast((Vector2)cam.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hitCurrent.transform != null && hitCurrent.collider.CompareTag("tower_interface"))
            {
                return;
            }
            // Any click that is not on this popup's collider closes it, including a click on empty
            // space where collider is null.
            if (hitCurrent.collider != gameObject.GetComponent<Collider2D>())
            {
                CloseMenu();
            }
        }

        SetPriceUpdateTextColor();
    }
    private void SetPriceUpdateTextColor()
    {
        // price stays at -1 until setTower runs, so no tint is applied before that.
        if (price != -1)
        {
            if (interface_controller.money < price)
            {
                updatePriceText.color = wrongColor;
            }
            else
            {
                updatePriceText.color = startColor;
            }
        }
    }
    private void CloseMenu()
    {
        // Until AdviceGameTowerUpdate has been set by updateTower, the popup cannot be closed by
        // clicking elsewhere.
        if (PrefManager.HasPref(PrefManager.AdviceGameTowerUpdate))
        {
            if (tower != null)
            {
                tower.radius.parent.GetComponent<Animator>().SetBool("show", false);
                if (tower.towerInterface != null)
                {
                    tower.towerInterface.Close();
                }
                if (loader != null)
                {
                    // The loader is told to open the towers again only when one was bound to the
                    // popup.
                    loader.OpenTowers();
                }
            }
            GetComponentInParent<Animator>().SetBool("show", false);
            GetComponent<BoxCollider2D>().enabled = false;
            // Clearing the tower means a later setTower does not try to hide a stale range or
            // interface.
            tower = null;
        }
    }
}
