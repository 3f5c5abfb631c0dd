/*
 * A singleton that owns every battle effect from creation to pooling. AddEffect takes a pooled or
 * new gsEffect, calls its Play, and stages it in an add list; the next _Update moves staged
 * effects into an ID map and an ordered list, ticks live ones, and moves dead ones into a pool
 * keyed by config code. Init registers MainLoop with BattleFrameManager, and Uinit deregisters it
 * and tears everything down. InvokerLoop runs the same update, limited to effects whose sender's
 * character is the given invoker.
 */
using GF.Battle;
using UnityEngine;
using System.Collections.Generic;

namespace BRIRETO.Battle
{
	public class EffectManager
	{
		static EffectManager	sInstance	= null;
		/// <summary>
		/// Live effects by ID. Only _Update fills this from mListAddEffect, so an effect added this
		/// frame is not here until the next update.
		/// </summary>
		Dictionary<uint, gsEffect> 	mMapEffects			= new Dictionary<uint, gsEffect>();
		/// <summary>
		/// The same live effects in merge order; _Update ticks them in this order.
		/// </summary>
		List<gsEffect>		mListOrderEffect	= new List<gsEffect>();
		/// <summary>
		/// IDs of dead effects found during a pass. They are removed only after the loop, so
		/// mListOrderEffect is not changed while it is being iterated.
		/// </summary>
		List<uint>			mListRemoveEffect	= new List<uint>();
		/// <summary>
		/// Staging list. Effects spawned during a pass (sub-effects created from FrameMove through
		/// _GenSubEffect) land here instead of in mListOrderEffect mid-loop.
		/// </summary>
		List<gsEffect>		mListAddEffect		= new List<gsEffect>();
		/// <summary>
		/// Hidden, stopped effects keyed by config code. _CacheEffect fills it (from Preload and
		/// from dead effects) and _GenEffect reuses it.
		/// </summary>
		Dictionary<string, List<gsEffect>> mDicEffectPool = new Dictionary<string, List<gsEffect>>();
		/// <summary>
		/// Last issued ID. Zero means none has been issued since Init or Uinit, which is how Init
		/// decides whether to tear down first.
		/// </summary>
		uint				mEffectID			= 0;
		
		EffectManager()
		{
		}
	
		public static EffectManager Instance
		{
			get
			{
				if (sInstance == null)
				{
					sInstance = new EffectManager();
				}
				return sInstance;
			}
		}
		
		//////////////////////////////////////////////////////////////////////////
		//管理器管理
		public void Init()
		{
			// A nonzero counter means an earlier session may still hold effects, so Uinit clears
			// them and deregisters MainLoop before it is registered again.
			if (mEffectID != 0)
			{
				Uinit();
			}
			mEffectID = 0;
			BattleFrameManager.Register(MainLoop);
		}
		
		//释放
		public void Uinit()
		{
			mEffectID = 0;
			RemoveAllEffect();
			BattleFrameManager.DeRegister(MainLoop);
		}
		
		//生成ID
		public uint _GenID()
		{
			while(true)
			{
				++mEffectID;
				if (mEffectID == uint.MaxValue) 
				{
					mEffectID = 0;
					break;
				}	
				if (!mMapEffects.ContainsKey(mEffectID))
				{
					break;
				}
			}
			
			if (mMapEffects.Count >= uint.MaxValue)
			{
				mMapEffects.Clear();
			}
			return mEffectID;
		}
		
		//产生一个新的对象
		gsEffect _GenEffect(BattleCreationCfg cfg)
		{
            if (mDicEffectPool.ContainsKey(cfg.code))
			{
				List<gsEffect> cacheList = mDicEffectPool[cfg.code];
				if (cacheList.Count > 0)
				{
					gsEffect effect = cacheList[cacheList.Count - 1];
					effect.Reset(_GenID());
					cacheList.RemoveAt(cacheList.Count - 1);
					return effect;
				}
			}
						
			return new gsEffect(_GenID());
		}
		
