/*
 * One battle visual: its prefab instance, sender and target, and a chain of EffectNode objects
 * built from a BattleCreationCfg that drives movement, lifetime, and repeating hurt, buff and
 * sound events. A Play overload stores the context and calls InitData. InitData creates or
 * reactivates the GameObject, resolves start and destination points from the config's
 * position-type strings, and builds the node chain from the route type. EffectManager calls
 * FrameMove each tick: it walks the chain, spawns frame-delayed sub-effects and advances the frame
 * counter. Trigger forwards events to the callback. Stop and Die only flag and hide the effect so
 * it can be pooled; Destroy releases the GameObject.
 */
using GF.Battle;
using UnityEngine;
using System;

namespace BRIRETO.Battle
{
	public class gsEffect
	{
		public enum enumAffect
		{
			eTarget	= 0,	//定点
			eFriend	= 1,	//友方
			eEnemy	= 2,	//敌方
		}
		
		public enum enumAffectArea
		{
			eCircle	= 1,	//圆形
			eRect	= 2,	//矩形
		}
		
		public enum enumMoveType
		{
			eLine	 = 1,	//线行
			eParabola= 2,	//抛物线
			eStay    = 3,   //原地 
			eParticleMove = 4, //粒子投射类
		}
				
		public enum enumPosType
		{
			eTypeNode 		= 0,	//节点绑定
			eTypeGun 		= 1,	//枪口		
			eTypeBody		= 2,	//身体
			eTypeFoot		= 3,	//脚下		
			eTypeTargetGun	= 4,	//目标枪口
			eTypeTargetBody	= 5,	//目标身体
			eTypeTargetFoot	= 6,	//目标脚下
			eTypeParent		= 7,	//特效的父节点位置
			eTypeFriendM	= 8,	//友方底边中点
            eTypeSelfIgnoreX = 9, //我方角色，保持z，忽略x轴（相当于单排底线）
            eTypeSelfIgnoreY = 10,   //我方角色，保持x，忽略Y轴（相当于多排底线）
            eTypeFMIgnoreX = 11, //重点在忽略X,不过string 填点1保持友方角色位置，填0保持目标位置
            eTypeFMIgnoreY = 12, //重点在忽略Y,不过string 填点1保持友方角色位置，填0保持目标位置
            eTypeTargetIgnoreX = 13, //目标身体，保持z，忽略x轴（相当于单排底线）
            eTypeTargetIgnoreY = 14, //目标身体，保持x，忽略Y轴（相当于多排底线）
            eTypeTargetFootM = 15,  //目标脚或者最后摔倒的脚下
		}
		
		public enum EFFECT_DIE_TYPE
		{
			eDieOnPlayEnd	 = 0,		//动作播放完毕
			eDieOnHitTarget  = 1,		//碰到物体
			eDieAfterFrames	 = 2,		//特定帧以后
			eDieOnCollisionTime=3,		//碰撞时间后
			eDieInfinity	 = 20,		//永久
		}
		
		/// <summary>
		/// Prepended to the config code to form the prefab path CreateInst loads.
		/// </summary>
		public const string cEffectPath			= "Effect/";		// 技能特效默认路径

		BattleSkillCfg				mSkillCfg					= null;	// 技能索引
		BattleCreationCfg			mEffectCfg					= null;	// 特效配置
		t_fnTriggerCallback			mTriggerCbFunc				= null;	// 代理
		BattleMemberController		mSender						= null;	// 释放者
		BattleMemberController		mTarget						= null;	// 被击者
		/// <summary>
		/// Survives Reset, so a pooled effect keeps its instance; only Destroy clears it.
		/// </summary>
		GameObject					mEffectObj					= null;	// 特效对象
		ParticleSystem				mPsEffect					= null;	// 粒子系统
		/// <summary>
		/// Head of the node chain; Update and FrameMove walk it through GetChild.
		/// </summary>
		EffectNode					mEffectNode					= null;	// 移动处理节点
		bool						m_bDie						= false;// 特效死亡
		/// <summary>
		/// Counts FrameMove calls since InitData; _GenSubEffect compares sub-effect delays against
		/// it.
		/// </summary>
		int							mCurFrame					= 0;	// 当前帧数
		uint						mID							= uint.MaxValue;
		/// <summary>
		/// Logical position, kept even when there is no GameObject.
		/// </summary>
		Vector3 					mPos						= Vector3.zero;
		/// <summary>
		/// Destination point. It is also the fallback anchor for target-based position types when
		/// there is no target.
		/// </summary>
		Vector3 					mDes						= Vector3.zero;
		/// <summary>
		/// Set in InitData to the live target's character position, or to mDes otherwise.
		/// </summary>
		Vector3 					mAoeDes						= Vector3.zero;
		int 						mBuffCD						= 0;

