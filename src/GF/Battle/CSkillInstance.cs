/*
 * Runs one skill cast frame by frame. A ResetData overload binds the caster, the skill config, its
 * event list and the targets or positions; Play starts the cast, and each FrameMove call advances
 * mCurFrame. Each frame it ends timed screen effects, replaces dead targets, applies buffs on the
 * buffDelay frame and fires the events whose Frame equals the current frame. Events go to
 * animation, effect, sound, screen-effect and stop-time handlers. Timed screen effects are listed
 * in mScrEffect and undone by _EndScrEffect. Effects created through EffectManager call back
 * OnTrigger, which tracks their ids and applies hurts and buffs. IsFinish and CanRemove decide
 * when the instance can be released.
 */
using BRIRETO.Battle;
using UnityEngine;
using System.Collections.Generic;
using Spine;

// 技能实例类
// 技能表现、缓存等功能
namespace GF.Battle
{
    /// <summary>
    /// Only one cast is active at a time. Each ResetData call first ends the previous cast, so the
    /// same instance can be reused for the next skill.
    /// </summary>
    public class CSkillInstance
    {
        // 临时变量，减少countoff
        private BattleMemberController mSelf; // 自身

        /// <summary>
        /// Filled by the single-target and team ResetData overloads, and swapped member by member
        /// in _UpdateTarget. A cast aimed only at positions leaves this empty.
        /// </summary>
        private List<BattleMemberController> mTargets = new List<BattleMemberController>();		// 技能目标
        /// <summary>
        /// Used for area effects when mTargets is empty. The teleport cut-in also takes its z from
        /// the first entry.
        /// </summary>
        private List<Vector3> mTargetPoses = new List<Vector3>(); // 技能目标位置

        /// <summary>
        /// Set by Play and Resume, and cleared by Pause, _End and InterruptSkill. FrameMove does
        /// nothing while it is false.
        /// </summary>
        private bool mPlaying;							    // 是否播放 
        /// <summary>
        /// Set once the event list is exhausted. IsFinish also checks mMaxFrame and mAnimEndFrame
        /// before it reports the cast as done.
        /// </summary>
        private bool mFinish = false;                       // 是否结束

        /// <summary>
        /// The frame at which the caster's Spine speed is put back to 1. -1 means no animation end
        /// is being tracked.
        /// </summary>
        private int mAnimEndFrame = -1;                     // 动画播放的最后一帧
        /// <summary>
        /// Cleared while a teleport cut-in is active and restored when that screen effect ends.
        /// </summary>
        private bool mCanMove = true;						// 是否允许移动角色

        /// <summary>
        /// Ids are added on eCreate and removed on eDie in OnTrigger. CanRemove waits for this list
        /// to empty, and _End removes every listed effect from EffectManager.
        /// </summary>
        private List<uint> mSkillEffects = new List<uint>(); // 当前技能的所有effectid
        
        public CSkillActions mSkillAction = null;			// 技能内容
        public BattleSkillCfg mSkillCfg = null;				// 技能配置
        /// <summary>
        /// Starts at 0 in ResetPlay, so Play handles frame 0. Each FrameMove adds 1 before anything
        /// else. It is compared against event frames, buffDelay and screen-effect end frames.
        /// </summary>
        private int mCurFrame; // 当前帧数
        /// <summary>
        /// The skill duration taken from the config in ResetData. While it is nonzero, IsFinish
        /// waits until mCurFrame reaches it.
        /// </summary>
        private int mMaxFrame; // 播序列帧时的播放的帧数

        /// <summary>
        /// Created on first use by _AddScrEffect, so every reader checks it for null first.
        /// </summary>
        private List<ScrEffect> mScrEffect;                 // 屏幕特效
        enum enumScrType
        {
            eNone, // 无
            eSlowTime, // 慢动作
            eBossCast, // BOSS技能背景
            eTeleport, // 瞬移
            eSorting, // 改变施法者或者体术类Buff的Sorting
            eShakeScr, // 震动屏幕
            eAnimator,// 新增动画类型，目前是boss的ani播放
        };
        /// <summary>
        /// One timed screen effect. _UpdateScrEffect never ends an entry whose ScrFrame is 0; only
        /// _EndAllScrEffect clears such an entry.
        /// </summary>
        class ScrEffect // 屏幕特效类
        {
            public enumScrType ScrType; // 特效类型
            public int ScrFrame; // 特效结束帧数
            /// <summary>
            /// Holds the caster's original Vector3 position for eTeleport and the
            /// List&lt;SortOrderDynamic&gt; for eSorting. For the other types it is null.
            /// </summary>
            public System.Object ScrData; // 数据
        };

        //---------------------------------构造函数---------------------------------//
        public CSkillInstance()
        {
            // 被动技能也需要构建
            mSkillAction = null;
            mSkillCfg = null;
            
            // Reset clears mFinish, so it is set back to true afterwards. With mMaxFrame 0 and
            // mAnimEndFrame -1, a new instance then reports IsFinish as true until a ResetData
            // call.
            Reset();
            mFinish = true;
        }

        public string name
        {
            get
            {
                // Returns an empty string when no config is bound.
                return (mSkillCfg != null) ? mSkillCfg.name : string.Empty;
            }
        }

        // 处理事件序列
        private void _HandleSequences()
        {
            // Relies on the event list being sorted by Frame in ascending order. The loop fires
            // every event whose Frame equals mCurFrame and stops at the first event that lies
            // later.
            if (mFinish) return;

            List<CSkillEvent> ListEvents = mSkillAction.GetEventList();
            // 在ListEvent内搜索当前帧内需要进行触发的事件并且进行事件触发
            int i = 0;
            for (; i < ListEvents.Count; ++i)
            {
                var pEvent = ListEvents[i];
                if (pEvent.Frame == mCurFrame)
                {
                    _HandleEvent(pEvent);
                }
                else if (mCurFrame < pEvent.Frame)
                {
                    break;
                }
            }

            // && binds tighter than ||. For example, with events at frames 3 and 5 and TotalFrames
            // 8, frame 5 leaves i at 2 but 5 < 8, so the cast is not finished yet; at frame 8 it
            // finishes. If a later event is still pending, the loop breaks early and i stays below
            // Count.
            if (ListEvents.Count == 0 || mCurFrame >= mSkillAction.TotalFrames && i == ListEvents.Count)
            {
                mFinish = true;
            }
        }

