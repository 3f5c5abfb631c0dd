/*
 * Keeps a list of timed conditions (buffs and debuffs), counts them by type and caches the
 * combined stat ratios. Add registers activation after the delay and expiry after the duration on
 * the battle controller's fixed timers. Activation and removal call OnActive and OnDisable; the
 * Global subclass applies them to every character in a list, the Single subclass to one character.
 * Those hooks show or hide animation, text and effects, make each character run CheckConditions,
 * then recompute the ratios. Visual effects are counted per creation id, so stacked conditions
 * share one effect.
 */
using BRIRETO.Battle;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GF.Battle;

namespace GF.Battle
{
	/// <summary>
	/// Base list with no target; its OnActive and OnDisable do nothing, so the subclasses supply
	/// the per-character work.
	/// </summary>
	public class BattleConditionList
	{
		private const string cDefaultAnim = "Default";

		private List<CharacterCondition> mListCondition = new List<CharacterCondition>();
		/// <summary>
		/// Listed conditions per condition type; a key exists only while its count is above zero,
		/// which lets Exists and GetConditionValue answer without walking the list.
		/// </summary>
		private Dictionary<int, int> mDicTypeCount		= new Dictionary<int, int>();

		/// <summary>
		/// Cached multipliers, 1 by default, changed only by UpdateConditionBuff.
		/// </summary>
		private float mPowRatio  	= 1;
		private float mSpdRatio  	= 1;
		private float mHitRatio  	= 1;
		private float mRateRatio  	= 1;
		private float mCritRatio 	= 1;
		private float mDodgeRatio	= 1;
		private float mArmorRatio 	= 1;
		private float mPiercingRatio	= 1;

		public BattleConditionList()
		{
		}

		public float powRatio{get{return mPowRatio;}}
		public float spdRatio{get{return mSpdRatio;}}
		public float hitRatio{get{return mHitRatio;}}
		public float rateRatio{get{return mRateRatio;}}
		public float critRatio{get{return mCritRatio;}}
		public float dodgeRatio{get{return mDodgeRatio;}}
		public float armorRatio{get{return mArmorRatio;}}
		public float armorPiercing{get{return mPiercingRatio;}}

		public void Add(CharacterCondition condition)
		{
			mListCondition.Add(condition);

			int key = (int)condition.conditionType;
			if(mDicTypeCount.ContainsKey(key))
			{
				mDicTypeCount[key] += 1;
			}
			else
			{
				mDicTypeCount[key] = 1;
			}

			// A delayed condition is listed and counted at once, so Exists sees it, but it stays
			// inactive until ConditionActive fires.
			if(condition.delay > 0)
			{
				condition.active = false;
				BattleController.Instance.AddFixedTimer(ConditionActive, condition.delay, new object[]{condition}, 0, FixedTimerType.BuffCondition);
			}
			else
			{
				condition.active = true;
				OnActive(condition);
			}

			// A duration of -1 means no expiry timer; otherwise the expiry timer is registered at
			// the same moment as the delay timer.
			if(condition.duration != -1)
				BattleController.Instance.AddFixedTimer(ConditionExpire, condition.duration, new object[]{condition}, 0, FixedTimerType.BuffCondition);
		}

		/// <summary>
		/// Assumes the condition was added. If it is already gone the count is left alone and
		/// OnDisable does not run.
		/// </summary>
		public void Remove(CharacterCondition condition)
		{
			if(!mListCondition.Remove(condition))
				return;

			int key = (int)condition.conditionType;
			if(mDicTypeCount.ContainsKey(key))
			{
				mDicTypeCount[key] -= 1;
				
				if(mDicTypeCount[key] == 0)
				{
					mDicTypeCount.Remove(key);
				}
			}

			OnDisable(condition);
		}

		public void RemoveAll()
		{
			// Walks backwards because Remove deletes from the list being walked.
			for(int i = mListCondition.Count-1; i >= 0; --i)
			{
				var condition = mListCondition[i];
				Remove(condition);
			}
		}

		protected virtual void OnActive (CharacterCondition condition)
		{

		}

		protected virtual void OnDisable(CharacterCondition condition)
		{

		}

		void ConditionExpire(object[] args)
		{
			CharacterCondition condition = (CharacterCondition)args[0];
			
			Remove(condition);
		}

		void ConditionActive(object[] args)
		{
			CharacterCondition condition = (CharacterCondition)args[0];
			// A condition removed before its delay ends is never activated.
			if(!mListCondition.Contains(condition))
				return;

			condition.active = true;
			OnActive(condition);
		}