        public gsEffect(uint dwID)
		{
			mID = dwID;
		}

		public uint GetID()
		{
			return mID;
		}

		public int BuffCD
		{
			get{return mBuffCD;}
		}

		public GameObject gameObject
		{
			get{return mEffectObj;}
		}
		
		public ParticleSystem psEffect
		{
			get{return mPsEffect;}			
		}
	
		public BattleMemberController GetSender()
		{
			return mSender;
		}
		
		public BattleMemberController GetTarget()
		{
			return mTarget;
		}
		
		/// <summary>
		/// Clears the per-play state for reuse from the pool. mEffectObj and mPsEffect are kept, so
		/// CreateInst takes its reactivation path.
		/// </summary>
		public void Reset(uint id)
		{
			mID = id;
			mSkillCfg			= null;
			mEffectCfg			= null;
			mTriggerCbFunc		= null;
			mEffectNode			= null;
			mSender				= null;
			mTarget				= null;
			mPos				= Vector3.zero;
			mDes				= Vector3.zero;
			m_bDie				= false;
			mCurFrame			= 0;
			mBuffCD				= 0;
		}

		/// <summary>
		/// A pooled instance is shown again, fires eCreate and restarts its particles without
		/// loading. It relies on Reset having cleared the die flag. Otherwise the prefab is loaded,
		/// and a missing config, missing resource or failed instantiate marks the effect dead. An
		/// empty code loads nothing but leaves a live effect with no GameObject. Trigger ignores
		/// eCreate when there is no sender, as during Preload.
		/// </summary>
		void CreateInst()
		{
			if (mEffectObj != null)
			{
				SetVisible(true);
				Trigger(enumEffectEvent.eCreate);
				if (mPsEffect != null)
				{
					mPsEffect.Play();
				}
				return;
			}
			
			if (mEffectCfg == null)
			{
				m_bDie = true;
				return;
			}
			if (mEffectCfg.code.Length > 0)
			{
				GameObject objRes = (GameObject)ResManager.GetObjectByPath(cEffectPath + mEffectCfg.code, ".prefab");
				if (objRes == null)
				{
					m_bDie = true;
					return;
				}
				
				mEffectObj = GameObject.Instantiate(objRes) as GameObject;
				if (mEffectObj == null)
				{
					m_bDie = true;
					return;
				}
				
				mPsEffect = mEffectObj.GetComponent<ParticleSystem>();
				
				if (mPsEffect != null)
				{
					mPsEffect.Play();
				}
			}

            m_bDie = false;
            Trigger(enumEffectEvent.eCreate);
        }

