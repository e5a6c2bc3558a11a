/*
 * Tower controller that attacks through a single flash object fired from toolTransform, overriding
 * the base tower's update, firing and damage reporting. Each frame in play it either drops its
 * flash and searches for a target, or attacks the current one. It then ticks the shot timer and
 * keeps its base and interface rotated. Damage values are reported as fractions of maxDamage, and
 * this tower gains XP only in damage.
 */
using UnityEngine;

public class tower5_controller : tower_controller
{
    Transform flash;
    public Transform toolTransform;

    /// <summary>
    /// Empty override, so the base class's ability-based parameter adjustment does not run for this
    /// tower.
    /// </summary>
    protected override void SetWarParametrsWithAbility() { }

    public override void ActivateBonus(Bonuses bonus)
    {
        switch (bonus) {
            case (Bonuses.Damage): {
                // A damage bonus doubles the current damage; any other bonus has no effect here.
                damage *= 2.0f; 
            } break;
        }
    }

    public override float getDamageAmount()
    {
        return damage / maxDamage;
    }

    public override float getDamage0Amount()
    {
        return damage0 / maxDamage;
    }

    public override float getDamageUpdateAmount()
    {
        // Returns the next level's base damage with the XP bonus applied, as a fraction of
        // maxDamage, or 0 at the top level. Example: next damage 40, percentIncreaseForOneXpUpdate
        // 5 and levelXpDamage 2 give 40 * 1.1 / maxDamage.
        return level + 1 < level_loader.towerParametrs[type].Count ? level_loader.towerParametrs[type][level + 1].damage  * (1 + percentIncreaseForOneXpUpdate * levelXpDamage/100.0f) / maxDamage : 0;
    }

    public override void init(int type, int level)
    {
        base.init(type, level);
        isOnlyDamageXpUpdate = true;

        if (level == 0) level_loader.needFlash[0] += 7.0f; 
    }

    public override void setParameters(Quaternion rotation, Vector3 pos, float r, float damage, float vFire, float vBullet, int price, int starsCurrent, int levelXpDamage, int levelXpSpeed, float expirience, float kShip)
    {
        base.setParameters(rotation, pos, r, damage, vFire, vBullet, price, starsCurrent, levelXpDamage, levelXpSpeed, expirience, kShip);
    }

    protected override void Update()
    {
        if (GameParametrs.ISPLAY) {
            if (targetTransform == null) {
                // Losing the target hides and releases the flash, so the next shot creates a fresh
                // one.
                if (flash != null) flash.gameObject.SetActive(false);
                flash = null;
                searchTarget();
            }
            else { attackTarget(); }
            timeShootUpdate();
            towerBase.rotation = Quaternion.Euler(0, 0, angTowerBase);
            if (towerInterface != null) {
                towerInterface.transform.rotation = zeroQuaterion;
                towerInterfaceLevelUpSign.transform.rotation = zeroQuaterion;
            }
        }
        OnMouseDownNoCollider();
    }
    
    protected override void fire()
    {
        timeShoot = 1.0f / vFire;

        for (int i = 0; i < effects.Count; i++) {
            if(effects[i] != null) effects[i].SetActive(true); 
        }

        if (flash == null) {
            if (!isNeedkShip)
                flash = level_factory.createFlash(0, toolTransform, targetTransform, cashTransform, null, damage, vFire, sqR, 1, kShip, false);
            else
                flash = level_factory.createFlash(0, toolTransform, targetTransform, cashTransform, null, damage, vFire, sqR, 1, kShip, true);
        }
        else {
            // A held flash whose source is no longer toolTransform is treated as gone and
            // replaced.
            if (flash.GetComponent<flash_bullet>().from != toolTransform) {
                flash = null;
                if (!isNeedkShip)
                    flash = level_factory.createFlash(0, toolTransform, targetTransform, cashTransform, null, damage, vFire, sqR, 1, kShip, false);
                else
                    flash = level_factory.createFlash(0, toolTransform, targetTransform, cashTransform, null, damage, vFire, sqR, 1, kShip, true);
            }
        }

    }
}
