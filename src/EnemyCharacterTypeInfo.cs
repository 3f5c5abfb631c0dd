/*
 * Reads one enemy type's stats from a JSON row into a value type. The row mixes column formats:
 * some columns are read as JSON ints, while others are cast to string and parsed with Convert, so
 * those must arrive as numeric strings. Being a struct, each copy holds its own values. GetID
 * returns id as a long.
 */
using System;
using UnityEngine;

public struct EnemyCharacterTypeInfo : tBaseData
{
	public int id;

	public EnemyType type;

	public string name;

	public string code;

	public string character;

	public int level;

	public int maxLife;

	public int pow;

	public int hit;

	public int dodge;

	public float range;

	public int speed;

	public int number;

	public float angle;

	public int rate;

	public int armor;

	public int piercing;

	public int shield;

	public int specialAttack;

	public int normalAttack;

	public string passiveSkill;

	public float effect_ratio;

	public EnemyCharacterTypeInfo(LitJson.JsonData jsonEnemyCharacterTypeInfo)
	{
		this.id = jsonEnemyCharacterTypeInfo["id"].Int;
		this.level = jsonEnemyCharacterTypeInfo["level"].Int;
		// The type column is a numeric string cast straight to EnemyType without a range check. An
		// unmatched number becomes an unnamed enum value.
		this.type = (EnemyType)Convert.ToInt32((string)jsonEnemyCharacterTypeInfo["type"]);
		this.name = (string)jsonEnemyCharacterTypeInfo["name"];
		this.code = (string)jsonEnemyCharacterTypeInfo["code"];
		this.character = (string)jsonEnemyCharacterTypeInfo["character"];
		this.maxLife = jsonEnemyCharacterTypeInfo["maxlife"].Int;
		this.pow = Convert.ToInt32((string)jsonEnemyCharacterTypeInfo["pow"]);
		this.hit = Convert.ToInt32((string)jsonEnemyCharacterTypeInfo["hit"]);
		this.dodge = Convert.ToInt32((string)jsonEnemyCharacterTypeInfo["dodge"]);
		this.range = (float)Convert.ToDouble((string)jsonEnemyCharacterTypeInfo["range"]);
		this.speed = Convert.ToInt32((string)jsonEnemyCharacterTypeInfo["speed"]);
		this.number = Convert.ToInt32((string)jsonEnemyCharacterTypeInfo["number"]);
		this.angle = (float)Convert.ToDouble((string)jsonEnemyCharacterTypeInfo["angle"]);
		this.rate = Convert.ToInt32((string)jsonEnemyCharacterTypeInfo["rate"]);
		// armor, shield and the attack ids are real JSON ints, unlike pow, hit and the other
		// string-parsed stats above.
		this.armor = jsonEnemyCharacterTypeInfo["armor"].Int;
		// Stored from the "armor_piercing" column.
		this.piercing = jsonEnemyCharacterTypeInfo["armor_piercing"].Int;
		this.shield = jsonEnemyCharacterTypeInfo["shield"].Int;
		this.specialAttack = jsonEnemyCharacterTypeInfo["special_attack"].Int;
		this.normalAttack = jsonEnemyCharacterTypeInfo["normal_attack"].Int;
		this.passiveSkill = jsonEnemyCharacterTypeInfo["passive_skill"].String;
		this.effect_ratio = (float)Convert.ToDouble((string)jsonEnemyCharacterTypeInfo["effect_ratio"]);
	}

	public long GetID()
	{
		return (long)this.id;
	}
}
