/*
 * A homing rocket: it picks the nearest enemy within 300 units, turns toward it each frame at a
 * rate tied to its speed, and moves forward along its local x axis. On contact it deals damage,
 * scaled by kShip when the hit target is a ship.
 */
using UnityEngine;

public class rocket0_controller : rocket_controller
{
    private float angv;
    private float ang;

    #region base methods
    public override void Init(int type)
    {
        base.Init(type);
        // sqR seeds the closest-distance search in findNewTarget, so only enemies closer than 300
        // can become targets.
        r = 300;
        sqR = r * r;

    }
    public override void Refresh(Vector3 pos, float ang, Transform newTarget, float damage, float v0, float kShip, bool isNeedkShip, int horizontalDirection)
    {
        base.Refresh(pos, ang, newTarget, damage, v0, kShip, isNeedkShip, horizontalDirection);
        // Turn rate in degrees per second grows with speed; for v0 = 2 the base sets v = 200, so
        // angv = 350.
        angv = 1.75f * v;
    }

    void Update()
    {
        if (GameParametrs.ISPLAY)
        {
            if (targetTransform != null)
            {
                if (!targetGameObject.activeSelf)
                {
                    targetTransform = null;
                    findNewTarget();
                }
                else
                {

                    ang = Mathf.Atan2(targetTransform.position.y - cashTransform.position.y, targetTransform.position.x - cashTransform.position.x) * Mathf.Rad2Deg;
                    // Atan2 gives -180..180; adding 360 to negatives puts ang in 0..360, the range
                    // eulerAngles.z reports, so the difference below compares like with like.
                    if (ang < 0)
                    {
                        ang += 360;
                    }

                    // Beyond 3 degrees it turns at most angv * deltaTime; within 3 it snaps
                    // exactly onto the heading.
                    if (Mathf.Abs(cashTransform.eulerAngles.z - ang) > 3)
                    {
                        cashTransform.rotation = Quaternion.RotateTowards(cashTransform.rotation, Quaternion.Euler(0, 0, ang), angv * Time.deltaTime);
                    }
                    else
                    {
                        cashTransform.rotation = Quaternion.Euler(0, 0, ang);
                    }
                    collideTarget();
                }

            }
            else
            {
                findNewTarget();
            }
            cashTransform.Translate(v * Time.deltaTime, 0, 0);
        }
    }


    protected override void bang(enemies_controller tank)
    {
        if (!isNeedkShip)
        {
            if (tank.SetDamage(damage))
            {
                level_factory.createBang(targetTransform.position, BangController.idMidleStart, BangController.idBigStart, 40);
            }
        }
        else
        {
            if (tank.SetDamage(kShip * damage))
            {
                level_factory.createBang(targetTransform.position, BangController.idMidleStart, BangController.idBigStart, 40);
            }
        }
    }

    #endregion

}
