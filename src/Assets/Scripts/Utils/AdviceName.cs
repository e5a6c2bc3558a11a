/// <summary>
/// Tutorial hint identifiers, with the hint text in Russian beside each. Ordinals follow
/// declaration order, so inserting an entry shifts every int conversion after it.
/// </summary>
public enum AdviceName
{
    AdviceChoosePlay, // - Нажмите на кнопку play чтобы отправиться на сражения
    AdviceChooseReward, // - Заберите награду
    AdviceMagazineBuy, // - Покупайте новую технику
    AdviceMagazineCallUpdate, // - Повышайте уровень своей техники
    AdviceGameTowerSetup, // - Установка защитного сооружения
    AdviceGamePushTowerToUpdate, // - Улучшайте свои здания что бы увеличить эффективность обороны
    AdviceGameTowerUpdate, // - Увеличьте характеристики вашего здания
    AdviceGameStartGame, // - Используйте кнопку “Запуск”, чтобы создавать больше противников и увеличить количество монет
    AdviceGameXP, // – Также за каждый выстрел вы получаете опыт, за счет которого улучшаете ваш защитный объект
    AdviceGameAir_Rocket, // – Используйте ракетные установки против воздушных целей
    AdviceGameAir_Sniper, // – Используйте снайперские установки против воздушных целей 
    AdviceMagazinePlay //- Нажмите на кнопку  и приступайте к бою
}
