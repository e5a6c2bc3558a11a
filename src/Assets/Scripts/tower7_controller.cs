/*
 * Rocket tower with several guns that either fire in turn or, with isOneShoot, all at once. Each
 * gun has its own countdown in timeShootCur. attackTarget turns the tower toward its target and
 * fires once the tower is within 3 degrees and the relevant countdown has run out. fire sets the
 * next countdown, then createRocket launches rockets and advances the gun index. Targets that are
 * too far away or inside the minimum radius are dropped. Reported damage covers all guns.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class tower7_controller : tower_controller
{
    public List<Tower_0_0_gun_controller> guns;
    List<Transform> gunsTransform;
    int  currentTool;
    /// <summary>
    /// One countdown per gun, appended in init; fire and attackTarget index it by gun, so init must
    /// run first.
    /// </summary>
    List<float> timeShootCur = new List<float>();
    float minDeltaTimeShoot;
    public bool isOneShoot;
    /// <summary>
    /// Minimum engagement distance; with 150 the squared bound is 22500, and any closer target is
    /// dropped.
    /// </summary>
    public static float unRadiusValue = 150.0f;
    float sqUr;

    public override void init(int type, int level)
    {
        base.init(type, level);

        // Gap between successive guns in a cycling volley; it is zero when all guns fire together.
        if (!isOneShoot) minDeltaTimeShoot = 0.25f;
        else minDeltaTimeShoot = 0;

        gunsTransform = new List<Transform>();

        for (int i = 0; i < guns.Count; i++) gunsTransform.Add(guns[i].transform);
        currentTool = 0;

        for (int i = 0; i < guns.Count; i++) timeShootCur.Add(0);

        if (level == 0 && type == 5) level_loader.needRockets[1] += 5.0f;
        if (level == 0 && type == 7) level_loader.needRockets[1] += 3.0f;
        
        koefFirstSearch = 0.8f;

        sqUr = unRadiusValue * unRadiusValue;
    }

    public override void setParameters(Quaternion rotation, Vector3 pos, float r, float damage, float vFire, float vBullet, int price, int starsCurrent, int levelXpDamage, int levelXpSpeed, float expirience, float kShip)
    {
        base.setParameters(rotation, pos, r, damage, vFire, vBullet, price, starsCurrent, levelXpDamage, levelXpSpeed, expirience, kShip);
    }

    protected override void timeShootUpdate()
    {
        for (int i = 0; i < guns.Count; i++) {
            if (timeShootCur[i] > 0) {
                timeShootCur[i] -= Time.deltaTime;
            }
        }
    }

    protected override void fire()
    {

        if (!isOneShoot) {
            // fire runs before createRocket advances currentTool, so this arms the gun that fires
            // next. A following gun waits 0.25 s, but after the last gun the cycle restarts at gun
            // 0 after the full 1/vFire period. Example with 3 guns and vFire 0.5: shots at 0, 0.25
            // and 0.5 s, then gun 0 waits 2 s.
            if (currentTool + 1 == guns.Count)
                timeShootCur[0] = 1.0f / vFire;
            else
                timeShootCur[currentTool + 1] = minDeltaTimeShoot;
        }
        else {
            timeShootCur[0] = 1.0f / vFire;
        }

        for (int i = 0; i < effects.Count; i++) {
            if (effects[i] != null) effects[i].SetActive(true);
        }

        createRocket();
    }

    protected override void attackTarget()
    {
        // Squared distances avoid a square root; a target outside sqR, inside sqUr, or inactive
        // triggers a fresh search.
        if ((cashTransform.position - targetTransform.position).sqrMagnitude > sqR || (cashTransform.position - targetTransform.position).sqrMagnitude < sqUr || !targetGameObject.activeSelf) {

            targetTransform = null;
            searchTarget();
        }
        else {
            float targetAng = Mathf.Atan2(targetTransform.position.y - cashTransform.position.y, targetTransform.position.x - cashTransform.position.x) * Mathf.Rad2Deg;
            if (targetAng < 0) targetAng += 360f;

            // Within 3 degrees the rotation snaps exactly onto the target angle.
            if (Mathf.Abs(cashTransform.eulerAngles.z - targetAng) > 3f) {
                cashTransform.rotation = Quaternion.RotateTowards(cashTransform.rotation, Quaternion.Euler(0, 0, targetAng), rotateSpeed * Time.deltaTime);
            }
            else {
                cashTransform.rotation = Quaternion.Euler(0, 0, targetAng);
            }

            if (!isOneShoot) {
                if (timeShootCur[currentTool] <= 0) {

                    if ((Mathf.Abs(cashTransform.eulerAngles.z - targetAng)) < 3f)
                        fire();
                }
            }
            else {
                if (timeShootCur[0] <= 0) {

                    if ((Mathf.Abs(cashTransform.eulerAngles.z - targetAng)) < 3f)
                        fire();
                }
            }
        }
    }

    void createRocket()
    {
        if (!isOneShoot) {
            CountExpirience(damage);

            guns[currentTool].Fire();
            level_factory.createRocket(1, gunsTransform[currentTool].position, cashTransform.rotation.eulerAngles.z, targetTransform, damage, vBullet, kShip, isNeedkShip, 1);

            if (currentTool < guns.Count - 1) currentTool++;
            else currentTool = 0;
        }
        else {
            for (int i = 0; i < guns.Count; i++) {
                CountExpirience(damage);

                guns[i].Fire();
                level_factory.createRocket(1, gunsTransform[i].position, cashTransform.rotation.eulerAngles.z, targetTransform, damage, vBullet, kShip, isNeedkShip, 1);
            }
        }
    }

    public override float getDamageAmount()
    {
        // damage is per rocket, so the total scales with the number of guns.
        return damage / maxDamage * guns.Count;
    }

    public override float getDamage0Amount()
    {
        return damage0 / maxDamage * guns.Count;
    }

    public override float getDamageUpdateAmount()
    {
        // Dividing and then multiplying by guns.Count cancel out, so this is the next level's
        // XP-scaled damage over maxDamage, or 0 at the top level.
        return level + 1 < level_loader.towerParametrs[type].Count ? level_loader.towerParametrs[type][level + 1].damage / guns.Count * (1+ percentIncreaseForOneXpUpdate * levelXpDamage / 100.0f) / maxDamage * guns.Count : 0;
    }
}
