/*
 * Runs one battle unit: a Gun's stats shown as a squad of BattleMemberController members. Init
 * registers MainLoop with BattleFrameManager, derives the panel stats from the gun and its effect
 * grid, spawns the members, adds a life bar and subscribes to the battle's death event. MainLoop
 * ticks skill cooldowns and members, while the realtime properties scale the panel stats by the
 * self and global condition lists. Damage flows from Hurted to UpdateLife, which trims members as
 * life drops and calls Die when none remain. Knockback goes CanHitBack, then HitBack, then
 * OnForceEnd.
 */
using BRIRETO.Battle;
using System.Collections.Generic;
using UnityEngine;
using GF;

namespace GF.Battle
{
    public class BattleCharacterController : MyMonoBehaviour
    {
        const string csMinAtkRate = "min_attack_rate"; //最低攻击频率
        /// <summary>
        /// Together with csMinAtkRate, sets the bounds that coldDownTime clamps realtimeRate to.
        /// </summary>
        const string csMaxAtkRate = "max_attack_rate";

        public CharacterStatus status;
        public Gun gun;
        public CSkillInstance skillPerformance;
        public BattleConditionList conditionListSelf;
        public BattleConditionList conditionListGlobal;
        public BattleFieldTeamHolder enemyTeamData;
        public BattleFieldTeamHolder friendlyTeamData;

        public List<BattleMemberController> listMember = new List<BattleMemberController>();
        public List<BattleCharacterEffect> listEffect = new List<BattleCharacterEffect>();

        //战场属性数据
        public BattleUILifeBarController lifeBar;

        /// <summary>
        /// Set in Init from the runtime class: true only for BattleFriendlyCharacterController.
        /// </summary>
        public bool isFriendly;
        public bool isOutOfAMMO;
        public bool isOutOfMRE;
        /// <summary>
        /// Scheduled on a fixed timer when a friendly unit first drops below 30% life, if the
        /// protection conditions in UpdateLife all hold.
        /// </summary>
        public System.Action breakGunProtect;
        public bool IsTeleport;

		#region private Member and Accessors

		private float panelPow;			 //测试面板属性：[并非真面板]火力
        private float panelRate;		 //测试面板属性：[并非真面板]射速
        private float panelDodge;		 //测试面板属性：[并非真面板]闪避
        private float panelHit;			 //测试面板属性：[并非真面板]命中
        private float panelCrit;		 //测试面板属性：[并非真面板]暴击
        private float panelSpeed;		 //测试面板属性：[并非真面板]机动
        private float panelArmor;		 //测试面板属性：[并非真面板]护甲
        private float panelPiercing;	 //测试面板属性：[并非真面板]穿甲
        
        /// <summary>
        /// Target found by scouting. The target property returns it unless a taunt target is in
        /// effect.
        /// </summary>
        protected BattleCharacterController mTarget;
        protected BattleCharacterController mTargetTaunted; //被嘲讽的目标，与mTarget的区别在于嘲讽是临时属性，仅在嘲讽实施期间有效
        protected bool mIsDead;
        protected List<BattleCharacterController> listTarget;
        protected Gun m_gun;

        #endregion

        /// <summary>
        /// A taunt target overrides mTarget only while that unit still has the taunted condition.
        /// Once the condition lapses, the reference is dropped here and mTarget is returned.
        /// </summary>
        public BattleCharacterController target
        {
            get
            {
                if (mTargetTaunted != null)
                {
                    if (mTargetTaunted.isTaunted)
                    {
                        return mTargetTaunted;
                    }
                    else
                    {
                        mTargetTaunted = null;
                    }
                }

                return mTarget;
            }
        }

        public bool IsDead()
        {
            return mIsDead;
        }

        public bool IsWithDraw()
        {
            return this.status == CharacterStatus.withdraw;
        }

        public List<BattleCharacterController> targetInRange
        {
            get
            {
                return listTarget;
            }
        }

        /// <summary>
        /// Every realtime stat is its base value times the self and global condition ratios,
        /// floored at 0. Speed starts from the gun's current speed rather than from panelSpeed.
        /// </summary>
        public int realtimeSpeed
        {
            get
            {
                float spd = gun.speed * conditionListSelf.spdRatio * conditionListGlobal.spdRatio;

                return Mathf.FloorToInt(spd < 0 ? 0 : spd);
            }
        }