		/// <summary>
		/// Keys by the effect's current config. The effect must not have been through Destroy,
		/// which nulls the config. No duplicate check is made.
		/// </summary>
		void _CacheEffect(gsEffect effect)
		{
			if (!mDicEffectPool.ContainsKey(effect.GetCfg().code))
			{
				mDicEffectPool.Add(effect.GetCfg().code, new List<gsEffect>());
			}
			List<gsEffect> cacheList = mDicEffectPool[effect.GetCfg().code];
			cacheList.Add(effect);
		}

		/// <summary>
		/// Fails only if the ID is already live. Otherwise the effect is staged and becomes live at
		/// the next _Update.
		/// </summary>
		public bool _AddEffect(gsEffect pEffect)
		{
			uint dwID = pEffect.GetID();
			if (mMapEffects.ContainsKey(dwID))
			{
				return false;
			}
			mListAddEffect.Add(pEffect);			
			return true;
		}
		
		/// <summary>
		/// Spawns a child effect that inherits its context from pParent. In every AddEffect
		/// overload, a failed Play or a rejected ID destroys the effect instead of pooling it, and
		/// null is returned.
		/// </summary>
		public gsEffect AddEffect(BattleCreationCfg pEffectProp, gsEffect pParent)
		{
			gsEffect effect = _GenEffect(pEffectProp);
			if (effect.Play(pEffectProp, pParent) && _AddEffect(effect))
			{
				return effect;
			}

			effect.Destroy();
			effect = null;
			return null;
		}

		public gsEffect AddEffect(BattleSkillCfg skillCfg, BattleCreationCfg pEffectProp, BattleMemberController pSender, BattleMemberController pTarget, t_fnTriggerCallback cb = null)
		{
		 	gsEffect effect = _GenEffect(pEffectProp);
			if (effect.Play(skillCfg, pEffectProp, pSender, pTarget, cb) && _AddEffect(effect))
			{
				return effect;
			}

			effect.Destroy();
			effect = null;
			return null;
		}

		/// <summary>
		/// Aims at a fixed point; gsEffect presets its destination to destPt before resolving
		/// positions.
		/// </summary>
		public gsEffect AddEffect(BattleSkillCfg skillCfg, BattleCreationCfg pEffectProp, BattleMemberController pSender, Vector3 destPt, t_fnTriggerCallback cb = null)
		{
			gsEffect effect = _GenEffect(pEffectProp);
			if (effect.Play(skillCfg, pEffectProp, pSender, destPt, cb) && _AddEffect(effect))
			{
				return effect;
			}

			effect.Destroy();
			effect = null;
			return null;
		}
		
		/// <summary>
		/// With no skill config, duration is used directly: a value of 0 or below gives a
		/// non-moving effect an unlimited life.
		/// </summary>
		public gsEffect AddEffect(BattleCreationCfg pEffectProp, BattleMemberController pSender, int duration = -1, t_fnTriggerCallback cb = null)
		{
			gsEffect effect = _GenEffect(pEffectProp);
			if (effect.Play(pEffectProp, pSender, duration, cb) && _AddEffect(effect))
			{
				return effect;
			}

			effect.Destroy();
			effect = null;
			return null;
		}
		
		/// <summary>
		/// Loads the prefab, hides it with Stop, and parks it in the pool, so a later AddEffect
		/// with the same code skips loading. One ID is used up.
		/// </summary>
		public void Preload(BattleCreationCfg effectProp)
		{
			gsEffect effect = _GenEffect(effectProp);
			effect.Preload(effectProp);
			_CacheEffect(effect);
		}
				
		void MainLoop()
		{
			// A null invoker means no effect is skipped by the invoker filter.
			_Update(null);
		}
		
		public void InvokerLoop(BattleCharacterController invoker)
		{
			_Update(invoker);
		}
				
