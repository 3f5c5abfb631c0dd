/*
 * Holds one team's characters under this transform and applies area damage or buffs to them. Both
 * Cast methods first call UpdateTargetsInRAnge, which refills the shared mResInRange list with
 * each character whose own position, or any member's position, lies inside a circle or rectangle
 * around a point on the x–z plane. Each character in that list is then hurt or given a new
 * condition. Removing a friendly character makes the battle controller update army speed.
 */
using BRIRETO.Battle;
using System.Collections.Generic;
using UnityEngine;
using GF.Battle;

public class BattleFieldTeamHolder : MonoBehaviour
{
	private const float UNIT_RADIUS = 0.4f; //单位占用面积是半径0.4的圆

	public List<BattleCharacterController> listCharacter;
	/// <summary>
	/// Scratch list reused by every area query; it is cleared and refilled on each call, so results
	/// must be consumed before the next query.
	/// </summary>
	private List<BattleCharacterController> mResInRange;

	public void Remove(BattleCharacterController rm)
	{
		listCharacter.Remove(rm);

		if(rm.isFriendly)
			BattleController.Instance.UpdateArmySpeed();
	}

	public void Add(BattleCharacterController character)
	{
		// With worldPositionStays false the character keeps its local position values, which are
		// now measured from this holder.
		character.transform.SetParent(transform, false);
		character.transform.eulerAngles = new Vector3(0, 0, 0);
			
		listCharacter.Add(character);
	}

	private void UpdateTargetsInRAnge(Vector3 pos, BattleSkillCfg skillCfg, BattleCreationCfg createCfg)
	{
		if (null == mResInRange)
			mResInRange = new List<BattleCharacterController>();
		else
			mResInRange.Clear();
		// Area types other than circle and rectangle add no targets, so the list stays empty.
		switch ((gsEffect.enumAffectArea)createCfg.effectArea)
		{
		case gsEffect.enumAffectArea.eCircle: {
			float radius = SkillUtils.GetSkillPoolValue(skillCfg, createCfg.effectParam1);
			
			for(int i = 0; i < listCharacter.Count; ++i)
			{
				BattleCharacterController character = listCharacter[i];
				// Only x and z are compared, and the unit radius pads the circle: with radius 2, a
				// center up to 2.4 away counts.
				if(Vector2.Distance(new Vector2(character.transform.position.x, character.transform.position.z), new Vector2(pos.x, pos.z)) <= radius + UNIT_RADIUS) {
					mResInRange.Add(character);
				} else {
					// When the character's own position misses, one member inside is enough; the
					// break keeps the character from being added twice.
					for (int j = 0; j < character.listMember.Count; ++j)
					{
						if(Vector2.Distance(new Vector2(character.listMember[j].transform.position.x, character.listMember[j].transform.position.z), new Vector2(pos.x, pos.z)) <= radius + UNIT_RADIUS) {
							mResInRange.Add(character);
							break;
						}
					}
				}
			}
		}
			break;
		case gsEffect.enumAffectArea.eRect: {
			float w = SkillUtils.GetSkillPoolValue(skillCfg, createCfg.effectParam1);
			float h = SkillUtils.GetSkillPoolValue(skillCfg, createCfg.effectParam2);
			// The rectangle is centered on pos, with width along x and height along z, for example
			// w 4 and h 2 at x 10, z 5 cover x 8 to 12 and z 4 to 6; unlike the circle it gets no
			// unit radius padding.
			Rect rect = new Rect(pos.x - w * 0.5f, pos.z - h * 0.5f, w, h);
			
			for(int i = 0; i < listCharacter.Count; ++i)
			{
				BattleCharacterController character = listCharacter[i];
				if(rect.Contains(new Vector2(character.transform.position.x, character.transform.position.z))) {
					mResInRange.Add(character);
				} else {
					for (int j = 0; j < character.listMember.Count; ++j)
					{
						if(rect.Contains(new Vector2(character.listMember[j].transform.position.x, character.listMember[j].transform.position.z))) {
							mResInRange.Add(character);
							break;
						}	
					}
				}
			}
		}
			break;
		}
	}

	public void CastAoeDamage(int damage, Vector3 damageSourcePosition, 
	                          BattleSkillCfg skillCfg, BattleCreationCfg createCfg, bool isCrit = false, bool isAoe = false)
	{
		// After the battle ends, nothing is hurt and the target list is not refreshed.
		if (BattleController.Instance.isBattleFinished)
		{
			return;
		}
		UpdateTargetsInRAnge(damageSourcePosition, skillCfg, createCfg);
		
		
		float radius = SkillUtils.GetSkillPoolValue(skillCfg, createCfg.effectParam1);
		
		for(int i = 0; i < mResInRange.Count; ++i)
		{
			// The crit argument is true for any skill that is not a common skill, whatever isCrit
			// says.
			mResInRange[i].Hurted(
				damage, isAoe, 
				isCrit || !skillCfg.IsCommonSkill(),
				false, 
				ArmorDefenseType.All_None); //暂时不考底层掩体
		}
		
	}

	public void CastAoeBuffDebuff(Vector3 debuffSourcePosition, 
	                              BattleSkillCfg skillCfg, BattleBuffCfg buffCfg, BattleCreationCfg createCfg)
	{
		UpdateTargetsInRAnge(debuffSourcePosition, skillCfg, createCfg);
		
		float radius = SkillUtils.GetSkillPoolValue(skillCfg, createCfg.effectParam1);
		
		for(int i = 0; i < mResInRange.Count; ++i)
		{
			if(buffCfg.IsAvailableOnTarget(mResInRange[i]))
			{			
				// Each target gets its own condition object, so its timers and counts are separate
				// from other targets.
				CharacterCondition condition = new CharacterCondition(skillCfg, buffCfg, 1); //获取状态对象
				mResInRange[i].conditionListSelf.Add(condition);
			}
		}
		mResInRange.Clear();
	}
}