        public int realtimeHit
        {
            get
            {
                float hit = panelHit;

                // Friendly units on night maps have hit scaled by 1 + night_hit_debuff × (1 −
                // nightResistance); e.g. a debuff of -0.9 with resistance 0.5 gives a factor of
                // 0.55.
                if (isFriendly && GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night)
                {
                    hit *= 1 + (float)Data.GetDouble("night_hit_debuff") * (1 - gun.nightResistance);
                }

                hit *= conditionListSelf.hitRatio * conditionListGlobal.hitRatio; // 插入纯粹命中加成ratio

                // The result never goes below the configured min_hit.
                return Mathf.FloorToInt(Mathf.Max(hit, Data.GetInt("min_hit")));
            }
        }

        public float realtimePow
        {
            get
            {
                float pow = panelPow * conditionListSelf.powRatio * conditionListGlobal.powRatio;

                return  pow < 0 ? 0 : pow;
            }
        }

        public int realtimeRate
        {
            get
            {
                float rate = panelRate * conditionListSelf.rateRatio * conditionListGlobal.rateRatio;

                // Clamped to a per-type cap from rate_limit, indexed by gun type minus 1, so type
                // 1 reads entry 0.
                return Mathf.FloorToInt(Mathf.Clamp(rate, 0, Data.GetFloatFromStringArray("rate_limit", (int)gun.info.type - 1)));
            }
        }

        public float realtimeCrit
        {
            get
            {
                float crit = panelCrit * conditionListSelf.critRatio * conditionListGlobal.critRatio;

                return crit < 0 ? 0 : crit;
            }
        }

        public int realtimeDodge
        {
            get
            {
                float dodge = panelDodge * conditionListSelf.dodgeRatio * conditionListGlobal.dodgeRatio;

                return Mathf.FloorToInt(dodge < 0 ? 0 : dodge);
            }
        }

        public int realtimePiercing
        {
            get
            {
                float piercing = panelPiercing * conditionListSelf.armorPiercing * conditionListGlobal.armorPiercing;

                return Mathf.FloorToInt(piercing < 0 ? 0 : piercing);
            }
        }
        
        public int realtimeArmor
        {
            get
            {
                float armor = panelArmor * conditionListSelf.armorRatio * conditionListGlobal.armorRatio;

                return Mathf.FloorToInt(armor < 0 ? 0 : armor);
            }
        }

        public int coldDownTime
        {
            get
            {
                // Fixed-step frames between attacks, computed as 50 / clamped rate seconds. E.g.
                // rate 100, if within the bounds, at 0.02 s steps gives 0.5 s, i.e. 25 frames; the
                // int cast truncates.
                return (int)(50f / Mathf.Clamp(realtimeRate, Data.GetInt(csMinAtkRate), Data.GetInt(csMaxAtkRate)) / Time.fixedDeltaTime);
            }
        }

        public bool isStun
        {
            get
            {
                return conditionListSelf.Exists(CharacterConditionType.stunDebuff);
            }
        }

        public bool isBlind
        {
            get
            {
                return conditionListSelf.Exists(CharacterConditionType.blindDebuff);
            }
        }

        public bool isTaunted
        {
            get
            {
                return conditionListSelf.Exists(CharacterConditionType.taunted);
            }
        }

        /// <summary>
        /// Stun interrupts every member's current skill. Taunt makes each enemy that has this unit
        /// in its listTarget switch its taunt target to this unit.
        /// </summary>
        public void CheckConditions()
        {
            if (isStun)
            {
                for (int i = 0; i < listMember.Count; i ++)
                {
                    listMember[i].InterruptCurSkill();
                }
            }
            if (isTaunted)
            {
                for (int i = 0; i < enemyTeamData.listCharacter.Count; i ++)
                {
                    if (enemyTeamData.listCharacter[i].listTarget.Contains(this))
                    {
                        enemyTeamData.listCharacter[i].mTargetTaunted = this;
                    }
                }
            }
        }

        public void SetMemberAnimation(string nameAnimation, int direction = 1, bool isLoop = true)
        {
            for (int i = 0, iMax = listMember.Count; i < iMax; i++)
            {
                listMember[i].SetSpine(nameAnimation, direction, isLoop);
            }
        }

