/*
 * Fires instant-hit shots. Each fire call restarts the cooldown and triggers either one gun in
 * turn or, when isOneTimeShoot is set, every gun. It then applies damage straight to the current
 * target and spawns an explosion when SetDamage returns true.
 */
using System.Collections.Generic;
using UnityEngine;

public class tower0_controller : tower_controller
{
	private void Awake()
	{
		// The gun rotation starts at the first gun.
		this.currentTool = 0;
	}

	/// <summary>
	/// At level 0 only, type 0 adds 3 and type 3 adds 1 to level_loader.needBangs[0]; other types
	/// and levels add nothing.
	/// </summary>
	public override void init(int type, int level)
	{
		base.init(type, level);
		if (level == 0)
		{
			if (type == 0)
			{
				level_loader.needBangs[0] += 3f;
			}
			if (type == 3)
			{
				level_loader.needBangs[0] += 1f;
			}
		}
	}

	protected override void fire()
	{
		// The cooldown is one fire period; for example, vFire 2 gives 0.5.
		this.timeShoot = 1f / this.vFire;
		if (!this.isOneTimeShoot)
		{
			this.guns[this.currentTool].Fire();
			// Round robin over the guns: with 3 guns the order is 0, 1, 2, 0.
			if (this.currentTool < this.guns.Count - 1)
			{
				this.currentTool++;
			}
			else
			{
				this.currentTool = 0;
			}
		}
		else
		{
			for (int i = 0; i < this.guns.Count; i++)
			{
				this.guns[i].Fire();
			}
		}
		// Experience always counts the unscaled damage; only the hit itself is multiplied by
		// kShip.
		if (!this.isNeedkShip)
		{
			this.CountExpirience(this.damage);
			if (this.targetController.SetDamage(this.damage))
			{
				level_factory.createBang(this.targetTransform.position, BangController.idMiniStart, BangController.idMidleStart, this.sizeBang);
			}
		}
		else
		{
			this.CountExpirience(this.damage);
			if (this.targetController.SetDamage(this.kShip * this.damage))
			{
				level_factory.createBang(this.targetTransform.position, BangController.idMiniStart, BangController.idMidleStart, this.sizeBang);
			}
		}
		for (int i = 0; i < this.effects.Count; i++)
		{
			if (this.effects[i] != null)
			{
				this.effects[i].SetActive(true);
			}
		}
	}

	public List<Tower_0_0_gun_controller> guns;

	private int currentTool;

	public float sizeBang;

	public bool isOneTimeShoot;
}
