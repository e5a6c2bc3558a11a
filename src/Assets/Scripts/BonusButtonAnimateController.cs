using UnityEngine;

// Анимация кнопки магазина бонусов: привлекает внимание, пока магазин не открывали
public class BonusButtonAnimateController : MonoBehaviour
{
    public static bool IsON = true;

    void Update()
    {
        GetComponent<Animator>().SetBool("show", IsON);
    }
}
