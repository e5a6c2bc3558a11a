// Кнопка-рекомендация доната в игровом магазине бонусов: как MagazineRecomendButtonController в магазине,
// по донатам, которые загрузило меню бонусов (в уровне нет MagazineDonateController магазина)
public class BonusMenuRecomendButtonController : MagazineRecomendButtonController
{
    public GameBonusMenuController bonusMenu;

    public void Activate(int price)
    {
        // The component is added on first use. The donate lists are copied again on every call, so
        // they always match the ones the bonus menu loaded.
        if (magazineDonate == null) magazineDonate = gameObject.AddComponent<MagazineDonateController>();
        magazineDonate.valuesDonate = bonusMenu.valuesDonate;
        magazineDonate.pricesDonate = bonusMenu.pricesDonate;
        magazineDonate.itemDonate = bonusMenu.itemDonate;
        // Passes the shortfall against the saved balance. For example, price 300 with 120 saved
        // passes 180.
        Call(price - PrefManager.GetIntPref(PrefManager.MagazineMoney));
    }
}