        /// <summary>
        /// Turns a position type into a point plus offset. Sender-based types fall back to the
        /// offset alone without a sender; target-based types fall back to mDes + offset. IgnoreX
        /// types keep only z and IgnoreY types keep only x, so eTypeTargetIgnoreX with the target
        /// at (3,1,7) and offset (0,0.5,0) gives (0,0.5,7). The default case covers eTypeGun and
        /// any unlisted value.
        /// </summary>
        Vector3 GetPosByType(gsEffect parent, enumPosType posType, Vector3 offset, string node = null)
		{
			Vector3 pos = Vector3.zero;
			switch(posType)
			{
				case enumPosType.eTypeNode:	// 节点绑定
				{
					if (node == null || node.Length == 0)
					{
						NDebug.LogError("错误的特效绑定节点！");
						pos = offset;
					}
					else
					{
						pos = mSender != null ? mSender.GetPos(node) + offset : offset;
					}
					break;
				}
				case enumPosType.eTypeFoot:	// 足底
				{
					pos = mSender != null ? mSender.GetPos() + offset : offset;
					break;
				}
				case enumPosType.eTypeBody:	// 身体中心点
				{
					pos = mSender != null ? mSender.GetBodyPos() + offset : offset;
					// Body positions get a random vertical jitter in [-0.5, 0.5].
					pos += new Vector3(0,GFRandom.Range(-0.5f,0.5f),0);	//多加点随机性
					break;
				}
				case enumPosType.eTypeTargetGun:	// 目标枪口
				{
					pos = mTarget != null ? mTarget.GetPos() + offset : mDes + offset;
					break;
				}
				case enumPosType.eTypeTargetBody:	// 目标身体中心点
				{
					pos = mTarget != null ? mTarget.GetBodyPos() + offset : mDes + offset;
					pos += new Vector3(0,GFRandom.Range(-0.5f,0.5f),0);	//多加点随机性
					break;
				}	
				case enumPosType.eTypeTargetFoot:	// 目标足底
				{
					pos = mTarget != null ? mTarget.GetPos() + offset : mDes + offset;
					break;
				}
				case enumPosType.eTypeParent:
				{
					// Uses the parent's destination, not its current position.
					pos = parent != null ? parent.mDes + offset : offset;
					break;
				}
				case enumPosType.eTypeFriendM:
				{
					pos = BattleController.Instance.friendlyArea.transform.localPosition + offset;
					break;
				}
				case enumPosType.eTypeSelfIgnoreX:
				{
					pos = mSender != null ? new Vector3(0, 0, mSender.GetPos().z) + offset : new Vector3(0, 0, mDes.z) + offset;;
					break;
				}
				case enumPosType.eTypeSelfIgnoreY:
				{					
					pos = mSender != null ? new Vector3(mSender.GetPos().x, 0, 0) + offset : new Vector3(mDes.x, 0, 0) + offset;
					break;
				}
				case enumPosType.eTypeFMIgnoreX:
				{
					Vector3 vec = BattleController.Instance.friendlyArea.transform.localPosition;
					pos = mTarget != null ? new Vector3(vec.x, 0, mTarget.character.transform.position.z) + offset : new Vector3(vec.x, 0, mDes.z) + offset;
					break;
				}
				case enumPosType.eTypeFMIgnoreY:
				{
					Vector3 vec = BattleController.Instance.friendlyArea.transform.localPosition;
					pos = mTarget != null ? new Vector3(mTarget.character.transform.position.x, 0, vec.z) + offset : new Vector3(mDes.x, 0, vec.z) + offset;
					break;
				}
				case enumPosType.eTypeTargetIgnoreX:
				{
					pos = mTarget != null ? new Vector3(0, 0, mTarget.GetPos().z) + offset : new Vector3(0, 0, mDes.z) + offset;
					break;
				}
				case enumPosType.eTypeTargetIgnoreY:
				{
					pos = mTarget != null ? new Vector3(mTarget.GetPos().x, 0, 0) + offset : new Vector3(mDes.x, 0, 0) + offset;
					break;
				}
				case enumPosType.eTypeTargetFootM:
				{
					if(mTarget != null)
					{
						// A dead target gives GetPos(); a living one gives its character
						// transform's position.
						pos = mTarget.isDead ? mTarget.GetPos() + offset: mTarget.character.transform.position + offset;
					}
					else
					{
						pos = mDes + offset;
					}
					break;
				}
				default:	// 枪口
				{
					pos = mSender != null ? mSender.GetFirePos() + offset : offset;
					break;
				}
			}
			return pos;
		}
		
		int GetDuration()
		{
			// Needs mEffectCfg set, which is why each Play assigns the config before calling this.
			return (int)SkillUtils.GetSkillPoolValue(mSkillCfg, mEffectCfg.existDuration);
		}
		
		/// <summary>
		/// Recomputes the destination from the current target. It does nothing without a target or
		/// when the type parses to 0 (node). A non-numeric type is a node name on the sender. A
		/// near-zero speed also moves the effect onto the new point.
		/// </summary>
		public void UpdateDesByTarget()
		{
		  	if (mTarget == null)
			{
				return;
			}			
			int posType = 0;
			if (int.TryParse(mEffectCfg.destinationType, out posType))
			{
				if (posType == (int)enumPosType.eTypeNode)
				{
					return;
				}
				mDes = GetPosByType(null, (enumPosType)posType, mEffectCfg.destinationOffet);
			}
			else
			{
				mDes = GetPosByType(null, enumPosType.eTypeNode, mEffectCfg.destinationOffet, mEffectCfg.destinationType);
			}	
			
			if (Mathf.Abs(mEffectCfg.speed) < float.Epsilon)
			{				
				SetPos(mDes);
			}
		}