        private void ResetAnim()
        {
            mAnimEndFrame = -1;
            // Resets the caster's animation speed, which _HandleAnimationEvent may have changed
            // for the previous clip.
            mSelf.skeletonAnimation.timeScale = 1.0f; // 恢复动画速度
        }
        private void _HandleAnimationEvent(CSEAnimation pEvent)
        {
            if (mSelf == null) return;
            // A previous clip's end is still being tracked, so its speed change is undone before
            // the new clip starts.
            if (mAnimEndFrame > 0)
            {
                ResetAnim();
            }

			string SkillAniName = SkillUtils.GetSkillAniName(pEvent.AnimationID);
			// Falls back to the name for animation id 0 when the caster has no clip for this id.
			if (!mSelf.HasAnimation(SkillAniName)) SkillAniName = SkillUtils.GetSkillAniName(0);
                TrackEntry trackEntry = mSelf.SetSpine(SkillAniName, 1, false, false);
                if (trackEntry != null)
                {
                    // A speed of 0 or below falls back to 1, which also prevents a division by
                    // zero on the next line.
                    var timeScale = pEvent.Speed < float.Epsilon ? 1.0f : pEvent.Speed;
                    // 知道播放结束当前动画的多时间播完，那么实际的时间跟事件下的帧数乘上结束当前动画时间，应该就是播放完毕的帧数
                    // 经过测试，在设置了timeScale之后，Spine的endTime是相应的改变了的，所以这里可以直接使用endTime进行计算。
                    mAnimEndFrame = mCurFrame + Mathf.CeilToInt(trackEntry.EndTime / Time.fixedDeltaTime / timeScale); // 每一帧都FrameMove啊
                    mSelf.skeletonAnimation.timeScale = timeScale; // 加速或者减速
                }

                // 如果是形态变化，那么其他角色的动作与之保持一致,比如打了变身技能，那么大家都变身
                if (mSkillCfg.isFormAction)
                {
                    // Every other member of the caster's character plays the same clip, except a
                    // member whose current skill refuses to be replaced by this one (see
                    // CanSwtichSkillInstance).
                    for (int i = 0; i < mSelf.character.listMember.Count; ++i)
                    {
                        var member = mSelf.character.listMember[i];
                        if (mSelf != member)
                        {
                            var skilll = member.GetCurSkillInstance();
                            if (skilll != null && !skilll.CanSwtichSkillInstance(this)) continue;
                            member.SetSpine(SkillAniName, 1, false, false);
                            // Other members take the same guarded speed as the caster, so a zero
                            // or negative speed falls back to 1.
                            member.skeletonAnimation.timeScale = pEvent.Speed < float.Epsilon ? 1.0f : pEvent.Speed;
                        }
                    }
                }
        }

        /// <summary>
        /// Targets take precedence over positions. An effect is created for each entry, but a
        /// non-clone effect stops after the first entry, so only one instance is made.
        /// </summary>
        private void _HandleEffectEvent(CSEEffect pEvent)
        {
            if (mSelf != null && pEvent.EffectCfg != null)
            {
                // 如果有效果目标，那么TargetPos无效
                if (mTargets.Count > 0)
                {
					for(int i = 0;i<mTargets.Count;i++)
					{
						_GenEffect(pEvent.EffectCfg,mTargets[i]);
						// 检查Incloned,如果有，那么只取一个有效目标
						if (!pEvent.EffectCfg.isClone)
						{
							return;
						}
					}
                    
                }
                else if(mTargetPoses.Count > 0)
                {
					for(int i = 0;i<mTargetPoses.Count;i++)
					{
						_GenEffect(pEvent.EffectCfg, mTargetPoses[i]);
						if (!pEvent.EffectCfg.isClone)
						{
							return;
						}
					}
                }
            }
        }

        private void _HandleSoundEvent(CSESound pEvent)
        {
            if (mSelf == null) return;
            // A SoundID of 0 means the event plays nothing.
            if (pEvent.SoundID == 0) return; // 不播放音效

            // The numeric id is cast straight to the AudioBT enum.
            CommonAudioController.PlayBattle((AudioBT)pEvent.SoundID); // 调用CommAudioController来播放战斗音效
        }

        //---------------------------------屏幕特效---------------------------------//
        void _GhostEnd()
        {
            // Runs from the fixed timer started by the eSkillTrail cut-in. It stops its own timer,
            // so it runs only once.
            var ghost = mSelf.character.GetComponent<SkeletonGhost>();
            if (ghost != null)
            {
                ghost.enabled = false;
            }
            BattleFrameManager.StopFixedTimer(_GhostEnd);
        }

