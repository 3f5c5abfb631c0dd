/*
 * Holds baseline enemy stats as doubles, read directly from one JSON row. The piercing value comes
 * from the "armor_piercing" column.
 */
using LitJson;
using System;
using UnityEngine;

public struct EnemyStandardAttribute
{
	public double maxLife;

	public double pow;

	public double dodge;

	public double hit;

	public double piercing;

	public double armor;

	public double shield;

	public EnemyStandardAttribute(JsonData jsonData)
	{
		this.maxLife = jsonData["maxlife"].Double;
		this.pow = jsonData["pow"].Double;
		this.dodge = jsonData["dodge"].Double;
		this.hit = jsonData["hit"].Double;
		this.piercing = jsonData["armor_piercing"].Double;
		this.armor = jsonData["armor"].Double;
		this.shield = jsonData["shield"].Double;
	}
}