		/// <summary>
		/// Frames until a projectile reaches its target. It measures from the live sender's
		/// position plus decisionOffet (or mPos) to the live target (or mDes). For a distance of 10
		/// at speed 20 with a fixedDeltaTime of 0.02, that is 0.5 s, and ceil(25) - 1 gives 24. It
		/// returns 0 without a sender or at zero speed.
		/// </summary>
		int GetTriggerFrameByChar(float speed)
		{
			if (mSender==null || Mathf.Abs(speed) < float.Epsilon)
			{
				return 0;
			}
			float timeNeed = 0;
			Vector3 src = (mSender!=null && !mSender.isDead) ? mSender.character.transform.position : mPos;
			src += mEffectCfg.decisionOffet;
			Vector3 des = (mTarget!=null && !mTarget.isDead) ? mTarget.character.transform.position : mDes;			
			timeNeed = Vector3.Distance(src, des) / speed;
			return Mathf.CeilToInt(timeNeed / Time.fixedDeltaTime) - 1;
		}

		/// <summary>
		/// Order matters. CreateInst runs first so SetPos can place the GameObject. The start point
		/// is set before the destination because a numeric node destination copies GetPos(). Line,
		/// parabola and particle routes get a mover with a hit-time trigger and ENDeadByParent; any
		/// other route value gets a lifetime node and fires eTrigger at once. Optional child nodes
		/// are appended after that.
		/// </summary>
		void InitData(int existDuration, gsEffect parent = null)
		{			
			CreateInst();
			if (IsDie())
			{
				return;
			}
			mBuffCD = (mSkillCfg != null) ? (int)SkillUtils.GetSkillPoolValue(mSkillCfg, mEffectCfg.buffCd) : 0;
			int posType = 0;
			if (int.TryParse(mEffectCfg.startType, out posType))
			{
				SetPos(GetPosByType(parent, (enumPosType)posType, mEffectCfg.startOffset));
			}
			else
			{
				SetPos(GetPosByType(parent, enumPosType.eTypeNode, mEffectCfg.startOffset, mEffectCfg.startType));
			}	
			
			if (gameObject != null)
			{
				// Particle-move routes keep their own rotation; only scale is applied.
				if (mEffectCfg.routeType != (int)enumMoveType.eParticleMove)
				{
					gameObject.transform.eulerAngles = mEffectCfg.rotate;
				}
				gameObject.transform.localScale = mEffectCfg.scale;
			}
			
			if (int.TryParse(mEffectCfg.destinationType, out posType))
			{
				// A numeric 0 copies the start point, while a non-numeric string names a sender
				// node.
				if (posType == (int)enumPosType.eTypeNode)
				{
					mDes = GetPos();
				}
				else
				{	
					mDes = GetPosByType(parent, (enumPosType)posType, mEffectCfg.destinationOffet);
				}
			}
			else
			{
				mDes = GetPosByType(parent, enumPosType.eTypeNode, mEffectCfg.destinationOffet, mEffectCfg.destinationType);
			}
			mAoeDes = (mTarget!=null && !mTarget.isDead) ? mTarget.character.transform.position : mDes;
			switch ((enumMoveType)mEffectCfg.routeType)
			{
			case enumMoveType.eLine:
				mEffectNode = new ENMoveLineUniform(this, mEffectCfg.speed);
				mEffectNode.AddChild(new ENTriggerByFrame(GetTriggerFrameByChar(mEffectCfg.speed)));
				mEffectNode.AddChild(new ENDeadByParent());
				break;
			case enumMoveType.eParabola:
				mEffectNode = new ENMoveParabolaUniform(this, mEffectCfg.speed, mEffectCfg.routeHight);
				mEffectNode.AddChild(new ENTriggerByFrame(GetTriggerFrameByChar(mEffectCfg.speed)));
				mEffectNode.AddChild(new ENDeadByParent());
				break;
			case enumMoveType.eParticleMove:
				mEffectNode = new ENMoveByParticle(this, mEffectCfg.speed);
				mEffectNode.AddChild(new ENTriggerByFrame(GetTriggerFrameByChar(mEffectCfg.speed)));
				mEffectNode.AddChild(new ENDeadByParent());
				break;
			default:
				// existDuration of 0 or less gives an unlimited life.
				if (existDuration > 0)
				{
					mEffectNode = new ENDeadByFrame(existDuration);
				}
				else
				{
					mEffectNode = new ENLifeInfinity();
				}
				Trigger(enumEffectEvent.eTrigger);
				break;
			}
								
			if (Mathf.Abs(mEffectCfg.spinVelocity) > float.Epsilon)
			{
				mEffectNode.AddChild(new ENRotateUniform(this, new Vector3(0, 0, mEffectCfg.spinVelocity)));
			}
			
			if (mEffectCfg.isTracing)
			{
				mEffectNode.AddChild(new ENBindTarget());
			}
			
			// hurtId and hurtCd are parallel lists. A loop trigger is added only when both the ID
			// and the resolved cooldown are nonzero, so with no skill config no hurt or buff loops
			// are added.
			for (int i = 0; i < mEffectCfg.hurtId.Count; ++i)
			{
				int cd = (mSkillCfg != null) ? (int)SkillUtils.GetSkillPoolValue(mSkillCfg, mEffectCfg.hurtCd[i]) : 0;
				if (mEffectCfg.hurtId[i] != 0 && cd != 0)
				{
					mEffectNode.AddChild(new ENTriggerByFrameLoop(cd, enumEffectEvent.eHurt, mEffectCfg.hurtId[i]));
				}
			}
			
			if (mEffectCfg.buffId != 0 && BuffCD != 0)
			{
				mEffectNode.AddChild(new ENTriggerByFrameLoop(BuffCD, enumEffectEvent.eBuff, mEffectCfg.buffId));
			}
			// soundIds and soundDelays are read as parallel lists.
			for (int i = 0; i < mEffectCfg.soundIds.Count; i++)
			{
				mEffectNode.AddChild(new ENSoundByFrame(mEffectCfg.soundIds[i], mEffectCfg.soundDelays[i]));
			}
            mCurFrame = 0;
		}
		