        public void SetVictoryAnimation(int direction)
        {
            // Plays victory on a loop when the skeleton has no victoryloop animation, and once
            // otherwise.
            for (int i = 0, iMax = listMember.Count; i < iMax; i++)
            {
                //判断spine中有无victoryloop
                if (listMember[i].skeletonAnimation.state.Data.SkeletonData.FindAnimation("victoryloop") == null) {
                    listMember[i].SetSpine("victory", 1, true);
                } else {
                    listMember[i].SetSpine("victory", 1, false);
                }
            }
        }

        /// <summary>
        /// Main loops.
        /// </summary>
        public virtual void MainLoop()
        {
			// A dead unit skips the whole tick, cooldowns included.
			if (IsDead()) {
				return;
			}

			gun.UpdateSkillCD(this);

            //技能演出
            if (skillPerformance != null && skillPerformance.IsFinish())
            {
                skillPerformance = null;
            }

            //动画播放
            if (BattleFrameManager.IsStopTime())
            {
                EffectManager.Instance.InvokerLoop(this);

                for (int i = 0; i < listMember.Count; i++)
                {
                    listMember[i].skeletonAnimation.MainLoop();
                }
            }

            for (int i = 0; i < listMember.Count; i++)
            {
                listMember[i].MainLoop();
            }
        }

		/// <summary>
		/// Scout enemies in range.
		/// </summary>
		public virtual void Scout()
        {
        }

		/// <summary>
		/// 執行搜敵, 僅偵測一次.
		/// </summary>
		protected void ScoutInRange()
		{
			// Scouting uses the gun's common skill; without one, the current target is kept.
			Skill commonSkill = gun.GetCommonSkill();
			if (commonSkill == null || commonSkill.info == null ){
				return;
			}
            
			List<BattleCharacterController> scoutEnemies = SkillUtils.Scout(this, commonSkill.info);

			if (scoutEnemies != null && scoutEnemies.Count > 0) {
				// Picks a random enemy among those found. When none is found, mTarget is left
				// unchanged.
				mTarget = scoutEnemies[UnityEngine.Random.Range (0, scoutEnemies.Count)];
			}
		}
	
        public void IgnoreStopTime()
        {
            // Registers MainLoop with the stop-time list as well as with the normal list joined in
            // Init.
            BattleFrameManager.StopTimeRegister(MainLoop);
        }

		/// <summary>
		/// 遊戲中個別製作主動技能 之初始化.
		/// </summary>
		/// <param name="code">武器代號.</param>
		private void InitSpecialAttribute( string code ) {
			
			// A Jaguar unit is given back scouting and a single member. It must be a
			// BattleEnemyCharacterController, or the cast yields null.
			switch (code) {
			case "Jaguar":
				BattleEnemyCharacterController enemyController = this as BattleEnemyCharacterController;
				enemyController.scoutMode = ScoutMode.back;
				gun.member = 1 ;
				break;
			default:
				break;
			}
		}
        