		protected void UpdateConditionBuff()
		{
			mPowRatio 	 = GetConditionValue(CharacterConditionType.powBuff  , CharacterConditionType.powDebuff 	, 1);
			mSpdRatio 	 = GetConditionValue(CharacterConditionType.moveBuff , CharacterConditionType.moveDebuff 	, 1);
			mHitRatio 	 = GetConditionValue(CharacterConditionType.hitBuff  , CharacterConditionType.hitDebuff 	, 1);
			mRateRatio 	 = GetConditionValue(CharacterConditionType.rateBuff , CharacterConditionType.rateDebuff 	, 1);
			mCritRatio 	 = GetConditionValue(CharacterConditionType.critBuff , CharacterConditionType.critDebuff 	, 1);
			mDodgeRatio  = GetConditionValue(CharacterConditionType.dodgeBuff, CharacterConditionType.dodgeDebuff 	, 1);
			mArmorRatio  = GetConditionValue(CharacterConditionType.armorBuff, CharacterConditionType.armorDebuff 	, 1);
			mPiercingRatio  = GetConditionValue(CharacterConditionType.piercingBuff, CharacterConditionType.piercingDebuff 	, 1);
		}

		public float GetConditionValue(CharacterConditionType typeBuff, CharacterConditionType typeDebuff, float var = 1)
		{
			// With neither type present, the default comes back unchanged; otherwise each
			// condition in turn takes the running value for the buff type and then the debuff type
			// and returns the new value.
			if(!mDicTypeCount.ContainsKey((int)typeBuff) && !mDicTypeCount.ContainsKey((int)typeDebuff))
				return var;
			
			for(int i = 0, count = mListCondition.Count; i < count; ++i)
			{
				var = mListCondition[i].GetConditionValue(typeBuff, var);
				var = mListCondition[i].GetConditionValue(typeDebuff, var);
			}
			
			return var;
		}

		private void AddEffect(BattleCharacterController character, CharacterCondition condition)
		{
			BattleCreationCfg creationCfg = GameData.listBTCreationInfo.GetDataById(condition.buffCfg.triggerCreationId);
			if (creationCfg == null )
				return;

			// One entry per creation id; another condition with the same creation only raises
			// count, and DeleteEffect removes the visuals when the count falls back from 1.
			BattleCharacterEffect effect = character.listEffect.Find(e => {return e.creationId == creationCfg.id;});
			if(effect != null) 
			{
				effect.count += 1;
			}
			else
			{
				effect = new BattleCharacterEffect();
				effect.count = 1;
				effect.creationId = creationCfg.id;

				// isFormPlay puts an effect on each member, and a null from EffectManager stops
				// the loop; otherwise only member 0 gets one.
				if (condition.buffCfg.isFormPlay)
				{
					foreach (var member in character.listMember)
					{
						var gsei = EffectManager.Instance.AddEffect(condition.skillCfg, 
						                                            creationCfg, 
						                                            member, // pCreator
						                                            member);
						if (gsei == null) break;
						effect.listEffect.Add(gsei.GetID());
					}
				}
				else
				{
					var gsei = EffectManager.Instance.AddEffect(condition.skillCfg, 
					                                            creationCfg, 
					                                            character.listMember[0], // pCreator
					                                            character.listMember[0]);
					if (gsei != null)
						effect.listEffect.Add(gsei.GetID());
				}
				character.listEffect.Add(effect);
			}
		}

		private void DeleteEffect(BattleCharacterController character, CharacterCondition condition)
		{
			if (character == null || 
			    condition.buffCfg == null)
				return;

			BattleCharacterEffect effect = character.listEffect.Find(e => 
			                                                         {
				return condition.buffCfg.triggerCreationId == e.creationId;
			});
			
			if (effect == null) return;
			
			// Only the last reference removes the effect instances and the entry itself.
			if(effect.count == 1)
			{
				for (int i = 0; i < effect.listEffect.Count; ++i)
					EffectManager.Instance.RemoveEffect(effect.listEffect[i]);
				
				effect.listEffect.Clear();
				character.listEffect.Remove(effect);
			}
			else
			{
				effect.count -= 1;
			}
		}

		protected void ShowBuff(BattleCharacterController character, CharacterCondition condition)
		{
			if(character != null)
			{
				if(condition.buffCfg.buffAnimation.Length > 0)
				{
					foreach(var member in character.listMember)
						member.animator.Play(condition.buffCfg.buffAnimation);
				}

				// Runs as a coroutine on SkillTextController, because this class is not a
				// MonoBehaviour.
				SkillTextController.Instance.StartCoroutine(ShowSkillText(character, condition));

				if(condition.buffCfg.triggerCreationId != 0)
					AddEffect(character, condition);
			}
		}

		IEnumerator ShowSkillText(BattleCharacterController character, CharacterCondition condition)
		{
			// Every non-empty description is shown at once; the only wait comes after the last one
			// and lasts i times 0.5 seconds, so three lines end with a 1-second wait.
			for(int i = 0; i < condition.buffCfg.buffDescription.Length; ++i)
			{
				if(condition.buffCfg.buffDescription[i].Length > 0)
				{
					SkillTextController.Instance.SetSkillUIText(condition.buffCfg.buffDescription[i], character.transform.position, Vector3.zero);
					if(i == condition.buffCfg.buffDescription.Length-1)
						yield return new WaitForSeconds(i * 0.5f);
				}
			}
		}