		public BattleCreationCfg GetCfg()
		{
			return mEffectCfg;
		}
		
		public bool IsInvokeObject(BattleCharacterController invoker)
		{
			return mSender != null ? (mSender.character == invoker) : false;
		}
		
		public void Trigger(enumEffectEvent evt, object data = null)
		{
            // Without a sender, no callback fires and no sub-effects spawn, as for a preloaded
            // instance.
            if (GetSender() == null)
            {
                return;
            }
			if (mTriggerCbFunc != null)
			{			
				mTriggerCbFunc(this, evt, data);
			}
			if (evt == enumEffectEvent.eTrigger)
			{
				_GenSubEffect(true);
			}
		}
		
		/// <summary>
		/// triggerCreateDelays and triggerCreateIds are parallel. With trigger true, entries with
		/// delay -1 spawn; otherwise entries whose delay equals mCurFrame spawn. FrameMove calls
		/// this before incrementing, so delay 0 spawns on the first FrameMove. Children inherit
		/// context through Play(cfg, parent) and can spawn their own.
		/// </summary>
		public void _GenSubEffect(bool trigger)
		{
			for (int i = 0; i < mEffectCfg.triggerCreateDelays.Count; ++i)
			{
				int delay = mEffectCfg.triggerCreateDelays[i];
				if ( trigger ?  delay == -1 : delay == mCurFrame)
				{
					var cfg = GameData.listBTCreationInfo.GetDataById(mEffectCfg.triggerCreateIds[i]);
					if (GetSender() != null && cfg != null)
					{
						EffectManager.Instance.AddEffect(cfg, this);
					}
				}
			}
		}
		
		/// <summary>
		/// Copies the skill config, callback, sender and target from the parent, and passes the
		/// parent on so eTypeParent can resolve. Returns whether InitData left the effect alive.
		/// </summary>
		public bool Play(BattleCreationCfg effectCfg, gsEffect parent)
		{
			if (effectCfg == null || parent == null)
			{
				return false;
			}
			
			mSkillCfg			= parent.mSkillCfg;
			mTriggerCbFunc		= parent.mTriggerCbFunc;
			mEffectCfg 			= effectCfg;
			mSender 			= parent.GetSender();
			mTarget 			= parent.GetTarget();
			InitData(GetDuration(), parent);	
			return !IsDie();
		}

		public bool Play(BattleSkillCfg skillCfg, BattleCreationCfg effectCfg, BattleMemberController sender, BattleMemberController pTarget = null, t_fnTriggerCallback cb = null)
		{
			
			if (effectCfg == null || sender == null)
			{
				return false;
			}
			
			mSkillCfg			= skillCfg;
			mTriggerCbFunc		= cb;
			mEffectCfg 			= effectCfg;
			mSender 			= sender;
			mTarget 			= pTarget;
			InitData(GetDuration());	
			return !IsDie();
		}
		
