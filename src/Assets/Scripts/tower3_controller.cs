/*
 * Damages every tank and ship inside a triangle in front of the turret on each fire call, and also
 * calls returnAgility on them. setParameters builds the triangle and radii, which fire turns with
 * the turret. fire, Update and AfterLostTarget share isTrueFire, isNeedAfterFire and a 0.5 s grace
 * timer that keeps the tower firing after the target is lost. The damage dealt per call is scaled
 * by elapsed shot time, and the summed amount feeds CountExpirience.
 */
using System;
using UnityEngine;

public class tower3_controller : tower_controller
{
	protected override void SetWarParametrsWithAbility()
	{
	}

	/// <summary>
	/// Only the Damage bonus does anything, doubling damage; other bonuses are ignored.
	/// </summary>
	public override void ActivateBonus(tower_controller.Bonuses bonus)
	{
		if (bonus == tower_controller.Bonuses.Damage)
		{
			this.damage *= 2f;
		}
	}

	/// <summary>
	/// Returns a fraction of maxDamage; for example, damage 40 with maxDamage 160 gives 0.25.
	/// </summary>
	public override float getDamageAmount()
	{
		return this.damage / this.maxDamage;
	}

	public override float getDamage0Amount()
	{
		return this.damage0 / this.maxDamage;
	}

	/// <summary>
	/// Returns next level's base damage with the xp bonus, as a fraction of maxDamage. For example,
	/// damage 50, percent 10 and levelXpDamage 3 give 50 × 1.3 = 65, and maxDamage 130 then gives
	/// 0.5. At the last level it returns 0.
	/// </summary>
	public override float getDamageUpdateAmount()
	{
		if (this.level + 1 < level_loader.towerParametrs[this.type].Count)
		{
			return level_loader.towerParametrs[this.type][this.level + 1].damage * (1f + this.percentIncreaseForOneXpUpdate * (float)this.levelXpDamage / 100f) / this.maxDamage;
		}
		return 0f;
	}

	public override void init(int type, int level)
	{
		base.init(type, level);
		// Both values are set after base.init, so they are the ones in effect once init returns.
		this.isOnlyDamageXpUpdate = true;
		this.koefFirstSearch = 0.7f;
	}

	public override void setParameters(Quaternion rotation, Vector3 pos, float r, float damage, float vFire, float vBullet, int price, int starsCurrent, int levelXpDamage, int levelXpSpeed, float expirience, float kShip)
	{
		base.setParameters(rotation, pos, r, damage, vFire, vBullet, price, starsCurrent, levelXpDamage, levelXpSpeed, expirience, kShip);
		// The emitter time is 0.8 of the range; for example, r 200 gives 160.
		this.fireEmitter.SetTime(r * 0.8f);
		// Tank triangle: the apex sits backOffset units behind the tower, with far corners r +
		// backOffset from the apex at 12 degrees each side. Ship corners are 1.5 times farther out
		// at 18 degrees. For example, r 200 gives tank corners 280 units out, ship corners 420
		// units out, and rShip 240.
		float halfAngle = 12f;
		float backOffset = 80f;
		float shipScale = 1.5f;
		// Records the facing at setup; fire turns the base points by the rotation made since then.
		this.startAng = this.cashTransform.eulerAngles.z;
		this.rShip = r * 1.2f;
		// Rotating (-80, 0) by the tower's rotation puts the apex directly behind its facing.
		this.point_0_Base = this.RotatePointAroundPivot(new Vector3(-backOffset, 0f) + this.cashTransform.position, this.cashTransform.position, Quaternion.Euler(this.cashTransform.eulerAngles));
		this.point_1_Base = this.RotatePointAroundPivot(new Vector3(r + backOffset, 0f) + this.point_0_Base, this.point_0_Base, Quaternion.Euler(this.cashTransform.eulerAngles.x, this.cashTransform.eulerAngles.y, this.cashTransform.eulerAngles.z - halfAngle));
		this.point_2_Base = this.RotatePointAroundPivot(new Vector3(r + backOffset, 0f) + this.point_0_Base, this.point_0_Base, Quaternion.Euler(this.cashTransform.eulerAngles.x, this.cashTransform.eulerAngles.y, this.cashTransform.eulerAngles.z + halfAngle));
		// Ship corners are only built when the tower covers ship roads.
		if (this.shipOrder.Count > 0)
		{
			this.point_0_Ship_Base = this.RotatePointAroundPivot(new Vector3(-backOffset, 0f) + this.cashTransform.position, this.cashTransform.position, Quaternion.Euler(this.cashTransform.eulerAngles));
			this.point_1_Ship_Base = this.RotatePointAroundPivot(new Vector3((r + backOffset) * shipScale, 0f) + this.point_0_Ship_Base, this.point_0_Ship_Base, Quaternion.Euler(this.cashTransform.eulerAngles.x, this.cashTransform.eulerAngles.y, this.cashTransform.eulerAngles.z - halfAngle * shipScale));
			this.point_2_Ship_Base = this.RotatePointAroundPivot(new Vector3((r + backOffset) * shipScale, 0f) + this.point_0_Ship_Base, this.point_0_Ship_Base, Quaternion.Euler(this.cashTransform.eulerAngles.x, this.cashTransform.eulerAngles.y, this.cashTransform.eulerAngles.z + halfAngle * shipScale));
		}
		this.isNeedAfterFire = false;
	}

