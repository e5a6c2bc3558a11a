/*
 * Fires kind-1 rockets from several guns, each with its own cooldown, and aims the turret itself.
 * attackTarget drops targets that are out of range or inactive, turns toward the target, and fires
 * once within 3 degrees. fire sets the next cooldown before createRocket launches and advances the
 * gun. In salvo mode the guns fire one after another 0.15 s apart, with a full fire period before
 * the cycle restarts; with isOneShoot every gun fires together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class tower4_controller : tower_controller
{
	public override void init(int type, int level)
	{
		base.init(type, level);
		if (!this.isOneShoot)
		{
			this.minDeltaTimeShoot = 0.15f;
		}
		else
		{
			this.minDeltaTimeShoot = 0f;
		}
		this.gunsTransform = new List<Transform>();
		for (int i = 0; i < this.guns.Count; i++)
		{
			this.gunsTransform.Add(this.guns[i].transform);
		}
		this.currentTool = 0;
		// Adds one cooldown per gun, in gun order, each starting at zero so the first shot can go
		// at once.
		for (int i = 0; i < this.guns.Count; i++)
		{
			this.timeShootCur.Add(0f);
		}
		// At level 0, type 5 adds 5 and type 7 adds 3 to level_loader.needRockets[1].
		if (level == 0 && type == 5)
		{
			level_loader.needRockets[1] += 5f;
		}
		if (level == 0 && type == 7)
		{
			level_loader.needRockets[1] += 3f;
		}
		this.koefFirstSearch = 0.8f;
	}

	public override void setParameters(Quaternion rotation, Vector3 pos, float r, float damage, float vFire, float vBullet, int price, int starsCurrent, int levelXpDamage, int levelXpSpeed, float expirience, float kShip)
	{
		base.setParameters(rotation, pos, r, damage, vFire, vBullet, price, starsCurrent, levelXpDamage, levelXpSpeed, expirience, kShip);
	}

	/// <summary>
	/// Replaces the single base cooldown with per-gun timers. Only positive timers are decreased,
	/// so each one stops at its first value at or below zero.
	/// </summary>
	protected override void timeShootUpdate()
	{
		for (int i = 0; i < this.guns.Count; i++)
		{
			if (this.timeShootCur[i] > 0f)
			{
				this.timeShootCur[i] -= Time.deltaTime;
			}
		}
	}

	protected override void fire()
	{
		if (!this.isOneShoot)
		{
			// Sets the cooldown of the gun that fires next, before createRocket advances
			// currentTool. Example with 3 guns and vFire 0.5: gun 0 fires and gun 1 waits 0.15;
			// gun 1 fires and gun 2 waits 0.15; gun 2 fires and gun 0 waits 2.
			if (this.currentTool + 1 == this.guns.Count)
			{
				this.timeShootCur[0] = 1f / this.vFire;
			}
			else
			{
				this.timeShootCur[this.currentTool + 1] = this.minDeltaTimeShoot;
			}
		}
		else
		{
			// In one-shoot mode only gun 0's timer is used, holding one full fire period.
			this.timeShootCur[0] = 1f / this.vFire;
		}
		for (int i = 0; i < this.effects.Count; i++)
		{
			if (this.effects[i] != null)
			{
				this.effects[i].SetActive(true);
			}
		}
		this.createRocket();
	}

	protected override void attackTarget()
	{
		// Compares squared distances against sqR, so no square root is needed.
		if ((this.cashTransform.position - this.targetTransform.position).sqrMagnitude > this.sqR || !this.targetGameObject.activeSelf)
		{
			this.targetTransform = null;
			this.searchTarget();
			return;
		}
		// Gets the angle to the target in degrees and shifts it into 0 to 360 to match
		// eulerAngles.z.
		float targetAng = Mathf.Atan2(this.targetTransform.position.y - this.cashTransform.position.y, this.targetTransform.position.x - this.cashTransform.position.x) * Mathf.Rad2Deg;
		if (targetAng < 0f)
		{
			targetAng += 360f;
		}
		// Turns at rotateSpeed degrees per second while more than 3 degrees off, then snaps
		// exactly onto the target.
		if (Mathf.Abs(this.cashTransform.eulerAngles.z - targetAng) > 3f)
		{
			this.cashTransform.rotation = Quaternion.RotateTowards(this.cashTransform.rotation, Quaternion.Euler(0f, 0f, targetAng), this.rotateSpeed * Time.deltaTime);
		}
		else
		{
			this.cashTransform.rotation = Quaternion.Euler(0f, 0f, targetAng);
		}
		if (!this.isOneShoot)
		{
			if (this.timeShootCur[this.currentTool] <= 0f && Mathf.Abs(this.cashTransform.eulerAngles.z - targetAng) < 3f)
			{
				this.fire();
				return;
			}
		}
		else if (this.timeShootCur[0] <= 0f && Mathf.Abs(this.cashTransform.eulerAngles.z - targetAng) < 3f)
		{
			this.fire();
		}
	}

	private void createRocket()
	{
		if (!this.isOneShoot)
		{
			// Experience is counted per rocket: once per salvo shot, or once per gun in one-shoot
			// mode.
			this.CountExpirience(this.damage);
			this.guns[this.currentTool].Fire();
			level_factory.createRocket(1, this.gunsTransform[this.currentTool].position, this.cashTransform.rotation.eulerAngles.z, this.targetTransform, this.damage, this.vBullet, this.kShip, this.isNeedkShip, 1);
			if (this.currentTool < this.guns.Count - 1)
			{
				this.currentTool++;
				return;
			}
			this.currentTool = 0;
			return;
		}
		else
		{
			for (int i = 0; i < this.guns.Count; i++)
			{
				this.CountExpirience(this.damage);
				this.guns[i].Fire();
				level_factory.createRocket(1, this.gunsTransform[i].position, this.cashTransform.rotation.eulerAngles.z, this.targetTransform, this.damage, this.vBullet, this.kShip, this.isNeedkShip, 1);
			}
		}
	}

	public override float getDamageAmount()
	{
		// Scaled by gun count; for example, damage 10, maxDamage 100 and 4 guns give 0.4.
		return this.damage / this.maxDamage * (float)this.guns.Count;
	}

	public override float getDamage0Amount()
	{
		return this.damage0 / this.maxDamage * (float)this.guns.Count;
	}

	public override float getDamageUpdateAmount()
	{
		if (this.level + 1 < level_loader.towerParametrs[this.type].Count)
		{
			// The division and the multiplication by guns.Count cancel, so this is next-level
			// damage with the xp bonus over maxDamage. It returns 0 at the last level.
			return level_loader.towerParametrs[this.type][this.level + 1].damage / (float)this.guns.Count * (1f + this.percentIncreaseForOneXpUpdate * (float)this.levelXpDamage / 100f) / this.maxDamage * (float)this.guns.Count;
		}
		return 0f;
	}

	public List<Tower_0_0_gun_controller> guns;

	private List<Transform> gunsTransform;

	private int currentTool;

	private float minDeltaTimeShoot;

	public bool isOneShoot;

	private List<float> timeShootCur = new List<float>();
}