		/// <summary>
		/// 初始化.
		/// </summary>
		public virtual bool Init(Gun gun, System.Action callbackIfDownloaded = null)
        {
            // Registered first; Die removes this registration.
            BattleFrameManager.Register(MainLoop);

            isFriendly = this is BattleFriendlyCharacterController;
            
            SubGunType type = SubGunType.None;

			// Friendly units in duplicateType 3 missions use the simulator effect-grid values and
			// spawn gun.number members.
			if (isFriendly && GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.duplicateType == 3) {
				type = SubGunType.Simultor;
			}

            name = gun.info.code;
            conditionListSelf = new BattleConditionListSingle(this);
            this.gun = gun;
            GameObject memberPrefab = CommonController.GetSpinePrefab(gun.info.code, gun.currentSkinId);

            // The member count is refreshed before InitSpecialAttribute, which can override it,
            // and before any member is spawned.
            gun.UpdateMemberAmount();

			// 初始化個別製作主動技能.
			InitSpecialAttribute( gun.info.code ) ;

            mIsDead = false;

            // Crit alone is divided by 100 here, and speed takes no grid bonus.
            panelCrit = (float)gun.crit * gun.GetEffectGridValue(EffectGridType.crit, type) / 100f;
            panelPow = gun.pow * gun.GetEffectGridValue(EffectGridType.pow, type);
            panelDodge = gun.dodge * gun.GetEffectGridValue(EffectGridType.dodge, type);
            panelHit = gun.hit * gun.GetEffectGridValue(EffectGridType.hit, type);
            panelRate = gun.rate * gun.GetEffectGridValue(EffectGridType.rate, type);
            panelSpeed = gun.speed;
            panelArmor = gun.armor * gun.GetEffectGridValue(EffectGridType.armor, type);
            panelPiercing = gun.piercing * gun.GetEffectGridValue(EffectGridType.ap, type);
            
            // Simulator units spawn their full gun.number whatever their current life.
            int memberAmount = type == SubGunType.Simultor ? gun.number : gun.member;

            for (int i = 1; i <= memberAmount; i++)
            {
                GameObject member = Instantiate(memberPrefab);
                BattleMemberController controller = member.GetComponent<BattleMemberController>();
                // Each member is named after the gun code plus a 1-based index.
                controller.name = name + i;
                controller.enabled = true;
                controller.Init(this);
                listMember.Add(controller);
            }

            gun.ResetSkillCD(false);

            lifeBar = Instantiate(BattleController.Instance.prefabFloatLifeBar).GetComponent<BattleUILifeBarController>();
            lifeBar.Init(this);
            // Die unsubscribes this handler, so a unit hears of deaths only while it is alive.
            BattleController.Instance.CharacterDieEvent += OnCharacterDie;

            return true;
        }

        public virtual void InitGunCallBack()
        {
			Init(m_gun, null);
        }

        /// <summary>
        /// Withdrawn units ignore deaths. If this unit's own target died while the unit is engaged,
        /// it rescouts, waits if nothing is found and returns to standby. A dead taunt target is
        /// always cleared.
        /// </summary>
        public virtual void OnCharacterDie(BattleCharacterController character)
        {
            if (status == CharacterStatus.withdraw)
                return;

            if (mTarget == character && status != CharacterStatus.switching && status != CharacterStatus.none)
            {
                Scout();

                if (mTarget == null)
                {
                    SetMemberAnimation("wait");
                }

                status = CharacterStatus.standby;
            }

            if(mTargetTaunted == character)
            {
                mTargetTaunted = null;
            }
        }

        /// <summary>
        /// Applies a life change and returns whether the unit is now dead. Nothing changes once the
        /// battle is finished.
        /// </summary>
        public bool UpdateLife(int value)
        {
            if (BattleController.Instance.isBattleFinished)
            {
                return false;
            }

            if (gun.life > 0)
            {
				if (isFriendly) {

					// The first hit that would take a not-yet-damaged friendly unit under 30% of
					// max life sets life to one below that line instead. E.g. max 1000, life 400,
					// value -150: life becomes 299 and the break performance plays.
					if (!gun.isDamaged && gun.life + value < gun.maxLife * 0.3f) {

						if (BattleSimulatorController.Instance == null && !BattleController.Instance.hasBoss && ConfigData.gunBreakProtect && GameData.currentSelectedMissionInfo.missionType != MissionType.simulation && breakGunProtect != null)
						{
							AddFixedTimer(breakGunProtect, 29, 0, FixedTimerType.Default);
						}

						Instantiate(BattleController.Instance.prefabDamagedPerformance).GetComponent<BattleDamagedPerformanceController>().Init(this);
						gun.life = (int)(gun.maxLife * 0.3f) - 1;

                        for (int i = 0; i < listMember.Count; i++)
                        {
                            if (!listMember[i].isDead)
                            {
                                // Each living member plays the skill with config id 20010101, if
                                // that config exists.
                                BattleSkillCfg skillCfg = GameData.listBTSkillCfg.GetDataById(20010101L); //濒死技能
                                if (skillCfg != null)
                                {
                                   listMember[i].PlaySkill(skillCfg);
                                }
                            }
                        }
						CommonAudioController.PlayCharacterVoice(gun.info.code, VoiceType._BREAK_, false);
					} else {
						gun.life += value;
					}

                    BattleUIFloatingStatusController.Instance.RefreshUI(gun);
				} else {
					gun.life += value;
				}

                gun.UpdateMemberAmount();

                // Surplus members are removed from the end of listMember until the count matches
                // gun.member. An empty list marks the unit dead.
                if (gun.member < listMember.Count || gun.life <= 0)
                {
                    while (gun.member < listMember.Count)
                    {
                        BattleMemberController member = listMember[listMember.Count - 1];
                        member.Die();
                        listMember.Remove(member);
                    }
                    if (listMember.Count == 0)
                    {
                        mIsDead = true;
                        Die();
                    }
                }

                if (lifeBar != null)
                {
                    lifeBar.UpdateInfo(isFriendly);
                }
            }

            // Life is clamped at 0 after any change.
            if (gun.life < 0)
            {
                gun.life = 0;
            }

            return mIsDead;
        }

