/*
 * An unguided area-damage rocket: it flies straight along the heading given at launch toward a
 * point scattered around the target, and explodes once it starts moving away from that point,
 * damaging enemies within rDamage of it.
 */
using UnityEngine;

public class rocket1_controller : rocket_controller
{
	public float rDamage;
	public float rPogreshnost;
	private Vector3 positionTarget;
	private float distCollideTarget;
	private float distPrev = Mathf.Pow(1000, 2);

	#region base methods
	public override void Init(int type)
	{
		base.Init(type);
	}
	public override void Refresh(Vector3 pos, float ang, Transform newTarget, float damage, float v0, float kShip, bool isNeedkShip, int horizontalDirection)
	{
		base.Refresh(pos, ang, newTarget, damage, v0, kShip, isNeedkShip, horizontalDirection);
		// The aim point is offset on x and y independently by up to rPogreshnost, so it falls
		// anywhere in a square around the target, not a circle.
		positionTarget = newTarget.position + new Vector3(UnityEngine.Random.Range(-1f, 1f) * rPogreshnost,
		                                                  UnityEngine.Random.Range(-1f, 1f) * rPogreshnost);
	}

	void Update()
	{
		if (GameParametrs.ISPLAY)
		{
			collideTarget();
			cashTransform.Translate(v * Time.deltaTime, 0, 0);
		}
	}


	protected override void bang(enemies_controller enemy)
	{

		level_factory.createBang(cashTransform.position, BangController.idMidleStart, BangController.idBigStart, 60);
		multiDamage(cashTransform.position, rDamage, damage);
		// Reset so the next launch of this pooled rocket begins with a large previous distance.
		distPrev = Mathf.Pow(2000, 2);
		base.gameObject.GetComponent<time_life>().refresh();
		base.gameObject.SetActive(false);
	}

	protected override void collideTarget()
	{


		// Closest approach is tracked only inside the distCollideRoot square; the rocket explodes
		// on the first frame the squared distance grows, that is, just after passing the aim
		// point.
		if (Mathf.Abs(positionTarget.x - cashTransform.position.x) < distCollideRoot)
		{
			if (Mathf.Abs(positionTarget.y - cashTransform.position.y) < distCollideRoot)
			{
				distCollideTarget = (cashTransform.position - positionTarget).sqrMagnitude;
				if (distPrev < distCollideTarget)
				{
					bang(null);
				}
				else
				{
					distPrev = distCollideTarget;
				}

			}
		}
	}

	#endregion
}
