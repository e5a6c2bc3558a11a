/*
 * A plain value holder for one gun's stats, filled through overloads that each write a different
 * subset of fields; fields an overload does not name keep their previous values, zero for a fresh
 * struct.
 */
using UnityEngine;

/// <summary>
/// Being a struct, calling set through a copy, such as a List indexer result, leaves the stored
/// value unchanged.
/// </summary>
public struct gun_parametrs
{
	public int type;
	public int level;
	public float radius;
	public float damage;
	public float vFire;
	public float vBullet;
	public int price;
	public int num;
	public float v;
	public float attackTime;
	public float expirience;
	public float kShip;

	#region set methods


	public void set(int type, int level, float radius, float damage,
	                float vFire, float vBullet, int price, float expirience, float kShip)
	{
		this.type = type;
		this.level = level;
		this.radius = radius;
		this.damage = damage;
		this.vFire = vFire;
		this.vBullet = vBullet;
		this.price = price;
		this.expirience = expirience;
		this.kShip = kShip;
	}

	public void set(int type, float radius, float damage, int price)
	{
		this.type = type;
		this.radius = radius;
		this.damage = damage;
		this.price = price;
	}
	public void set(int type, float v, float radius, float damage, float attackTime, int price)
	{
		this.type = type;
		this.v = v;
		this.radius = radius;
		this.damage = damage;
		this.attackTime = attackTime;
		this.price = price;
	}

	public void setWN(int type, int num, float v, float radius, float damage, float attackTime, int price)
	{
		this.type = type;
		this.num = num;
		this.v = v;
		this.radius = radius;
		this.damage = damage;
		this.attackTime = attackTime;
		this.price = price;
	}

	#endregion
}