        /// <summary>
        /// Die this instance.
        /// </summary>
        void Die()
        {
			// Cleanup order: stop ticking, clear conditions, leave the team, unsubscribe, then
			// raise the death event, so this unit's own handler does not receive it.
			BattleFrameManager.DeRegister(MainLoop);

			CommonAudioController.PlayCharacterVoice(this.gun.info.code, VoiceType._RETREAT_, false);
			conditionListSelf.RemoveAll();
            friendlyTeamData.Remove(this);
            BattleController.Instance.CharacterDieEvent -= OnCharacterDie;
            BattleController.Instance.TriggerCharacterDieEvent(this);

            if (lifeBar != null)
            {
                DestroyImmediate(lifeBar.gameObject);
                lifeBar = null;
            }
            // DestroyImmediate removes the object at once, so callers must not touch this unit
            // after UpdateLife reports its death.
            DestroyImmediate(gameObject);
        }

		/// <summary>
		/// 扣除生命值.
		/// </summary>
		/// <returns><c>true</c>, if member was destroyed, <c>false</c> otherwise.</returns>
		/// <param name="damage">Damage.</param>
		/// <param name="isAOE">If set to <c>true</c> is AO.</param>
		/// <param name="isCrit">If set to <c>true</c> is crit.</param>
		/// <param name="isMiss">If set to <c>true</c> is miss.</param>
		public bool Hurted(int damage, bool isAOE, bool isCrit, bool isMiss = false, ArmorDefenseType adType = ArmorDefenseType.Close) {
            //碰撞态无敌，则不损失生命
            if (this.status == CharacterStatus.withdraw || this.conditionListSelf.Exists(CharacterConditionType.skillInvincible)
                || this.conditionListSelf.Exists(CharacterConditionType.damagedInvincible))
            {
                return false;
            }

            // Any hit on an enemy that is not yet advancing starts its advance, even a miss or
            // zero damage.
            if (!isFriendly) {
                BattleEnemyCharacterController enemyController = this as BattleEnemyCharacterController;
                if (!enemyController.thisIsAdvancing) {
                    enemyController.thisIsAdvancing = true;
                    enemyController.Advance();
                }
            }

            // Zero damage that is not a miss changes nothing further. An AOE hit plays the hurt on
            // every member; otherwise it plays on one random member.
            if (damage > 0 || isMiss) {
                if (isAOE) {
                    foreach (var member in listMember)
                    {
                        member.Hurt(damage, isCrit, isMiss, adType);
                    }
                } else {
                    // Random.Range(0, 0) returns 0, and the count check below keeps an empty squad
                    // from being indexed.
                    int rand = UnityEngine.Random.Range(0, listMember.Count);
                    
                    if (listMember.Count > 0)
                    {
                        listMember[rand].Hurt(damage, isCrit, isMiss, adType);
                    }
                }

                // AOE damage is multiplied by the member count. If the squad would lose a member,
                // the last share is capped: e.g. maxLife 500, number 5, member 5, life 450, damage
                // 80 gives ceil(370 / 500 × 5) = 4 < 5, so damage = 80 × 4 + 450 − 100 × 4 = 370.
                if (isAOE)
                {
                    if (gun.member > 1)
                    {
                        //如果受伤之后members少1，则表示将要死一个人，那么需要按照实际伤害扣除damage，否则依然按照传入的damage计算
                        int memberAfterHurt = Mathf.CeilToInt(((float)(gun.life - damage) / gun.maxLife * gun.number));
                        if (memberAfterHurt < gun.member)
                        {
                            damage = damage * (gun.member - 1) + gun.life - gun.maxLife / gun.number * (gun.member - 1);
                        }
                        else
                        {
                            damage = damage * gun.member;
                        }
                    }
                } else {
                    //如果受伤之后members少1，则表示将要死一个人，那么需要按照实际伤害扣除damage，否则依然按照传入的damage计算
                    if (gun.member > 1) {
                        // Single-target damage that would cost a member is cut to that member's
                        // remaining share: with life 450, maxLife 500, number 5, member 5 and
                        // damage 80, it becomes 450 − 400 = 50.
                        int memberAfterHurt = Mathf.CeilToInt(((float)(gun.life - damage) / gun.maxLife * gun.number));
                        if (memberAfterHurt < gun.member)
                        {
                            damage = gun.life - gun.maxLife / gun.number * (gun.member - 1);
                        }
                    }
                }

                // Misses only play the members' hurt feedback and never reduce life.
                if (!isMiss)
                    UpdateLife(-damage);
            }

            // Reports whether life is at or below 0, separately from the death handling in
            // UpdateLife.
            return gun.life <= 0;
        }