        private void _HandleScrEffectEvent(CSEScrEffect pEvent)
        {
            // Applies to every cut-in type, so a zero-length event of any kind has no effect.
            if (pEvent.Duration <= 0) return; // 没时间没表演一个屁

            switch (pEvent.ID)
            {
                // With skill performance enabled, BattleController handles the whole show.
                // Otherwise a local activation effect, a white flash and a random cast voice are
                // played here.
                case (int)enumCutinType.eSkillActivate: // 技能发动(黑->白闪->闭幕)
                    if (ConfigData.skillPerformance) // 启动技能演出
                    {
                        BattleController.Instance.TriggerActivateSkillEvent(mSelf.character, this); // 技能发动
                    }
                    else
                    {
                        // 创建技能发动表现
                        BattleController.Instance.CreateEffect(EffectType.技能发动, mSelf.transform, new Vector3(0, 1f, 0), true);
                        mSelf.animator.Play("WhiteFlash");

                        // 播放技能咏唱声
                        int index = GFRandom.Range(0, 3);
                        VoiceType voice = VoiceType._SKILL1_;
                        // An index of 1 or 2 picks SKILL2 or SKILL3; any other value keeps SKILL1.
                        if (index == 1) { voice = VoiceType._SKILL2_; }
                        else if (index == 2) { voice = VoiceType._SKILL3_; }

                        CommonAudioController.PlayCharacterVoice(mSelf.character.gun.info.code, voice);
                    }
                    break;
                case (int)enumCutinType.eShakeScr: // 抖屏
                    // infos[0] optionally names a camera clip. It replaces the "CameraQuake" clip
                    // in an override controller that wraps the camera's current controller.
                    if (pEvent.infos != null && pEvent.infos.Length >= 1)
                    {
                        AnimationClip clip_Camera = (AnimationClip)ResManager.GetObjectByPath("CameraAnim/" + pEvent.infos[0], ".anim", null);
                        if (clip_Camera != null)
                        {
                            AnimatorOverrideController overrideController = new AnimatorOverrideController();
                            overrideController.runtimeAnimatorController = BattleController.Instance.animatorCamera.runtimeAnimatorController;
                            overrideController["CameraQuake"] = clip_Camera;

                            BattleController.Instance.animatorCamera.runtimeAnimatorController = overrideController;
                        }
                    }
                    // The quake starts whether or not a clip was found. The eShakeScr screen
                    // effect registered below stops it after Duration frames.
                    BattleController.Instance.animatorCamera.enabled = true; // 打开摄像机的动画组件
                    BattleController.TriggerCameraQuake(true); // 摄像机震动
                    _AddScrEffect(enumScrType.eShakeScr, mCurFrame + pEvent.Duration);
                    break;
                case (int)enumCutinType.eBossCast: // BOSS大招(切入背景前景)
                    // 这里注意，emenydata的持续时间如果设置的是0，那么这么调用是不对的
                    if (pEvent.infos != null && pEvent.infos.Length >= 4)
                    {
                        mSelf.character.StartCoroutine(BattleBossSkillBackgroundController.Instance.TriggerSkill(mSelf.character.transform, pEvent.infos[0], pEvent.infos[1], pEvent.infos[2], pEvent.infos[3]));
                    }
                    else
                    {
                        mSelf.character.StartCoroutine(BattleBossSkillBackgroundController.Instance.TriggerSkill(mSelf.character.transform, string.Empty, string.Empty, string.Empty, string.Empty));
                    }

                    // BOSS大招的时候是否停止战斗(时间）
                    if (pEvent.infos!=null && pEvent.infos.Length >= 5 && pEvent.infos[4] == "1") 
                    {
                        BattleFrameManager.GamePause(true);
                        _AddScrEffect(enumScrType.eBossCast, mCurFrame + pEvent.Duration);
                    }
                    break;
                case (int)enumCutinType.eSkillTrail: // 技能残影
                    // The trail is ended by a fixed timer rather than by mScrEffect, so
                    // _EndAllScrEffect does not switch it off.
                    var skg = mSelf.character.GetComponent<SkeletonGhost>();
                    if (skg != null)
                    {
                        skg.enabled = true;
                        BattleFrameManager.AddFixedTimer(this, _GhostEnd, pEvent.Duration);
                    }
                    break;
                case (int)enumCutinType.eTeleport: // 瞬移控制
                    Vector3 pos = mSelf.character.transform.position;
                    // The position is stored before the move, so _EndScrEffect can restore it.
                    // Only z is copied from the first target position; x and y stay the same.
                    _AddScrEffect(enumScrType.eTeleport, mCurFrame + pEvent.Duration, pos);
                    if (mTargetPoses.Count > 0)
                    {
                        pos.z = mTargetPoses[0].z;
                    }
                    mSelf.transform.position = pos;
                    // Movement stays blocked until the eTeleport screen effect ends and restores
                    // the position.
                    mCanMove = false;
                    mSelf.character.IsTeleport = true;
                    break;
                case (int)enumCutinType.eChangeSorting: //  // 改变Sorting
                    // Each info has the form "name:order". "self" changes the caster's
                    // SortOrderDynamic, adding the component if it is missing. Any other name
                    // matches the config code of this cast's live effects and changes every
                    // SortOrderDynamic under them. The changed components are kept so that
                    // eSorting can switch them back.
                    List<SortOrderDynamic> sortOrderDy = new List<SortOrderDynamic>();
                    for (int i = 0; i < pEvent.infos.Length; i++)
                    {
                        string[] temp = pEvent.infos[i].Split(':');// 数据格式：bullet023:5102
                        // Entries without a ':' are skipped.
                        if (temp == null || temp.Length < 2) continue; // 解析错误了，那么绕过去
                        int order = 0;
                        if (temp[0] == "self") // 角色本身
                        { 
                            SortOrderDynamic order_dy = mSelf.gameObject.GetComponent<SortOrderDynamic>();
                            if (order_dy == null)
                            {
                                order_dy = mSelf.gameObject.AddComponent<SortOrderDynamic>();
                            }
                            // If parsing fails, order stays 0.
                            int.TryParse(temp[1], out order);

                            order_dy.SwitchOrder(false, order);
                            
                            sortOrderDy.Add(order_dy);
                        }
                        else // 特效SORTING
                        {
                            for (int j = 0; j < mSkillEffects.Count; j++)
                            {
                                var skeleffect = EffectManager.Instance.GetEffect(mSkillEffects[j]);
                                if (skeleffect != null && skeleffect.gameObject != null && skeleffect.GetCfg().code == temp[0])
                                {
                                    var sortOrder = skeleffect.gameObject.GetComponentsInChildren<SortOrderDynamic>(true); // 带上inactive
                                    if (sortOrder != null)
                                    {
                                        for (int m = 0; m < sortOrder.Length; m++)
                                        {
                                            int.TryParse(temp[1], out order);
                                            sortOrder[m].SwitchOrder(true, order);
                                            sortOrderDy.Add(sortOrder[m]);
                                        }
                                    }
                                }
                            }
                        }// end for sort effect
                    } // end for loop
                    _AddScrEffect(enumScrType.eSorting, mCurFrame + pEvent.Duration, sortOrderDy);
                    break;
                case (int)enumCutinType.eTargetAnimatorUI: // 战斗主UI配合BOSS大招演出动画
                    // Plays infos[0] on every member's animator unless the caster is dead.
                    // eAnimator is registered either way, and its end plays "Default".
                    if (pEvent.infos!=null && pEvent.infos.Length > 0 && !mSelf.character.IsDead())
                    {
                        foreach (var member in mSelf.character.listMember)
                        {
                            member.animator.Play(pEvent.infos[0]);
                        }
                    }
                    _AddScrEffect(enumScrType.eAnimator, mCurFrame + pEvent.Duration);
                    break;
            }
        }

        private void _HandleStopTimeEvent(CSEStopTime pEvent)
        {
            if (pEvent.Duration <= 0) return;
            // The stop or slow lasts Duration frames. A speed at or below epsilon means a full
            // stop (see _SlowTime).
            _SlowTime(pEvent.Speed, pEvent.Duration);
        }

        private void _EndScrEffect(ScrEffect effect)
        {
            // Undoes whatever the matching cut-in changed. It is called when ScrFrame is reached
            // and for every entry when the cast ends or is interrupted.
            switch (effect.ScrType)
            {
                case enumScrType.eSlowTime: // 慢动作到达最后一帧，恢复正常
                    _SlowEnd();
                    break;
                case enumScrType.eBossCast: // boss技能演出到达最后一帧，恢复战斗
                    BattleFrameManager.GamePause(false);
                    break;
                case enumScrType.eTeleport: // 瞬移到达最后一帧，恢复角色位置
                    // Puts back the position saved when the teleport started.
                    mSelf.transform.position = (Vector3)effect.ScrData;
                    effect.ScrData = null;
                    mCanMove = true;
                    mSelf.character.IsTeleport = false;
                    // While the character is still in the MOVE state, the move animation is
                    // applied again after the teleport.
                    if (mSelf.character.status == CommandState.MOVE) mSelf.character.SetMemberAnimation("move", 1, true); // 当是移动状态的时候播放移动动画(避免两次set动画)
                    break;
                case enumScrType.eShakeScr: // 震动到达最后一帧，恢复正常
                    BattleController.TriggerCameraQuake(false);
                    BattleController.Instance.animatorCamera.enabled = false; // 关上摄像机的动画组件
                    break;
                case enumScrType.eSorting: // 改变施法这或者体术类Buff的Sorting
                    List<SortOrderDynamic> sortOrderDy = (List<SortOrderDynamic>)effect.ScrData;
                    
                    if (sortOrderDy != null)
                    {
                        for (int i = 0; i < sortOrderDy.Count; i++)
                        {
                            sortOrderDy[i].SwtichBack();
                        }
                        sortOrderDy.Clear();
                    }
                    effect.ScrData = null;
                    break;
                case enumScrType.eAnimator:
                    // Members go back to the "Default" animator state only while the caster is
                    // alive.
                    if (!mSelf.character.IsDead())
                    {
                        for (int i = 0; i < mSelf.character.listMember.Count; i++)
                        {
                            mSelf.character.listMember[i].animator.Play("Default");
                        }
                    }
                    break;
            }// endswith
        }