		protected void HideBuff(BattleCharacterController character, CharacterCondition condition)
		{
			// The animation switch leaves out the condition being hidden, so the next remaining
			// animation or Default plays.
			SwitchBuffAnim(character, condition);
			DeleteEffect(character, condition);
		}

		public bool SwitchBuffAnim(BattleCharacterController character, CharacterCondition condition = null)
		{
			bool showBuff = false;
			string buffAnimation = cDefaultAnim;
			// Scans from the newest condition, so the most recently added one with an animation
			// wins; if none is found every member plays Default.
			for(int i = mListCondition.Count - 1; i >= 0; --i)
			{
				CharacterCondition c = mListCondition[i];
				if(c != condition && c.buffCfg != null && c.buffCfg.buffAnimation.Length > 0)
				{
					buffAnimation = c.buffCfg.buffAnimation;
					showBuff = true;
					break;
				}
			}
			
			for(int i = 0; i < character.listMember.Count; ++i)
				character.listMember[i].animator.Play(buffAnimation);
			
			return showBuff;
		}

		//外部接口, 判断是否有某类buff/debuff
		public bool Exists(CharacterConditionType conditionType)
		{
			return mDicTypeCount.ContainsKey((int)conditionType);
		}
		
		//外部接口, 判断是否有某个效果的buff
		public bool Exists(int id, int num)
		{
			// For num 1, one condition with this id and num of at least 1 is enough; larger counts
			// add nums across all conditions with the id, so nums 2 and 3 satisfy 4.
			if(num == 1)
				return mListCondition.Exists( (CharacterCondition c) => {return c.id == id && !(c.num < num);} );
			
			List<CharacterCondition> cs = mListCondition.FindAll( (CharacterCondition c) => {return c.id == id;} );
			if(cs != null)
			{
				int currNum = 0;
				for(int i = 0; i < cs.Count; ++i)
				{
					currNum += cs[i].num;
					if(currNum >= num)
						return true;
				}
			}
			return false;
		}
		
		//使用指定数量的状态,返回该状态是否消失 
		public bool RemoveNum(int id, int num)
		{
			// For num 1, the first condition with this id and a num of at least 1 loses one and is
			// removed when it reaches zero.
			if(num == 1)
			{
				CharacterCondition c = mListCondition.Find( (CharacterCondition cond) => {return cond.id == id && !(cond.num < num);} );
				if(c != null)
				{
					c.num -= num;
					if (c.num == 0)
						Remove(c);
					return true;
				}
			}
			else 
			{
				var cs = mListCondition.FindAll( (CharacterCondition c) => {return c.id == id;} );
				if(cs != null)
				{
					// Takes from conditions in list order: asking for 4 against nums 3 and 2
					// empties and removes the first, then takes 1 from the second, which keeps 1.
					int remainNum = num;
					for(int i = 0; i < cs.Count; ++i)
					{
						if(cs[i].num >= remainNum)
						{
							cs[i].num -= remainNum;
							remainNum = 0;
						}
						else
						{
							remainNum -= cs[i].num;
							cs[i].num = 0;
						}
						if (cs[i].num == 0)
							Remove(cs[i]);
						
						if(remainNum == 0)
							break;
					}
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Applies each condition to every character in the given list.
	/// </summary>
	public class BattleConditionListGlobal : BattleConditionList
	{
		public List<BattleCharacterController> listCharacter;

		public BattleConditionListGlobal(List<BattleCharacterController> listCharacter) 
		{
			this.listCharacter = listCharacter;
		}

		override protected void OnActive (CharacterCondition condition)
		{
			for(int i = 0; i < listCharacter.Count; ++i)
			{
				ShowBuff(listCharacter[i], condition);
				listCharacter[i].CheckConditions();
			}

			// Ratios are recomputed once, after every character has been handled.
			UpdateConditionBuff();
		}

		override protected void OnDisable(CharacterCondition condition)
		{
			for(int i = 0; i < listCharacter.Count; ++i)
			{
				HideBuff(listCharacter[i], condition);
				listCharacter[i].CheckConditions();
			}

			UpdateConditionBuff();
		}
	}

	/// <summary>
	/// Applies each condition to the one character it was built for.
	/// </summary>
	public class BattleConditionListSingle : BattleConditionList
	{
		public BattleCharacterController character;
		
		public BattleConditionListSingle(BattleCharacterController character)
		{
			this.character = character;
		}
		
		override protected void OnActive (CharacterCondition condition)
		{
			ShowBuff(character, condition);
			character.CheckConditions();

			UpdateConditionBuff();
		}

		override protected void OnDisable(CharacterCondition condition)
		{
			HideBuff(character, condition);
			character.CheckConditions();

			UpdateConditionBuff();
		}
	}
}
