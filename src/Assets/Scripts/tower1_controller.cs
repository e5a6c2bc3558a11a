/*
 * Launches rockets. Each fire call restarts the cooldown, fires one gun in turn and spawns a
 * rocket of kind 0 at that gun, passing it the target, damage, vBullet and kShip values. No damage
 * is applied here; the tower only counts experience.
 */
using System.Collections.Generic;
using UnityEngine;

public class tower1_controller : tower_controller
{
	public override void init(int type, int level)
	{
		base.init(type, level);
		// Rebuilt on every init with one entry per gun, in the same order, so createRocket can
		// index it with currentTool.
		this.gunsTransform = new List<Transform>();
		for (int i = 0; i < this.guns.Count; i++)
		{
			this.gunsTransform.Add(this.guns[i].transform);
		}
		// At level 0 this adds 3 to level_loader.needRockets[0].
		if (level == 0)
		{
			level_loader.needRockets[0] += 3f;
		}
	}

	private void Awake()
	{
		this.currentTool = 0;
	}

	protected override void fire()
	{
		this.timeShoot = 1f / this.vFire;
		this.guns[this.currentTool].Fire();
		// This must run before currentTool advances so the rocket starts at the gun that just
		// fired.
		this.createRocket();
		if (this.currentTool < this.guns.Count - 1)
		{
			this.currentTool++;
		}
		else
		{
			this.currentTool = 0;
		}
		for (int i = 0; i < this.effects.Count; i++)
		{
			if (this.effects[i] != null)
			{
				this.effects[i].SetActive(true);
			}
		}
		this.CountExpirience(this.damage);
	}

	private void createRocket()
	{
		level_factory.createRocket(0, this.gunsTransform[this.currentTool].position, this.cashTransform.rotation.eulerAngles.z, this.targetTransform, this.damage, this.vBullet, this.kShip, this.isNeedkShip, 1);
	}

	public List<Tower_0_0_gun_controller> guns;

	private List<Transform> gunsTransform;

	private int currentTool;
}