        private void _UpdateScrEffect()
        {
            if (mScrEffect == null) return;
            // Walks backwards so that Remove does not skip entries. For example, an effect added
            // at frame 10 with Duration 5 has ScrFrame 15 and ends on the FrameMove that reaches
            // frame 15.
            for (int i = mScrEffect.Count - 1; i >= 0; i--)
            {
                var effect = mScrEffect[i];
                if (effect.ScrFrame != 0 && mCurFrame >= effect.ScrFrame)
                {
                    _EndScrEffect(effect);
                    mScrEffect.Remove(effect);
                }
            }
        }
        
        // 创建一个新的屏幕特效
        private void _AddScrEffect(enumScrType ScrType, int ScrFrame, System.Object ScrData = null)
        {
            if (mScrEffect == null) mScrEffect = new List<ScrEffect>();
            ScrEffect effect = new ScrEffect();
            effect.ScrType = ScrType;
            effect.ScrFrame = ScrFrame;
            effect.ScrData = ScrData;
            mScrEffect.Add(effect);
        }

        // 结束所有的屏幕特效
        private void _EndAllScrEffect()
        {
            if (mScrEffect == null) return;
            // Ends every registered effect whatever its frame. Used by _End and InterruptSkill.
            for (int i = mScrEffect.Count - 1; i >= 0; i--)
            {
                _EndScrEffect(mScrEffect[i]);
            }
            mScrEffect.Clear();
        }

        // 减速完毕
        private void _SlowEnd()
        {
            // Time.timeScale is Unity's global clock, so ending a slow motion puts back the whole
            // game speed: 1 in normal mode, otherwise the recorder's speed.
            if (BattleRecorderController.Instance.mode == BattleRecorderController.RecordMode.Normal)
            {
                Time.timeScale = 1.0f; // 恢复正常战斗速度
            }
            else
            {
                Time.timeScale = BattleRecorderController.Instance.timeScale; 
            }
            
        }

        // 慢动作
        private void _SlowTime(float scale, int frame)
        {
            // A zero speed hands the stop to SkillUtils.StopBattleTime for the given frames and
            // then calls IgnoreStopTime on the caster's character; no eSlowTime entry is added.
            // Any other speed sets the global time scale, and _SlowEnd restores it at mCurFrame +
            // frame.
            if (scale <= float.Epsilon)
            {
                SkillUtils.StopBattleTime(frame); // 停止战斗动画
                mSelf.character.IgnoreStopTime();
            }
            else
            {
                Time.timeScale = scale;
                _AddScrEffect(enumScrType.eSlowTime, mCurFrame + frame);
            }
        }
        //---------------------------------END 屏幕特效---------------------------------//

        /// <summary>
        /// 根据技能的类型来调用不同的函数
        /// </summary>
        /// <param name="pEvent"></param>
        private void _HandleEvent(CSkillEvent pEvent)
        {
            // Each event is cast to the subclass that matches its EventType. An unknown type is
            // only logged.
            switch (pEvent.EventType)
            {
                case CSkillEvent.SKILL_EVENT_TYPE.SKILL_EVENT_ANIMATION:
                    _HandleAnimationEvent((CSEAnimation)pEvent);
                    break;
                case CSkillEvent.SKILL_EVENT_TYPE.SKILL_EVENT_EFFECT:
                    _HandleEffectEvent((CSEEffect)pEvent);
                    break;
                case CSkillEvent.SKILL_EVENT_TYPE.SKILL_EVENT_SOUND:
                    _HandleSoundEvent((CSESound)pEvent);
                    break;
                case CSkillEvent.SKILL_EVENT_TYPE.SKILL_EVENT_SCREFFECT:
                    _HandleScrEffectEvent((CSEScrEffect)pEvent);
                    break;
                case CSkillEvent.SKILL_EVENT_TYPE.SKILL_EVENT_STOPTIME:
                    _HandleStopTimeEvent((CSEStopTime)pEvent);
                    break;
                default:
                    NDebug.LogError("未知的技能事件类型！");
                    break;
            }
        }

        // 特效伤害类型
        private enumCollidePattern _GetEffectCollidePatten(BattleCreationCfg pProp)
        {
            if (pProp == null || mSkillCfg == null || mSelf == null)
            {
                return enumCollidePattern.eCollidePattenTarget;
            }

            return enumCollidePattern.eCollidePattenEnemy;
        }

        // 创建技能特效
        // 作用类型有：点对点有固定坐标的特效，场景区域特效（无固定坐标）
        // 此函数在处理非区域特效（自身点对点或者自身对目标），区域特效通过hit函数来处理。
        // 音效只在人物发出，创建特效的时候不调用
        private void _GenEffect(BattleCreationCfg pProp, BattleMemberController pTarget)
        {
            // A null target is skipped. A normal skill spawns one effect from the caster. A form
            // skill spawns one from each member, including the caster, but skips members whose
            // current skill refuses the switch. Every effect reports back through OnTrigger.
            if (mSkillCfg == null || pTarget == null) return;

			if (!mSkillCfg.isFormAction)
			{
				EffectManager.Instance.AddEffect(mSkillCfg, pProp, mSelf, pTarget, OnTrigger);
			}
			else
			{
				for (int i = 0;i < mSelf.character.listMember.Count;++i)
				{
					var member = mSelf.character.listMember[i];
					if (mSelf != member)
					{
						var skilll = member.GetCurSkillInstance();
						if (skilll!=null && !skilll.CanSwtichSkillInstance(this)) continue;
					}
					EffectManager.Instance.AddEffect(mSkillCfg, pProp, member, pTarget, OnTrigger);
				}
			}
        }

        // 创建对场景特效
        private void _GenEffect(BattleCreationCfg pProp, Vector3 ptDes)
        {
            if (mSkillCfg == null) return;

            // A position effect is always spawned from the caster alone, even for form skills.
            EffectManager.Instance.AddEffect(mSkillCfg, pProp, mSelf, ptDes, OnTrigger);
        }

        private void _ClearGoal()
        {
            mTargets.Clear();
            mTargetPoses.Clear();
        }