		/// <summary>
		/// Three phases: merge staged effects, then tick or collect, then pool the dead. IsDie is
		/// checked before FrameMove, so an effect that dies during its own FrameMove is collected
		/// on a later pass.
		/// </summary>
		void _Update(BattleCharacterController invoker)
		{			
			for (int i = 0; i < mListAddEffect.Count; ++i)
			{
				mMapEffects[mListAddEffect[i].GetID()] = mListAddEffect[i];
				mListOrderEffect.Add(mListAddEffect[i]);
			}
			mListAddEffect.Clear();
			
			//逻辑计算
			for (int i = 0; i < mListOrderEffect.Count; ++i)
			{
				gsEffect effect = mListOrderEffect[i];
				if (effect == null)
				{
					NDebug.LogError("空的特效！");
					continue;
				}
				// Skipped effects are neither ticked nor collected in this pass.
				if (invoker != null && !effect.IsInvokeObject(invoker))
				{
					continue;
				}
				if (effect.IsDie())
				{
					mListRemoveEffect.Add(effect.GetID());
				}
				else
				{
					effect.FrameMove();
				}
			}
			
			//移除死亡的
			for (int i = 0; i < mListRemoveEffect.Count; ++i)
			{
				uint dwID = mListRemoveEffect[i];
				if (mMapEffects.ContainsKey(dwID))
				{
					gsEffect effect = mMapEffects[dwID];
					// A dead effect goes back to the pool with its hidden GameObject instead of
					// being destroyed. The list removal is a linear search.
					_CacheEffect(mMapEffects[dwID]);
					mMapEffects.Remove(dwID);
					mListOrderEffect.Remove(effect);
				}
			}
			mListRemoveEffect.Clear();
		}
		
		/// <summary>
		/// Also checks the staging list, so an effect just returned by AddEffect is found before
		/// the next update.
		/// </summary>
		public bool HasEffect(uint dwID)
		{
			if (mMapEffects.ContainsKey(dwID))
			{
				return true;
			}
			else
			{
				for (int i = 0; i < mListAddEffect.Count; ++i)
				{
					if ( mListAddEffect[i] != null && mListAddEffect[i].GetID() == dwID)
					{
						return true;
					}
				}
				return false;
			}
		}

		public gsEffect GetEffect(uint dwID)
		{
			if (mMapEffects.ContainsKey(dwID))
			{
				return mMapEffects[dwID];
			}
			else
			{
				for (int i = 0; i < mListAddEffect.Count; ++i)
				{
					if ( mListAddEffect[i] != null && mListAddEffect[i].GetID() == dwID)
					{
						return mListAddEffect[i];
					}
				}
				return null;
			}
		}
		
		/// <summary>
		/// Stops every live or staged effect sent by target. The die flag set by Stop makes the
		/// next _Update pool them.
		/// </summary>
		void RemvoeEffectByCharacter(BattleMemberController target)
		{
			foreach (KeyValuePair<uint, gsEffect> pair in mMapEffects)
			{
				gsEffect curEffect = pair.Value;
				if (curEffect.GetSender() == target)
				{
					curEffect.Stop();
				}
			}
			
			for (int i = 0; i < mListAddEffect.Count; ++i)
			{
				gsEffect curEffect = mListAddEffect[i];
				if (curEffect.GetSender() == target)
				{
					curEffect.Stop();
				}
			}
		}
		
		/// <summary>
		/// Does not remove right away: Stop marks the effect dead and hides it, and the next
		/// _Update pools it, after first merging it if it was still staged.
		/// </summary>
		public void RemoveEffect(uint dwID)
		{
			gsEffect effect = GetEffect(dwID);
			if(effect != null)
			{
				effect.Stop();
			}
		}
		
		/// <summary>
		/// Unlike normal removal, this destroys the GameObjects of live, staged and pooled effects
		/// alike and empties every collection.
		/// </summary>
		public void RemoveAllEffect()
		{
			foreach (KeyValuePair<uint, gsEffect> pair in mMapEffects)
			{
				gsEffect effect = pair.Value;
				if (effect != null)
				{
					effect.Stop();
					effect.Destroy();
				}
			}
			mMapEffects.Clear();
			mListOrderEffect.Clear();
			for (int i = 0; i < mListAddEffect.Count; ++i)
			{
				if (mListAddEffect[i] != null)
				{
                    mListAddEffect[i].Stop();
                    mListAddEffect[i].Destroy();
                }
			}
			mListAddEffect.Clear();
			
			foreach (KeyValuePair<string, List<gsEffect>> pairEffect in mDicEffectPool)
			{
				List<gsEffect> lst = pairEffect.Value;
				if ( lst != null)
				{
					for (int i = 0; i < lst.Count; ++i)
					{
						lst[i].Stop();
						lst[i].Destroy();
					}
					lst.Clear();
				}
			}
			mDicEffectPool.Clear();
		}
	}
}