	/// <summary>
	/// Rotates a point about a pivot by rotating the offset point minus pivot and adding the pivot
	/// back.
	/// </summary>
	public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Quaternion angles)
	{
		this.dirRotatePointAroundPivot = point - pivot;
		this.dirRotatePointAroundPivot = angles * this.dirRotatePointAroundPivot;
		return this.dirRotatePointAroundPivot + pivot;
	}

	/// <summary>
	/// Point-in-triangle test by cross-product signs for the three edges; inside means all agree.
	/// Mathf.Sign gives 1 for zero, so points on an edge count as the positive side.
	/// </summary>
	private bool IsColide(Vector3 P1, Vector3 P2, Vector3 P3, Vector3 PTest)
	{
		this.a = Mathf.Sign((P1.x - PTest.x) * (P2.y - P1.y) - (P2.x - P1.x) * (P1.y - PTest.y));
		this.b = Mathf.Sign((P2.x - PTest.x) * (P3.y - P2.y) - (P3.x - P2.x) * (P2.y - PTest.y));
		this.c = Mathf.Sign((P3.x - PTest.x) * (P1.y - P3.y) - (P1.x - P3.x) * (P3.y - PTest.y));
		return (this.a >= 0f && this.b >= 0f && this.c >= 0f) || (this.a <= 0f && this.b <= 0f && this.c <= 0f);
	}

	protected override void searchTarget()
	{
		// Stops emission while searching; fire turns it back on.
		this.fireEmitter.isEmit = false;
		base.searchTarget();
	}

	protected override void fire()
	{
		// Firing again while already emitting at a live target arms the grace period with a full
		// timer.
		if (this.fireEmitter.isEmit && this.targetController != null)
		{
			this.isNeedAfterFire = true;
			this.timeFireAfterLostCurrent = this.timeFireAfterLost0;
		}
		// Marks that fire ran this frame so AfterLostTarget refills the timer.
		this.isTrueFire = true;
		if (!this.fireEmitter.gameObject.activeSelf)
		{
			this.fireEmitter.gameObject.SetActive(true);
		}
		this.fireEmitter.isEmit = true;
		for (int i = 0; i < this.effects.Count; i++)
		{
			if (this.effects[i] != null)
			{
				this.effects[i].SetActive(true);
			}
		}
		// Turns the setup-time triangle about the tower by current z minus startAng so it tracks
		// the turret.
		this.point_0_Rotate = this.RotatePointAroundPivot(this.point_0_Base, this.cashTransform.position, Quaternion.Euler(this.cashTransform.eulerAngles.x, this.cashTransform.eulerAngles.y, this.cashTransform.eulerAngles.z - this.startAng));
		this.point_1_Rotate = this.RotatePointAroundPivot(this.point_1_Base, this.cashTransform.position, Quaternion.Euler(this.cashTransform.eulerAngles.x, this.cashTransform.eulerAngles.y, this.cashTransform.eulerAngles.z - this.startAng));
		this.point_2_Rotate = this.RotatePointAroundPivot(this.point_2_Base, this.cashTransform.position, Quaternion.Euler(this.cashTransform.eulerAngles.x, this.cashTransform.eulerAngles.y, this.cashTransform.eulerAngles.z - this.startAng));
		// Ship corners are refreshed only while at least one ship exists.
		if (this.shipOrder.Count > 0 && ship_controller.currentShips.Count > 0)
		{
			this.point_0_Ship_Rotate = this.RotatePointAroundPivot(this.point_0_Ship_Base, this.cashTransform.position, Quaternion.Euler(this.cashTransform.eulerAngles.x, this.cashTransform.eulerAngles.y, this.cashTransform.eulerAngles.z - this.startAng));
			this.point_1_Ship_Rotate = this.RotatePointAroundPivot(this.point_1_Ship_Base, this.cashTransform.position, Quaternion.Euler(this.cashTransform.eulerAngles.x, this.cashTransform.eulerAngles.y, this.cashTransform.eulerAngles.z - this.startAng));
			this.point_2_Ship_Rotate = this.RotatePointAroundPivot(this.point_2_Ship_Base, this.cashTransform.position, Quaternion.Euler(this.cashTransform.eulerAngles.x, this.cashTransform.eulerAngles.y, this.cashTransform.eulerAngles.z - this.startAng));
		}
		// Accumulates the damage dealt in this call, used only for experience.
		float dealtDamage = 0f;
		for (int i = 0; i < this.roadOrder.Count; i++)
		{
			// Tanks are read per road in roadOrder, with x as the road index, from the end of each
			// list, skipping null entries.
			for (int j = tank_controller.currentRoadTanks[(int)this.roadOrder[i].x].Count - 1; j >= 0; j--)
			{
				if (tank_controller.currentRoadTanks[(int)this.roadOrder[i].x][j] != null)
				{
					this.currentEnemies = tank_controller.currentRoadTanks[(int)this.roadOrder[i].x][j];
					// Tanks must lie inside a square of half-side r before the triangle test runs.
					if (Mathf.Abs(this.currentEnemies.position.x - this.cashTransform.position.x) < this.r && Mathf.Abs(this.currentEnemies.position.y - this.cashTransform.position.y) < this.r && this.IsColide(this.point_0_Rotate, this.point_1_Rotate, this.point_2_Rotate, this.currentEnemies.position))
					{
						this.currentEnemiesController = this.currentEnemies.GetComponent<enemies_controller>();
						// Both effects scale with elapsed time, 1/vFire minus timeShoot. For
						// example, vFire 2 with timeShoot -0.1 gives 0.6, so returnAgility
						// receives 48 and damage 10 deals 6.
						this.currentEnemiesController.returnAgility(80f * (1f / this.vFire - this.timeShoot));
						this.currentEnemiesController.SetDamage(this.damage * (1f / this.vFire - this.timeShoot));
						dealtDamage += this.damage * (1f / this.vFire - this.timeShoot);
					}
				}
			}
		}
		for (int i = 0; i < this.shipOrder.Count; i++)
		{
			for (int j = ship_controller.currentRoadShips[(int)this.shipOrder[i].x].Count - 1; j >= 0; j--)
			{
				if (ship_controller.currentRoadShips[(int)this.shipOrder[i].x][j] != null)
				{
					this.currentEnemies = ship_controller.currentRoadShips[(int)this.shipOrder[i].x][j];
					// Ships use the rShip square and the ship triangle; their hit is multiplied by
					// kShip.
					if (Mathf.Abs(this.currentEnemies.position.x - this.cashTransform.position.x) < this.rShip && Mathf.Abs(this.currentEnemies.position.y - this.cashTransform.position.y) < this.rShip && this.IsColide(this.point_0_Ship_Rotate, this.point_1_Ship_Rotate, this.point_2_Ship_Rotate, this.currentEnemies.position))
					{
						this.currentEnemiesController = this.currentEnemies.GetComponent<enemies_controller>();
						this.currentEnemiesController.returnAgility(80f * (1f / this.vFire - this.timeShoot));
						this.currentEnemiesController.SetDamage(this.kShip * this.damage * (1f / this.vFire - this.timeShoot));
						// Adds the amount without kShip, the same as for tanks.
						dealtDamage += this.damage * (1f / this.vFire - this.timeShoot);
					}
				}
			}
		}
		// With no enemy inside the cone, this passes 0.
		this.CountExpirience(dealtDamage);
		// The cooldown restarts only after the hit loops, which read the old timeShoot.
		this.timeShoot = 1f / this.vFire;
	}

	protected override void Update()
	{
		if (GameParametrs.ISPLAY)
		{
			// Cleared before base.Update so it stays true only if fire ran this frame.
			this.isTrueFire = false;
			base.Update();
			this.AfterLostTarget();
			return;
		}
		// Outside play, only OnMouseDownNoCollider runs.
		this.OnMouseDownNoCollider();
	}

	/// <summary>
	/// While armed and fire has not run this frame, it drains the grace timer and calls fire each
	/// time timeShoot is below zero. Once the timer runs out, it disarms and refills. A frame in
	/// which fire ran just refills the timer.
	/// </summary>
	private void AfterLostTarget()
	{
		if (this.isNeedAfterFire)
		{
			if (!this.isTrueFire)
			{
				this.timeFireAfterLostCurrent -= Time.deltaTime;
				if (this.timeFireAfterLostCurrent < 0f)
				{
					this.isNeedAfterFire = false;
					this.timeFireAfterLostCurrent = this.timeFireAfterLost0;
					return;
				}
				if (this.timeShoot < 0f)
				{
					this.fire();
					return;
				}
			}
			else
			{
				this.timeFireAfterLostCurrent = this.timeFireAfterLost0;
			}
		}
	}

	public MyEmitter fireEmitter;

	private Vector3 point_1_Base;

	private Vector3 point_2_Base;

	private Vector3 point_0_Base;

	private Vector3 point_1_Rotate;

	private Vector3 point_2_Rotate;

	private Vector3 point_0_Rotate;

	private Vector3 point_1_Ship_Base;

	private Vector3 point_2_Ship_Base;

	private Vector3 point_0_Ship_Base;

	private Vector3 point_1_Ship_Rotate;

	private Vector3 point_2_Ship_Rotate;

	private Vector3 point_0_Ship_Rotate;

	private GameObject trail1;

	private GameObject trail2;

	private GameObject trail3;

	private float startAng;

	private float rShip;

	private Vector3 dirRotatePointAroundPivot;

	private Transform currentEnemies;

	private enemies_controller currentEnemiesController;

	private float a;

	private float b;

	private float c;

	/// <summary>
	/// The grace period in seconds after the target is lost.
	/// </summary>
	private float timeFireAfterLost0 = 0.5f;

	private float timeFireAfterLostCurrent;

	private bool isNeedAfterFire;

	private bool isTrueFire;
}