        /// <summary>
        /// 是否能受到击退
        /// </summary>
        public virtual bool CanHitBack()
        {
            if (IsDead())
            {
                return false;
            }

            // Knockback is refused for 60 frames after the last one; HitBack sets that frame.
            if (BattleFrameManager.Instance.GetCurFrame() < mCanHitbackFrame)
            {
                return false;
            }
            
            //距原点4米及以外受到击退无效
            float absX = gameObject.transform.position.x - BattleController.Instance.friendlyArmyOffset; //转换到以0作为坐标原点
            // E.g. with friendlyArmyOffset 2, a unit at x 6 or beyond cannot be knocked back.
            if (absX >= 4)
            {
                return false;
            }

            for (int j = 0; j < listMember.Count; j++)
            {
                //若成员正在演出不可中断的技能，则被击并不中断，继续演出
                CSkillInstance skillPerformance = listMember[j].GetCurSkillInstance();
                if (skillPerformance != null && skillPerformance.IsCanInterrupt() == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 执行击退
        /// </summary>
        public void HitBack(float distance)
        {
            // Both targets are cleared, and OnForceEnd puts the unit back to advancing when the
            // push ends.
            this.status = CharacterStatus.hitback;
            this.mTarget = null;
            this.mTargetTaunted = null;

            for (int i = 0; i < listMember.Count; i++)
            {
                listMember[i].InterruptCurSkill();
                // Members without a hurt animation fall back to wait.
                if (!listMember[i].HasAnimation("hurt")) 
                {
                    listMember[i].SetSpine("wait", 1);
                } else {
                    listMember[i].SetSpine("hurt", 1);
                }
            }
            ForceManager.Instance.AddForce(this, distance, 5, OnForceEnd);

			mCanHitbackFrame = BattleFrameManager.Instance.GetCurFrame() + 60;
		}

		/// <summary>
		/// Frame number before which CanHitBack refuses.
		/// </summary>
		private int mCanHitbackFrame = 0;

        /// <summary>
        /// 力作用结束
        /// </summary>
        public void OnForceEnd()
        {
            // A unit that died or withdrew during the push is left as it is.
            if (IsDead() || IsWithDraw())
            {
                return;
            }

            this.status = CharacterStatus.advancing;
            for (int i = 0; i < listMember.Count; i++)
            {
                listMember[i].InterruptCurSkill();
                listMember[i].SetSpine("move", 1);
            }
        }

        /// <summary>
        /// Clears the lists and conditions and destroys the object. Unlike Die, it does not touch
        /// BattleFrameManager, the team or the death event.
        /// </summary>
        public void Destroy()
        {
            listMember.Clear();
            conditionListSelf.RemoveAll();
            conditionListGlobal.RemoveAll();
            listEffect.Clear();
            mTarget = null;
            mTargetTaunted = null;
            Destroy(gameObject);
        }

		private static Dictionary<string, int> specialValueMap;
    }

    /// <summary>
    /// Holds death counters for each side and a damage total per long key.
    /// </summary>
    public class BattleStatistics
    {
        public int enemyDieNumber;
        public int friendlyDieNumber;
        public Dictionary<long, int> dictionaryDamage = new Dictionary<long, int>();
    }
}
