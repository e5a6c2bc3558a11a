/*
 * A bomb_controller whose fire applies the stored damage to the enemies_controller on the hit
 * transform. Its Bang creates a blast of size 80 at its first child's position, passing
 * BangController's middle and big type indices, and then deactivates the bomb.
 */
using UnityEngine;

/// <summary>
/// Этот скрипт управляет подведомственными бомбой объектами
/// </summary>
public class bomb1_controller : bomb_controller
{

    public bomb1_controller()
    {
    }

    public override void init(int type)
    {
        base.init(type);
    }

    protected override void fire(Transform tank)
    {
        tank.GetComponent<enemies_controller>().SetDamage(damage);
    }

    private void Bang()
    {
        level_factory.createBang(transform.GetChild(0).position, BangController.idMidleStart, BangController.idBigStart, 80);
        gameObject.SetActive(false);

    }

}