        // 结束技能
        public void _End()
        {
            // Fully stops the cast: screen effects are undone, the animation speed is reset, every
            // tracked effect is removed, and playback state and targets are cleared. Each
            // ResetData overload calls this first.
            _EndAllScrEffect();

            if (mAnimEndFrame > 0)
            {
                ResetAnim();
            }

            for (int i = 0; i < mSkillEffects.Count; ++i)
            {
                EffectManager.Instance.RemoveEffect(mSkillEffects[i]); // 从战场中移除基础效果
            }
            mSkillEffects.Clear();

            mMaxFrame = 0;

            mPlaying = false;						// 整个技能播放完成
            mFinish = true;
            _ClearGoal();
        }

        // 实际播放一帧的技能内容，如果有事件则触发
        public void _Replay()
        {
            // Runs buffs and events for the current frame without advancing it and without the
            // target checks in FrameMove.
            _HandleBuff();
            _HandleSequences();
        }


        private void _GenHurtBuff(BattleCharacterController target, BattleHurtCfg hurtCfg)
        {
            // A buffRate of 0 means no buff. The pool value is a percentage, so 50 gives a 0.5
            // chance. One layer is added directly to the target.
            if (hurtCfg.buffRate != 0)
            {
                // 命中计算和buff无关
                if (GameData.GetProb(SkillUtils.GetSkillPoolValue(mSkillCfg, hurtCfg.buffRate) * 0.01f))
                {
                    var buff = GameData.listBTBuffCfg.GetDataById(hurtCfg.buffID);
                    if (buff == null || buff.IsAvailableOnTarget(target) == false) return;
                    CharacterCondition condition = new CharacterCondition(mSkillCfg, buff, 1);
                    target.conditionListSelf.Add(condition); // 第一层需要直接上到目标的效果列表内容区
                }
            }
        }

        private float _GetDamageByHurtCfg(float damage, BattleHurtCfg hurtCfg)
        {
            // The ratio is a percentage: power 100 with ratio 150 gives 150.
            return damage * SkillUtils.GetSkillPoolValue(mSkillCfg, hurtCfg.damageRatio) * 0.01f;
        }

        private float _GetDamageByArmor(float damage, BattleCharacterController sender, BattleCharacterController target)
        {
            // Adds piercing minus armor, capped from above at armor_piercing_harm, and keeps the
            // result at least 1. For example, piercing 20 against armor 50 gives -30, so 100
            // becomes 70 and 20 becomes 1; a difference of 40 with a cap of 15 adds only 15.
            int maxArmor = Data.GetInt("armor_piercing_harm");
			int sub = sender.realtimePiercing - target.realtimeArmor;
			return (damage + ((sub > maxArmor ? maxArmor : sub) )) > 1 ? damage + ((sub > maxArmor ? maxArmor : sub) ) : 1;
        }

        private float _GetDamageByCrit(float damage, float critHarmRate, BattleHurtCfg hurtCfg, bool isCrit)
        {
            // A crit multiplies by (1 + critHarmRate) times criticalHitRate percent. extraDamage
            // is added whether or not the hit crits. For example, rate 0.5, criticalHitRate 100,
            // damage 100 and extra 10 give 160.
            float critHarm = isCrit ? (1 + critHarmRate) * SkillUtils.GetSkillPoolValue(mSkillCfg, hurtCfg.criticalHitRate) * 0.01f : 1;
            return damage * critHarm + SkillUtils.GetSkillPoolValue(mSkillCfg,hurtCfg.extraDamage); // 额外伤害
        }

        private bool _IsCriticalHit(float crit, BattleHurtCfg hurtCfg)
        {
            // A hurt with isCriticalHit false never crits. Otherwise the chance is crit scaled by
            // criticalHitRate percent, the same value that also scales crit damage.
            return hurtCfg.isCriticalHit && GameData.GetProb(crit * SkillUtils.GetSkillPoolValue(mSkillCfg, hurtCfg.criticalHitRate) * 0.01f);
        }

        // 创建特效对目标的伤害
        // DamageModel#2015-6-12
        private void _GenHurt(gsEffect hitEffect, int hurtid, BattleCharacterController target)
        {
            // Single-target hurt: buff roll, optional child creation, crit and hit rolls, damage
            // after float, armor and crit, armor display type, Hurted call, sounds and knockback.
            var sender = mSelf.character;
            var hurtCfg = GameData.listBTHurtCfg.GetDataById((int)hurtid);
            if (hurtCfg == null) return;

            if (sender.IsDead()) return; // 施放者已经死亡，无法再产生伤害了


            // The buff roll happens before the hit roll, so a miss can still apply the buff.
            _GenHurtBuff(target, hurtCfg); // Harm产生Buff

            //--- 当此HURT的CD为0的时候产生伤害特效
            if (hurtCfg.triggerCreationId != 0)
            {
                // The creation is looked up by triggerCreationId.
                var cfg = GameData.listBTCreationInfo.GetDataById((int)hurtCfg.triggerCreationId);
                EffectManager.Instance.AddEffect(cfg, hitEffect); // 需要法人子特效
            }

            // 伤害演算
            int HurtDamage = 0; // 真实伤害数值
            // 暴击只有在技能的脚本创建的时候有效，在CanCrit条件下再进行暴击检测
            var IsCrit = _IsCriticalHit(sender.realtimeCrit, hurtCfg);
            bool IsMiss = false;
            float dodge = target.realtimeDodge;
            float hit = sender.realtimeHit;
            var baseValue = 1f;
            // Hit chance is hit / (dodge + hit). For example, hit 60 and dodge 20 give 0.75.
            var hitLine = baseValue * hit / (dodge + baseValue * hit);
            var damage_base = _GetDamageByHurtCfg(sender.realtimePow, hurtCfg);
            // A hurt that cannot miss always lands. Otherwise a blinded sender always misses, and
            // an unblinded one must pass the hitLine roll.
            if (!hurtCfg.isMiss || (sender.isBlind == false && GameData.GetProb(hitLine))) // 无MISS,不判定miss或者miss判定成功了
            {
                // Damage varies by ±floatWide. For example, floatWide 0.1 gives a factor from 0.9
                // to 1.1.
                damage_base = UnityEngine.Random.Range(1 - hurtCfg.floatWide, 1 + hurtCfg.floatWide) * damage_base; // 浮动伤害
				if (hurtCfg.isArmor)
				{
					// 取数据的时候没有RANDOM真实护甲。
					damage_base = _GetDamageByArmor(damage_base, sender, target);
				}
				damage_base = _GetDamageByCrit(damage_base, sender.gun.criHarmRate * 0.01f, hurtCfg, IsCrit);
				// Rounded up and kept non-negative. Damage from friendly senders is also added to
				// the battle's damage record.
				HurtDamage = Mathf.Max(Mathf.CeilToInt(damage_base), 0); // 最终伤害结果(向上取整)
                if (sender.isFriendly)
                {
                    BattleController.Instance.AddDamage(sender.gun.id, HurtDamage);
                }
            }
            else
            {
                IsMiss = true;
            }
            // No target armor gives All_None. An armored target hit by a sender without equipAp
            // gives None_Defense. Otherwise the type is Armor_Defense, or its crit variant when
            // the hit crits.
            ArmorDefenseType armorDefense = ArmorDefenseType.All_None;

            if (target.gun.armor <= 0)
            {
                armorDefense = ArmorDefenseType.All_None;
            }
            else if (sender.gun.equipAp <= 0 && target.gun.armor > 0)
            {
                armorDefense = ArmorDefenseType.None_Defense;
            }
            else if (sender.gun.equipAp > 0 && target.gun.armor > 0 && !IsCrit)
            {
                armorDefense = ArmorDefenseType.Armor_Defense;
            }
            else if (sender.gun.equipAp > 0 && target.gun.armor > 0 && IsCrit)
            {
                armorDefense = ArmorDefenseType.Armor_Defense_Crit;
            }

            // A miss passes 0 damage with the miss flag. The third flag is true for crits and for
            // any skill that is not a common skill.
            target.Hurted(HurtDamage, false, IsCrit || !mSkillCfg.IsCommonSkill(), IsMiss, armorDefense); // miss信息写入，用于头像区不计算伤害
			if(HurtDamage > 0)
			{
				if (armorDefense == ArmorDefenseType.None_Defense)
				{
					AudioBT mAudioBt = AudioBT.BT_BulletSputtering_1;
					CommonAudioController.PlayBattle(mAudioBt);
				}
				else
				{
					// The int Range excludes the upper bound, so the +1 makes the third flesh-hit
					// sound reachable.
					CommonAudioController.PlayBattle((AudioBT)Random.Range((int)AudioBT.BT_WpHitFlesh_1, (int)AudioBT.BT_WpHitFlesh_3 + 1));
				}

				// Knockback needs a nonzero targetMove, a nonzero beatBackPercent and a target
				// that CanHitBack. It then rolls beatBackPercent as a percentage.
				if (hurtCfg.targetMove != 0 && hurtCfg.beatBackPercent != 0 && target.CanHitBack()) // 命中动作不为0，在击退概率内,不是大招施放的
				{
					if (GameData.GetProb(SkillUtils.GetSkillPoolValue(mSkillCfg, hurtCfg.beatBackPercent) * 0.01f))
					{
						target.HitBack(SkillUtils.GetSkillPoolValue(mSkillCfg, hurtCfg.targetMove)); // 后退距离为
					}
				}
			}
			if (IsMiss)
			{
				// A miss plays one of the four pass-by sounds at random.
				CommonAudioController.PlayBattle((AudioBT)Random.Range((int)AudioBT.BT_WpPassBy_1, (int)AudioBT.BT_WpPassBy_4 + 1));
			}
        }

