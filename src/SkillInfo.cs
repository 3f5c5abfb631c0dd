/// <summary>
/// Holds one skill's settings and derives its behaviour from where its SkillType falls in the enum
/// order. Values below gunNormal are buffs or debuffs, split at powDebuff, and the ranges
/// powBuff..armorBuffDistance and powDebuff..moveDebuffDistance count as global. maxActivateTime
/// checks buffs first, then debuffs, then all other types; within buffs the global check returns 10
/// before any type-specific check. The three AimAttack types get at most 25 and at least 5.
/// CanTriggerAtDay excludes Flare and the numeric blocks 31–60, 131–160, 231–260 and 331–360, while
/// CanTriggerAtNight always returns true. GetConditionType folds the day, night, target and self
/// variants onto one condition and falls back to critBuff for any type it does not list.
/// </summary>
public class SkillInfo
{
	public int maxActivateTime
	{
		get
		{
			if (this.IsBuff())
			{
				if (this.IsGlobalBuffOrDebuff())
				{
					return 10;
				}
				if (this.type == SkillType.Invincible || this.type == SkillType.dodgeBuffSelf)
				{
					return 15;
				}
				if (this.type == SkillType.hitBuffSelf || this.type == SkillType.critBuffSelf)
				{
					return 10;
				}
				return 20;
			}
			else
			{
				if (this.IsDebuff())
				{
					if (this.type == SkillType.speedDebuff || this.type == SkillType.targetspeedDebuff)
					{
						return 1;
					}
					if (this.type == SkillType.targetpowDebuff)
					{
						return 15;
					}
					return 10;
				}
				else
				{
					if (this.type == SkillType.Smoke)
					{
						return 1;
					}
					if (this.type == SkillType.Flare)
					{
						return 10;
					}
					if (this.type == SkillType.AimAttackNearTarge || this.type == SkillType.AimAttackDistanceTarge || this.type == SkillType.AimAttackSpecificTarge)
					{
						return 25;
					}
					return 20;
				}
			}
		}
	}

	public int minActivateTime
	{
		get
		{
			if (this.type == SkillType.AimAttackNearTarge || this.type == SkillType.AimAttackDistanceTarge || this.type == SkillType.AimAttackSpecificTarge)
			{
				return 5;
			}
			if (this.type == SkillType.dodgeBuffSelf || this.type == SkillType.SuperInvincible)
			{
				return 3;
			}
			return 0;
		}
	}

	public bool CanTriggerAtDay()
	{
		int value = (int)this.type;
		return this.type != SkillType.Flare && (value < 31 || value > 60) && (value < 131 || value > 160) && (value < 331 || value > 360) && (value < 231 || value > 260);
	}

	public bool CanTriggerAtNight()
	{
		return true;
	}

	public bool IsBuffOrDebuff()
	{
		return this.type < SkillType.gunNormal;
	}

	public bool IsBuff()
	{
		return this.type < SkillType.powDebuff;
	}

	public bool IsDebuff()
	{
		return this.type >= SkillType.powDebuff && this.type < SkillType.gunNormal;
	}

	public bool IsGlobalBuffOrDebuff()
	{
		return (this.type >= SkillType.powBuff && this.type <= SkillType.armorBuffDistance) || (this.type >= SkillType.powDebuff && this.type <= SkillType.moveDebuffDistance);
	}

	public CharacterConditionType GetConditionType()
	{
		switch (this.type)
		{
		case SkillType.powBuff:
		case SkillType.nightpowBuff:
		case SkillType.powBuffSelf:
		case SkillType.nightpowBuffSelf:
			return CharacterConditionType.powBuff;
		case SkillType.rateBuff:
		case SkillType.nightrateBuff:
		case SkillType.rateBuffSelf:
		case SkillType.nightrateBuffSelf:
			return CharacterConditionType.rateBuff;
		case SkillType.hitBuff:
		case SkillType.nighthitBuff:
		case SkillType.hitBuffSelf:
		case SkillType.nighthitBuffSelf:
			return CharacterConditionType.hitBuff;
		case SkillType.dodgeBuff:
		case SkillType.nightdodgeBuff:
		case SkillType.dodgeBuffSelf:
		case SkillType.nightdodgeBuffSelf:
			return CharacterConditionType.dodgeBuff;
		case SkillType.critBuff:
		case SkillType.nightcritBuff:
		case SkillType.critBuffSelf:
		case SkillType.nightcritBuffSelf:
			return CharacterConditionType.critBuff;
		case SkillType.powDebuff:
		case SkillType.nightpowDebuff:
		case SkillType.targetpowDebuff:
		case SkillType.nighttargetpowDebuff:
			return CharacterConditionType.powDebuff;
		case SkillType.rateDebuff:
		case SkillType.nightrateDebuff:
		case SkillType.targetrateDebuff:
		case SkillType.nighttargetrateDebuff:
			return CharacterConditionType.rateDebuff;
		case SkillType.hitDebuff:
		case SkillType.nighthitDebuff:
		case SkillType.targethitDebuff:
		case SkillType.nighttargethitDebuff:
			return CharacterConditionType.hitDebuff;
		case SkillType.dodgeDebuff:
		case SkillType.nightdodgeDebuff:
		case SkillType.targetdodgeDebuff:
		case SkillType.nighttargetdodgeDebuff:
			return CharacterConditionType.dodgeDebuff;
		case SkillType.speedDebuff:
		case SkillType.nightspeedDebuff:
		case SkillType.targetspeedDebuff:
		case SkillType.nighttargetspeedDebuff:
			return CharacterConditionType.moveDebuff;
		case SkillType.Flashbomb:
			return CharacterConditionType.blindDebuff;
		case SkillType.Invincible:
			return CharacterConditionType.skillInvincible;
		case SkillType.SuperInvincible:
			return CharacterConditionType.damagedInvincible;
		case SkillType.comboBuff:
		case SkillType.nightcomboBuff:
		case SkillType.comboBuffSelf:
		case SkillType.nightcomboBuffSelf:
			return CharacterConditionType.combo;
		}
		return CharacterConditionType.critBuff;
	}

	public int id;

	public string name;

	public SkillType type;

	public float probability;

	public float effect1;

	public float effect2;

	public float effect3;

	public float effect4;

	public float growth;

	public int growthType;
}