		/// <summary>
		/// mDes is preset to destPt, and with no target, target-based start and destination types
		/// resolve to destPt + offset before InitData overwrites mDes.
		/// </summary>
		public bool Play(BattleSkillCfg skillCfg, BattleCreationCfg effectCfg, BattleMemberController sender, Vector3 destPt, t_fnTriggerCallback cb = null)
		{
			if (effectCfg == null || sender == null)
			{
				return false;
			}
			
			mSkillCfg			= skillCfg;
			mTriggerCbFunc		= cb;
			mEffectCfg 			= effectCfg;
			mSender 			= sender;
			mTarget				= null;
			mDes				= destPt;
			InitData(GetDuration());				
			return !IsDie();
		}
		
		/// <summary>
		/// With no skill config, the duration comes from the parameter, and mDes is preset to the
		/// sender's position for target-based fallbacks.
		/// </summary>
		public bool Play(BattleCreationCfg effectCfg, BattleMemberController sender, int duration, t_fnTriggerCallback cb = null)
		{
			if (sender == null ||  effectCfg == null)
			{
				return false;
			}
			
			mSkillCfg			= null;
			mTriggerCbFunc		= cb;
			mEffectCfg 			= effectCfg;
			mSender 			= sender;
			mTarget				= null;
			mDes				= sender.GetPos();
			InitData(duration);				
			return !IsDie();
		}

		//预加载某特效
		public void Preload(BattleCreationCfg effectCfg)
		{
			// Loads and hides the instance. Stop's die flag is cleared again by Reset when the
			// pool reuses it.
			mEffectCfg = effectCfg;
			CreateInst();
			Stop();
		}

		//特效停止
		public void Stop()
		{
			m_bDie = true;
			SetVisible(false);
		}
		
		//特效销毁
		public void Destroy()
		{
			if (mEffectObj != null)
			{
				GameObject.Destroy(mEffectObj);
				mEffectObj = null;
			}
            mSender = null;
			mTarget = null;
			mEffectCfg = null;
		}

		//帧间更新
		public void Update()
		{
			if (mEffectCfg != null)
			{
				if (IsDie())
				{					
					return;
				}
				for (EffectNode node = mEffectNode; node != null; node = node.GetChild())
				{
					node.Update(mCurFrame, this);
				}	
			}
        }
		
		//帧更新
		public void FrameMove()
		{
			if (mEffectCfg != null)
			{
				if (IsDie())
				{					
					return;
				}
				for (EffectNode node = mEffectNode; node != null; node = node.GetChild())
				{
					node.FrameMove(mCurFrame, this);
				}
				_GenSubEffect(false);
				++mCurFrame;
			}
		}
		
		public void SetTriggerCB(t_fnTriggerCallback cbFunc)
		{
			mTriggerCbFunc = cbFunc;
		}
		
		/// <summary>
		/// The die flag is set before eDie fires, so the callback already sees IsDie() true.
		/// </summary>
		public void Die()
		{
			m_bDie= true;
			Trigger(enumEffectEvent.eDie);
			SetVisible(false);
		}
		
		public Vector3 GetDesPos()
		{
			return mDes;
		}
		
		public Vector3 GetAoeDesPos()
		{
			return mAoeDes;
		}

		public bool IsDie()
		{
			return m_bDie;
		}
			
		/// <summary>
		/// Returns the raw existDuration, not resolved through the skill pool as GetDuration is.
		/// </summary>
		int GetLife()
		{
			return mEffectCfg.existDuration;
		}
	
		bool IsBelongToChar(BattleMemberController pChar)
		{
			return mSender == pChar || mTarget == pChar;
		}
		
		public int GetCurrentFrame()
		{
 			return mCurFrame;
		}
		
		public void SetPos(Vector3 pos)
		{
			mPos = pos;
			if (mEffectObj != null)
			{
				mEffectObj.gameObject.transform.position = pos;
			}
		}
		
		public Vector3 GetPos()
		{
			return mPos;
		}
		
		public void SetRotate(Vector3 rotate)
		{
			if (mEffectObj != null)
			{
				mEffectObj.transform.eulerAngles = rotate;
			}
		}
		
		public Vector3 GetRotate()
		{
			if (mEffectObj != null)
			{
				return mEffectObj.gameObject.transform.eulerAngles;
			}
			return Vector3.zero;
		}
		
		public void SetScale(Vector3 scale)
		{
			if (mEffectObj != null)
			{
				mEffectObj.transform.localScale = scale;
			}
		}
		
		public void SetVisible(bool visible)
		{
			if (mEffectObj != null)
			{
				mEffectObj.gameObject.SetActive(visible);
			}
		}
	}
}