        // 创建Buff对场景内所有目标的Buff
        private void _GenBuff(gsEffect hitEffect, BattleFieldTeamHolder teamData, BattleBuffCfg cfg)
        {
            if (cfg == null) return;
            // The buff is applied around the effect's position by the team holder, using this
            // skill and the effect's config.
            teamData.CastAoeBuffDebuff(hitEffect.GetPos(), mSkillCfg, cfg, hitEffect.GetCfg());
        }

        // 创建Aoe
        private void _GenAoe(gsEffect hitEffect, int hurtid, BattleFieldTeamHolder teamData)
        {
            // Uses the same ratio and crit steps as _GenHurt but has no hit roll, float or armor.
            // The damage is truncated by the int cast instead of rounded up, so 150.7 becomes 150.
            var hurtCfg = GameData.listBTHurtCfg.GetDataById((int)hurtid);
            if (hurtCfg == null) return;

            if (hurtCfg.triggerCreationId != 0)
            {
                var cfg = GameData.listBTCreationInfo.GetDataById((int)hurtCfg.triggerCreationId);
                EffectManager.Instance.AddEffect(cfg, hitEffect); // 需要法人子特效
            }
            var isCriticalHit = _IsCriticalHit(mSelf.character.realtimeCrit,hurtCfg); // 是否造成暴击
            var damage_base = _GetDamageByHurtCfg(mSelf.character.realtimePow, hurtCfg);
            damage_base = _GetDamageByCrit(damage_base, mSelf.character.gun.criHarmRate * 0.01f, hurtCfg, isCriticalHit);
            teamData.CastAoeDamage(Mathf.Max((int)damage_base,0), hitEffect.GetPos(), mSkillCfg, hitEffect.GetCfg(), isCriticalHit,hurtCfg.isFormHurt); // 产生伤害
        }

        // 获取此特效附加效果要影响的队伍信息
        private BattleFieldTeamHolder _GetTeamData(gsEffect hitEffect)
        {
            // eFriend selects the caster's friendly team. eEnemy and any other value select the
            // enemy team.
            var nType = (gsEffect.enumAffect)hitEffect.GetCfg().effectType;

            switch (nType)
            {
                case gsEffect.enumAffect.eEnemy:
                default:
                    return mSelf.character.enemyTeamData;
                case gsEffect.enumAffect.eFriend:
                    return mSelf.character.friendlyTeamData;
            }
        }

        // 创建AOE效果
        private void _GenHurts(gsEffect hitEffect, BattleCharacterController target = null)
        {
            // hurtId and hurtCd are read as parallel lists with the same index. Only entries with
            // a nonzero id and a zero cd fire here.
            int num = hitEffect.GetCfg().hurtId.Count;
            // 从数据表里获取本特效的hudCd
            // 根据hurtId产生伤害（AOE类型）
            for (int i = 0; i < num; ++i)
            {// 只有当hurtId不为0并且当前计数cd为0的时候才触发hurt
                if (hitEffect.GetCfg().hurtId[i] != 0 && hitEffect.GetCfg().hurtCd[i] == 0)
                {
                    // With a target, each hurt is resolved against that one character. Without
                    // one, it becomes area damage on the team chosen by _GetTeamData.
                    if (target != null)
                    {
                        _GenHurt(hitEffect, hitEffect.GetCfg().hurtId[i], target);
                    }
                    else
                    {
                        _GenAoe(hitEffect, hitEffect.GetCfg().hurtId[i], _GetTeamData(hitEffect));
                    }
                }
            }
        }

