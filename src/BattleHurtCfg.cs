/*
 * Maps one JSON row of hit settings onto fields. Most numeric columns arrive as strings and go
 * through SkillUtils.ConvertToPoolSign, while ids, flags and trigger values are read directly.
 * GetID exposes id as a long.
 */
using GF.Battle;
using LitJson;
using System;
using System.Runtime.CompilerServices;

public class BattleHurtCfg : tBaseData
{
	public int id;

	public string description;

	public int damageRatio;

	public int extraDamage;

	public int buffID;

	public int buffRate;

	public int harmDelay;

	public int targetMove;

	public int beatBackPercent;

	public bool isCriticalHit;

	public int criticalHitRate;

	public float floatWide;

	public bool isFormHurt;

	public bool isMiss;

	public bool isArmor;

	public int triggerCreationId;

	public int triggerCreationDelay;

	public BattleHurtCfg(LitJson.JsonData jsonData)
	{
		this.id = jsonData["id"].Int;
		this.description = jsonData["description"].String;
		// The damage, buff-rate, delay, move, knockback and crit-rate columns are read with
		// .String and passed to ConvertToPoolSign, rather than read as plain ints.
		this.damageRatio = SkillUtils.ConvertToPoolSign(jsonData["damage_ratio"].String);
		this.extraDamage = SkillUtils.ConvertToPoolSign(jsonData["extra_damage"].String);
		this.buffID = jsonData["buff_id"].Int;
		this.buffRate = SkillUtils.ConvertToPoolSign(jsonData["buff_rate"].String);
		this.harmDelay = SkillUtils.ConvertToPoolSign(jsonData["harm_delay"].String);
		this.targetMove = SkillUtils.ConvertToPoolSign(jsonData["target_move"].String);
		this.beatBackPercent = SkillUtils.ConvertToPoolSign(jsonData["beat_back_percent"].String);
		this.isCriticalHit = jsonData["is_critical_hit"].Bool;
		this.criticalHitRate = SkillUtils.ConvertToPoolSign(jsonData["critical_hit_rate"].String);
		// The stored value is the JSON number scaled by 0.01, so 15 becomes 0.15f. The double is
		// narrowed to float before the multiply.
		this.floatWide = (float)jsonData["float_wide"].Double * 0.01f;
		this.isFormHurt = jsonData["is_form_hurt"].Bool;
		this.isMiss = jsonData["is_miss"].Bool;
		this.isArmor = jsonData["is_armor"].Bool;
		this.triggerCreationId = jsonData["trigger_creation_id"].Int;
		this.triggerCreationDelay = jsonData["trigger_creation_delay"].Int;
	}

	public long GetID()
	{
		return (long)this.id;
	}
}
