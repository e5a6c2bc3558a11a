// Кнопка-рекомендация доната в игровом магазине бонусов: как MagazineRecomendButtonController в магазине
public class BonusMenuRecomendButtonController : MagazineRecomendButtonController
{
    public void Activate(int price)
    {
        Call(price);
    }
}