        // OnTrigger
        public void OnTrigger(gsEffect hitEffect, enumEffectEvent evt, System.Object data)
        {// 特效的五种状态，产生，触发伤害，触发buff，开始销毁，销毁以后
            // Called by EffectManager for effects this instance created. data carries a boxed int
            // id for eHurt and eBuff.
            if (hitEffect == null || hitEffect.GetCfg() == null) return;

            switch (evt)
            {
                case enumEffectEvent.eCreate:
                    // Tracking ids lets CanRemove wait for live effects and lets _End remove them.
                    mSkillEffects.Add(hitEffect.GetID());
                    break;
                case enumEffectEvent.eDie:
                    mSkillEffects.Remove(hitEffect.GetID());
                    break;
                case enumEffectEvent.eHurt: // 造成伤害
                    // An id of 0 is ignored.
                    if ((int)data != 0)
                    {
                        _GenAoe(hitEffect, (int)data, _GetTeamData(hitEffect));
                    }
                    break;
                case enumEffectEvent.eBuff: // 添加BUFF
                    if ((int)data != 0)
                    {
                        _GenBuff(hitEffect, _GetTeamData(hitEffect), GameData.listBTBuffCfg.GetDataById((int)data));
                    }
                    break;
                case enumEffectEvent.eTrigger: // 每一帧的触发在这里
					// Enemy effects hurt each living current target one by one; with an empty
					// target list they hurt no one. Other effects deal area damage instead.
					if(hitEffect.GetCfg().effectType == (int)gsEffect.enumAffect.eEnemy)
					{
						for (int i = 0; i < mTargets.Count; i++)
						{
							if(mTargets[i] != null && !mTargets[i].character.IsDead())
							{
								_GenHurts(hitEffect, mTargets[i].character);
							}
						}

					}
					else
					{
						_GenHurts(hitEffect, null);
					}

                    // On each trigger, the effect's own buff is spread over the area when buffCd
                    // is 0.
                    if (hitEffect.GetCfg().buffId != 0 && hitEffect.GetCfg().buffCd == 0)
                    { // 范围内添加Buff
                        _GenBuff(hitEffect, _GetTeamData(hitEffect), GameData.listBTBuffCfg.GetDataById(hitEffect.GetCfg().buffId));
                    }
                    break;
            }
        }

        // 对目标放技能(一般是AI放技能)
        public bool ResetData(BattleMemberController self, BattleMemberController target, BattleSkillCfg skillCfg)
        {
            // Returns false when the caster, config, target or action config is missing; the
            // instance is then left finished. mMaxFrame comes from the config's duration for this
            // caster.
            _End(); // 重新初始化之前先结束数据
            Reset();
            mSelf = self;

            if (mSelf == null || skillCfg == null || target == null)
            {
                mFinish = true;
                return false;
            }

            mSkillCfg = skillCfg;
            mSkillAction = CSkillManager.Instance.GetSkillConfig(skillCfg.id);
            if (mSkillAction == null)
            {
                mSkillCfg = null;
                mFinish = true;
                return false;
            }

            _ClearGoal();

            mMaxFrame = mSkillCfg.GetDuration(mSelf.character);
            mTargets.Add(target);
            return true;
        }

        // 对某一队角色放技能(一般是Buff放技能)
        public bool ResetData(BattleMemberController self, List<BattleCharacterController> targets, BattleSkillCfg skillCfg)
        {
            _End(); // 重新初始化之前先结束数据
            Reset();
            mSelf = self;

            if (mSelf == null || skillCfg == null || targets == null || targets.Count == 0)
            {
                mFinish = true;
                return false;
            }

            mSkillCfg = skillCfg;
            mSkillAction = CSkillManager.Instance.GetSkillConfig(skillCfg.id);
            if (mSkillAction == null)
            {
                mSkillCfg = null;
                mFinish = true;
                return false;
            }

            _ClearGoal();

            mMaxFrame = mSkillCfg.GetDuration(mSelf.character);
            for (int i = 0; i < targets.Count; i++)
            {
                mTargets.Add(targets[i].listMember[Random.Range(0, targets[i].listMember.Count)]); // 随机一个目标
                mTargetPoses.Add(mTargets[i].transform.position);
            }
            return true;
        }

        // 对某个位置放技能(直接调用技能的时候) 
        public bool ResetData(BattleMemberController self, List<Vector3> targetPoses, BattleSkillCfg skillCfg)
        {
            _End(); // 重新初始化之前先结束数据
            Reset();
            mSelf = self;

            if (mSelf == null || skillCfg == null || targetPoses == null || targetPoses.Count == 0)
            {
                mFinish = true;
                return false;
            }

            mSkillCfg = skillCfg;
            mSkillAction = CSkillManager.Instance.GetSkillConfig(skillCfg.id);
            if (mSkillAction == null)
            {
                mSkillCfg = null;
                mFinish = true;
                return false;
            }

            _ClearGoal();

            mMaxFrame = mSkillCfg.GetDuration(mSelf.character);
            for (int i = 0; i < targetPoses.Count; i++)
            {
                mTargetPoses.Add(targetPoses[i]);
            }
            return true;
        }

        public bool IsPlaying()
        {
            return mPlaying;
        }
        public void Pause()
        {
            mPlaying = false;
        }

        public void Resume()
        {
            // A finished cast stays stopped.
            if (IsFinish()) return;
            mPlaying = true;
        }

        public bool IsUsingSkill(ushort wSkillID)
        {
            return mSkillCfg != null && mSkillCfg.GetID() == wSkillID;
        }

        public bool IsFinish()
        {
            // While mFinish is false the cast is running. Once it is true, a nonzero mMaxFrame
            // holds the cast until that frame; for example, max 60 at frame 40 is still
            // unfinished. With mMaxFrame 0, the cast is finished only when no animation end is
            // tracked.
            if (mFinish == false) return mFinish; // 被标记为没结束，先返回没结束先
            if (mMaxFrame != 0) return mCurFrame >= mMaxFrame; // 已经到了播放的最后一帧
            return mAnimEndFrame < 0; // 动画结束标识
        }

        public bool CanRemove()
        {
			// Besides a finished cast, release also needs every spawned effect to have reported
			// eDie.
			return IsFinish() && mSkillEffects.Count == 0;
        }

        public bool IsCanInterrupt()
        {
            return SkillUtils.IsCanInterrupt(mSkillCfg);
        }

        // 被眩晕的时候是否能继续施法状态继续
        public bool IsCanCastWhenStun()
        {
            // An interruptType of 1 lets the cast go on while the caster is stunned.
            return mSkillCfg.interruptType == 1;
        }

        // 检查目标
        private void _UpdateTarget()
        {
            // Scans targets in order and stops at the first living one. A dead target whose team
            // still has members is replaced by a random member, who may also be dead. If nothing
            // is found, targetLost 1 clears the goals, 2 clears them and scouts again when a
            // target-select config exists, and any other value leaves the list unchanged.
            bool IsDone = false;
            for (int i = 0; i < mTargets.Count; i++)
            {
                if (mTargets[i].isDead)
                {
                    if (mTargets[i].character.listMember.Count > 0)
                    {
                        // 目标死掉了，选择一个新的目标
                        var index = Random.Range(0, mTargets[i].character.listMember.Count);
                        mTargets[i] = mTargets[i].character.listMember[index];
                        IsDone = true;
                        break;
                    }
                }
                else
                {
                    IsDone = true;//有一个有用的目标就可以跳出
                    break;
                }
            }

            if (!IsDone)
            {
                switch (mSkillCfg.targetLost)
                {
                    case 1:
                        _ClearGoal(); // 目标消失
                        break;
                    case 2:
                        _ClearGoal();
                        BattleTargetSelectConfig cfg = GameData.listBTTargetSelectCfg.GetDataById(mSkillCfg.targetSelectAi);
                        if (cfg != null)
                        {
                            var tempTargets = SkillUtils.Scout(mSelf.character, mSkillCfg);
                            for (int i = 0; i < tempTargets.Count; i++)
                            {
                                // 随机选择目标队伍的一个角色(可能包括死亡角色）
                                mTargets.Add(tempTargets[i].listMember[Random.Range(0, tempTargets[i].listMember.Count)]);
                            }
                        }
                        break;
                }
            }
        }
        // 执行一个SKILL
        // 当技能有多个生效周期的时候，技能进入结束状态，继续使用这个技能实例，直接使用
        public void FrameMove()
        {
            // Per-frame order: advance the frame, reset an ended animation speed, end due screen
            // effects, check targets, then apply buffs and events. Buffs and events must run after
            // the target check so they act on the replaced targets.
            if (mSelf == null) return;
            if (mSkillAction == null || mSkillCfg == null)
            {
                return;
            }

            if (!mPlaying) return; // 还没有开始播放不进行更新

            // Play handled frame 0, so the first FrameMove handles frame 1.
            mCurFrame += 1; // 逻辑帧必然随帧增加

            if (mAnimEndFrame > 0 && mAnimEndFrame <= mCurFrame)
            {
                ResetAnim();
            }

            _UpdateScrEffect();

            //监测目标是否还存活,若有(存活/复活)的则把目标替换为存活的
            _UpdateTarget();
            // An empty target list interrupts the cast, unless the cast still has target
            // positions; position-only casts never fill mTargets.
            if (mTargets.Count == 0 && mTargetPoses.Count == 0)
            { // 随机结果目标都没有，那么无法放技能了
                // The cast is interrupted rather than ended, so effects already spawned keep
                // running.
                InterruptSkill();
                return;
            }

            _HandleBuff();
            _HandleSequences();
        }

        private void ResetPlay()
        {
            // Clears only playback state. Config, action and targets are kept.
            mPlaying = false;
            mFinish = false;
            mCanMove = true;
            mCurFrame = 0;
            mMaxFrame = 0;
            mAnimEndFrame = -1;
        }

        private void Reset()
        {
            ResetPlay();
        }

        private void _HandleBuff()
        {
            // Buffs fire only on the frame equal to buffDelay. Play covers frame 0 and FrameMove
            // covers the frames after it.
            if (mCurFrame != mSkillCfg.buffDelay) return; // 当前帧数没有到产生Buff的时间
            // The default layer count, used when a per-buff count is 0.
            var num = mSelf.gun.bulletNumber + mSelf.gun.info.special;
            for (int i = 0; i < mSkillCfg.buffSelf.Count; i++)
            {   // 产生自身Buff
                var buff = GameData.listBTBuffCfg.GetDataById(mSkillCfg.buffSelf[i]);

                if (buff != null && buff.IsAvailableOnTarget(mSelf.character))
                {
                    // buffSelfNum runs parallel to buffSelf. A positive count adds that many
                    // layers, and a negative count removes layers: -2 removes 2.
                    var buffNum = mSkillCfg.buffSelfNum[i] != 0 ? mSkillCfg.buffSelfNum[i] : num;

                    if (buffNum > 0)
                    {
                        CharacterCondition condition = new CharacterCondition(mSkillCfg, buff, buffNum);
                        mSelf.character.conditionListSelf.Add(condition);
                    }
                    else
                    {   // 负值代表减持buff
                        mSelf.character.conditionListSelf.RemoveNum(buff.id,-buffNum);
                    }
                }
            }
            if (mTargets != null)
            {
                for (int i = 0; i < mSkillCfg.buffTarget.Count; i++)
                {// 产生目标Buff
                    var buff = GameData.listBTBuffCfg.GetDataById(mSkillCfg.buffTarget[i]);
                    if (buff != null)
                    {
                        for (int j = 0; j < mTargets.Count; j++)
                        {
                            // Each target is checked on its own, so an invalid target only skips
                            // itself.
                            if (buff.IsAvailableOnTarget(mTargets[j].character) == false) continue;

                            // buffTargetNum runs parallel to buffTarget and follows the same add
                            // or remove rule.
                            var buffNum = mSkillCfg.buffTargetNum[i] != 0 ? mSkillCfg.buffTargetNum[i] : num;

                            if (buffNum > 0)
                            {
                                CharacterCondition condition = new CharacterCondition(mSkillCfg, buff, buffNum);
                                mTargets[j].character.conditionListSelf.Add(condition);
                            }
                            else
                            {   // 负值代表减持buff
                                mTargets[j].character.conditionListSelf.RemoveNum(buff.id,-buffNum);
                            }
                        }
                    }
                }
            }
        }

        // 播放技能表现
        public bool Play(bool bTurnToDes = true)
        {
            // mPlaying is set even when the method returns false.
            mPlaying = true;
            if (mSkillAction == null || mSkillCfg == null || mSelf == null)
            {
                return false;
            }

            // An empty event list finishes the cast at once. Buffs still apply because _HandleBuff
            // does not check mFinish.
            if (mSkillAction.GetEventList().Count == 0) mFinish = true;
            _HandleBuff(); // 如果没有事件，那么也同时触发Buff
            _HandleSequences();

            return true;
        }

        public bool IsCanMove()
        {
            return mCanMove;
        }

        /// <summary>
        /// 立即取消技能
        /// </summary>
        public void CancelSkill()
        {
            // Unlike InterruptSkill, this also removes the spawned effects and clears the targets.
            _End();
        }

        /// <summary>
        /// 外部使用技能打断原当前技能，比如硬直，眩晕等
        /// 当前播放完成，音效流，动画流等不再更新
        /// 技能释放完成，识别，残影，持续效果等继续保留
        /// </summary>
        public void InterruptSkill()
        {
            // Undoes screen effects and the animation speed, and forces mMaxFrame to 0 so that
            // IsFinish can report true. Spawned effects and targets are kept, so CanRemove still
            // waits for those effects.
            _EndAllScrEffect();
            if (mAnimEndFrame > 0)
            {
                ResetAnim();
            }
            mMaxFrame = 0; // 打断，设置已到达最后一帧

            mPlaying = false;
            mFinish = true;
        }

        // 是否允许替代SKILL，默认是如果当前技能播放完毕成功替代
        // 优先级别为数字
        public bool CanSwtichSkillInstance(CSkillInstance switchSkill)
        {
            // A null skill never replaces. With no current skill, or a finished one, any skill
            // does. Otherwise a strictly higher priority number is needed: 3 yields to 5, but not
            // to an equal 3.
            if (switchSkill == null || switchSkill.mSkillCfg == null) return false;
            if (mSkillCfg == null || IsFinish()) return true;
            return mSkillCfg.skillPriority < switchSkill.mSkillCfg.skillPriority;
        }
    }
}
