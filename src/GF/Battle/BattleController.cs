/*
 * Runs one battle scene from setup to result. Start registers MainLoop with BattleFrameManager,
 * initialises skills and calls InitBattle, which picks the spot action, seeds Unity's random
 * generator, spawns both teams and starts the advance. On each tick MainLoop moves the friendly
 * area at the slowest member's speed and rebuilds the target list, and an empty list leads to
 * CheckFormation and the advance or stop events. Most changes go through the C# events wired in
 * Awake, so the Trigger methods reach this class's own handlers as well as any outside
 * subscribers. When a side is wiped out, an enemy passes the base line or a timer runs out,
 * RequestBattleFinish builds a JSON result and either posts it or, in replay mode, stores it and
 * reloads the scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using LitJson;
using UnityEngine.UI;
// 战斗控制
namespace GF.Battle
{
    /// <summary>
    /// One instance per scene is expected: Awake stores it in inst, and Instance falls back to
    /// finding a GameObject named BattleController.
    /// </summary>
    public class BattleController : MyMonoBehaviour
    {
        public event Action SwitchFormationEvent;
        public event Action AdvanceEvent;
        public event Action StopEvent;
        public event Action BattleFinishEvent;
        public event ShowDamageEventHandler ShowDamageEvent;
        /// <summary>
        /// The static events belong to the class rather than the instance, so they outlive a scene
        /// unless cleared; OnDestroy sets ShowPicEvent, CameraQuakeEvent and GamePauseEvent to
        /// null.
        /// </summary>
        public static event ShowPicEventHandler ShowPicEvent;
        public event CharacterDieEventHandler CharacterDieEvent;
        public static event Action<bool> CameraQuakeEvent;
        public static event Action GamePauseEvent;
        public event ActivateSkillEventHandler ActivateSkillEvent;

        public delegate void ActivateSkillEventHandler(BattleCharacterController character, CSkillInstance inst);
        public delegate void CharacterDieEventHandler(BattleCharacterController character);
        public delegate void ShowDamageEventHandler(Vector3 position, int damage, bool isCrit, bool isMiss, ArmorDefenseType adType);
        public delegate void ShowPicEventHandler(Sprite pic);

        public Animator animatorCamera;

        public GameObject prefabBattleRecorder;
        public GameObject prefabFriendlyCharacter;
        public GameObject prefabEnemyCharacter;
        public GameObject prefabFloatLifeBar;
        public GameObject prefabDamagedPerformance;

        public BattleFieldTeamHolder friendlyTeamHolder;
        public BattleFieldTeamHolder enemyTeamHolder;
        public Transform friendlyArea;
        public Transform transformCameraPosition;

        /// <summary>
        /// Cache behind listFriendlyGun. Null means the list is rebuilt on the next read, which is
        /// why the replay branch of RequestBattleFinish sets it back to null before reloading.
        /// </summary>
        List<Gun> _listFriendlyGun = null;

        // 移动速度以最低者为准
        public static float friendlyArmySpeed;
        /// <summary>
        /// InitBattle sets isDefense, and while it is true CheckFormation never triggers an
        /// advance.
        /// </summary>
        public static bool isDefense = false;
        public static bool isFighting = false;
        /// <summary>
        /// Set by Advance and cleared by Stop. MainLoop moves the army only while this is true and
        /// isSwitching is false.
        /// </summary>
        public static bool isAdvancing = false;
        /// <summary>
        /// isSwitching and isFighting are recomputed from the friendly characters' statuses on
        /// every CheckFormation call.
        /// </summary>
        public static bool isSwitching = false;
        public bool isBattleFinished = false;
        public bool isPause = false;
        public GameObject objectUI;

        /// <summary>
        /// How far the friendly area has moved. InitBattle sets it to 0 and MainLoop adds
        /// friendlyArmySpeed on each advancing tick. Both the target range in RefreshTargetList and
        /// the base line in CheckBaseLine are measured from it.
        /// </summary>
        public float friendlyArmyOffset = -2;

        public SpotAction currentSpotAction;

        public List<BattleCharacterController> listFriendlyTarget = new List<BattleCharacterController>();

        public BattleConditionList conditionListGlobalFriendly;
        public BattleConditionList conditionListGlobalEnemy;

        //技能播放计数，场上的技能galgame播放计数
        public int countSkillPerformance = 0;
        
        /// <summary>
        /// dictionaryDamage holds one entry per spawned friendly gun id, added in InitBattle. The
        /// die counters are bumped by OnCharacterDie.
        /// </summary>
        public BattleStatistics statistics = new BattleStatistics();

        //buff列表
        public Dictionary<SkillType, float> dictionarySkillBuff = new Dictionary<SkillType, float>();
        //等待触发自动技能列表
        public List<BattleCharacterController> listSkillWaitTrigger = new List<BattleCharacterController>();
        public Image halo;

        public bool hasBoss;

        public Transform backgroundHolder;

        /// <summary>
        /// Grows by Time.fixedDeltaTime on each MainLoop tick and is reset to 0 at the end of
        /// Start. RequestSimulatorBattleFinish caps it at 30 before reporting it.
        /// </summary>
        public float CurBattleTime;
        public float tempCurBattleTime;

        public bool isNight;
        public bool curFrameActiveSkill;
        public bool AutoSkill = true;
        
        private void OnDestroy() 
        {
            // Clearing inst stops Instance from handing out this destroyed component.
            // Deregistering MainLoop stops BattleFrameManager from calling into it after the scene
            // is gone.
            inst = null;
            GamePauseEvent = null;
            CameraQuakeEvent = null;
            CharacterDieEvent = null;
            ShowPicEvent = null;
            ShowDamageEvent = null;
            StopEvent = null;
            AdvanceEvent = null;
            BattleFrameManager.DeRegister(MainLoop);
        }

        static BattleController inst = null;

        public static BattleController Instance
        {
            get
            {
                // Unity's overloaded == also treats a destroyed component as null, so a stale
                // reference leads to a new lookup. If no object named BattleController exists,
                // this returns null.
                if (inst == null)
                {
                    GameObject gameObject = GameObject.Find("BattleController");
                    if (gameObject != null)
                        inst = gameObject.GetComponent<BattleController>();
                }
                return inst;
            }
        }

        /// <summary>
        /// Each Trigger method invokes its event only when there are subscribers, so it does
        /// nothing when the event is empty. Because Awake subscribes this class's own handlers,
        /// these calls drive the controller itself.
        /// </summary>
        public void TriggerSwitchFormationEvent()
        {
            if (SwitchFormationEvent != null)
                SwitchFormationEvent();
        }

        public void TriggerAdvanceEvent()
        {
            if (AdvanceEvent != null)
                AdvanceEvent();
        }

        public void TriggerStopEvent()
        {
            if (StopEvent != null)
                StopEvent();
        }

        public void TriggerBattleFinishEvent()
        {
            if (BattleFinishEvent != null)
                BattleFinishEvent();
        }

        public void TriggerShowDamageEvent(Vector3 position, int damage, bool isCrit, bool isMiss, ArmorDefenseType adType)
        {
            if (ShowDamageEvent != null)
                ShowDamageEvent(position, damage, isCrit, isMiss, adType);
        }

        public static void TriggerShowPic(Sprite pic)
        {
            if (ShowPicEvent != null)
                ShowPicEvent(pic);
        }

        public void TriggerCharacterDieEvent(BattleCharacterController character)
        {
            if (CharacterDieEvent != null)
                CharacterDieEvent(character);
        }

        public static void TriggerCameraQuake(bool shake)
        {
            if (CameraQuakeEvent != null)
                CameraQuakeEvent(shake);
        }

        public static void TriggerGamePauseEvent()
        { 
            if(GamePauseEvent != null)
                GamePauseEvent();
        }

        public void TriggerActivateSkillEvent(BattleCharacterController character, CSkillInstance inst)
        {
            if (ActivateSkillEvent != null)
                ActivateSkillEvent(character, inst);
        }

        public List<Gun> listFriendlyGun
        {
            get
            {
                // Built once on first read and then reused. In record mode the guns come from
                // GameData.listGun filtered by team; in replay mode they come from the loaded
                // BattleMoni record.
                if (_listFriendlyGun == null)
                {
                    if (BattleRecorderController.Instance.mode == BattleRecorderController.Mode.Record)
                    {
                        if (GameData.currentSelectedMissionInfo != null)
                        {
							// Missions with duplicateType 3 match guns on their
							// SubGunType.Simultor team id rather than the normal team id.
							if (GameData.currentSelectedMissionInfo.duplicateType == 3) 
							{
								_listFriendlyGun = GameData.listGun.FindAll(g => g.GetTeamId(SubGunType.Simultor) == currentSpotAction.friendlyTeamId);
							} 
							else 
							{
								_listFriendlyGun = GameData.listGun.FindAll(g => g.GetTeamId() == currentSpotAction.friendlyTeamId);
							}
                        }
						else if (GameData.defenseTrialAction != null && GameData.defenseTrialAction.teamIds != null && GameData.defenseTrialAction.battleTeamId != 0)
                        {
                            // With no selected mission, an active defense trial with a non-zero
                            // battleTeamId chooses the team instead of the spot action.
                            _listFriendlyGun = GameData.listGun.FindAll(g => g.GetTeamId() == GameData.defenseTrialAction.battleTeamId);
                        }                        
                        else
                        {
                            _listFriendlyGun = GameData.listGun.FindAll(g => g.GetTeamId() == currentSpotAction.friendlyTeamId);
                        }
                    }
                    else
                    {
                        // Replay mode loads the record first, then copies BattleMoni.guns into a
                        // new list.
                        BattleMoni.instance.LoadRecord();
                        NDebug.Log("初始化枪数据", "");
                        _listFriendlyGun = new List<Gun>(BattleMoni.guns.ToArray());
                    }
                }
                return _listFriendlyGun;
            }
        }
        void Awake()
        {
            inst = this;
            // These subscriptions are what make the Trigger methods act here. For example,
            // TriggerBattleFinishEvent reaches RequestBattleFinish and TriggerCharacterDieEvent
            // reaches OnCharacterDie.
            AdvanceEvent += new Action(Advance);
            StopEvent += new Action(Stop);
            GamePauseEvent += new Action(GamePause);
            CameraQuakeEvent += new Action<bool>(CameraQuake);
            ActivateSkillEvent += new ActivateSkillEventHandler(ActivateSkill);
            BattleFinishEvent += new Action(RequestBattleFinish);
            CharacterDieEvent += new CharacterDieEventHandler(OnCharacterDie);
            //UI适配
            Camera.main.transform.localPosition = new Vector3(0, 0, -(16f / 9 - (float)Screen.width / Screen.height) * 9);
        }

        void OnCharacterDie(BattleCharacterController character)
        {
            // Characters of the friendly subclass count as friendly deaths; every other character
            // counts as an enemy death.
            if (character is BattleFriendlyCharacterController)
            {
                statistics.friendlyDieNumber ++;
            }
            else
            {
                statistics.enemyDieNumber ++;
            }

            if(listSkillWaitTrigger.Contains(character))
            {
                listSkillWaitTrigger.Remove(character);
            }

            // The holders' counts are read as they are when the event fires. If either side is
            // empty the battle finishes; otherwise targets are re-evaluated, which can start a
            // formation check.
            if (friendlyTeamHolder.listCharacter.Count == 0 || enemyTeamHolder.listCharacter.Count == 0)
            {
                TriggerBattleFinishEvent();
            }
            else
            {
                RefreshTargetList();
            }
            
		}
        
        // 失败判定
        void CheckBaseLine()
        {
            // Finishes the battle as soon as any enemy's local x falls below friendlyArmyOffset -
            // 4. For example, with an offset of 3 an enemy at x = -1.5 triggers it, because -1.5 <
            // -1. Enemies are still alive, so RequestBattleFinish treats this as a defeat.
            foreach (var c in enemyTeamHolder.listCharacter)
            {
                if (c.transform.localPosition.x < friendlyArmyOffset - 4)
                {
                    TriggerBattleFinishEvent();
                    break;
                }
            }
        }

        public void AddDamage(long gunId, int damage)
        {
            // The dictionary indexer throws KeyNotFoundException for a gun id InitBattle did not
            // register, so only spawned friendly guns may be credited.
            statistics.dictionaryDamage[gunId] += damage;
        }
        
        //检查技能自动触发
        void CheckTriggerSkills()
        {
        }

        void RequestBattleFinishHandle(WWW www)
        {
            objectUI.SetActive(false);
            // Server reply to the normal finish request: hides the battle UI, shows the result
            // panel under BattleUIController with the decoded JSON, then unloads skills.
            JsonData _data = ConnectionController.DecodeAndMapJson(www.text);
            NDebug.LogWaring("战场结算" + _data.ToJson()); //结算 battle/finish
            Prefab.CreateBattleResult(_tBaseUIInstance<BattleUIController>.Instance.transform).Init(_data);
            CSkillManager.Instance.UninitSkill();
        }
        void RequestSimulatorBattleFinishHandle(WWW www)
        {

            JsonData _data = ConnectionController.DecodeAndMapJson(www.text);
            NDebug.LogWaring("战场结算" + _data.ToJson());
            objectUI.SetActive(false);
            Prefab.CreateSimulatorBattleResult(_tBaseUIInstance<BattleUIController>.Instance.transform).Init(_data);
            CSkillManager.Instance.UninitSkill();
        }

        void RequestDefenseTrialBattleFinishHandler(RequestDefenseTrialBattleFinish request)
        {
            // A trial that has not ended reopens team selection for the current team. An ended
            // trial shows the result window with the rewards.
            if (!request.isTrialEnd)
            {
                ShowTrialTeamSelection(currentSpotAction.friendlyTeamId);
            }
            else
            {
                objectUI.SetActive(false);
                BattleUIDefenseTrialResultController.Open();
                _tBaseUIInstance<BattleUIDefenseTrialResultController>.Instance.SetReward(request.listReward);
            }
        }

        /***
         * 战场结束请求(请求战场版本，行为日志版本)
         * 
         * 
         */ 

        public void RequestBattleFinish()
        {
            //行为日志重播模式
            if ( BattleMoniController.instance != null )
            {
                // When the replay controller exists, the finish request is skipped entirely and
                // the BattleMoni scene is loaded.
                isBattleFinished = true;
                Application.LoadLevel("BattleMoni");
                return;
            }

            //*防止一次战斗重复请求多次回调
            if (isBattleFinished == true)
            { return; }
            // These steps run once per battle, guarded by isBattleFinished just above. They halt
            // the advance and the buff-condition timer, and they reset Time.timeScale to 1,
            // undoing a pause or a replay speed.
            TriggerStopEvent();
            StopFixedTimer(FixedTimerType.BuffCondition);
            Time.timeScale = 1;
            isBattleFinished = true;

            //***************************** 模拟作战结算
            if ( GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.duplicateType == 3 )
            {
                // duplicateType 3 missions report through RequestSimulatorBattleFinish instead of
                // the normal request.
                RequestSimulatorBattleFinish();
                return;
            }

            //***************************** 模拟战斗结算
            if (BattleSimulatorController.Instance != null)
            {
                // When BattleSimulatorController is present, mission state is cleared, guns with
                // teamId 10 are removed and the Tutorial scene is loaded; no server request is
                // made.
                GameData.missionAction = null;
                GameData.listSpotAction = new List<SpotAction>();
                GameData.listGun.RemoveAll(g => g.teamId == 10);
                CommonController.GotoScene("Tutorial");
                BattleSimulatorController.tutorialBattleId = -99;
                return;
            }

            //***************************** 正常战斗结算
            bool ifVictory = enemyTeamHolder.listCharacter.Count == 0;
            // Victory means only that the enemy holder is empty, so a base-line or timer finish
            // with enemies alive counts as a defeat.
            if (ifVictory == true)
            {

                if (GameData.missionAction != null)
                {
                    GameData.missionAction.enemyDieNumber++;
                }
                foreach (BattleCharacterController character in friendlyTeamHolder.listCharacter)
                {
                    character.SetVictoryAnimation(1);

                }
            }
            else
            {
                // On defeat each friendly character plays the move animation and gets the withdraw
                // status.
                foreach (BattleCharacterController character in friendlyTeamHolder.listCharacter)
                {
                    character.SetMemberAnimation("move", -1);
                    character.status = CharacterStatus.withdraw;
                }
            }
            
            // duplicateType 4 sends a defense-trial finish request and skips the JSON body built
            // below.
            if (GameData.currentSelectedMissionInfo.duplicateType == 4)
            {
                ConnectionController.CreateConnection(new RequestDefenseTrialBattleFinish(currentSpotAction.friendlyTeamId, ifVictory), RequestDefenseTrialBattleFinishHandler);
                return;
            }

            if (ifVictory == true)
            {
                DeploymentUIController.AddMessage(Data.GetLang((object)LanguageConfig.ELANS_TYPE_BATTLE.我方第_77) + GameData.engagedSpot.friendlyTeamId + Data.GetLang((object)LanguageConfig.ELANS_TYPE_BATTLE.梯队获胜_78));
            }
            else
            {
                DeploymentUIController.AddMessage(Data.GetLang((object)LanguageConfig.ELANS_TYPE_BATTLE.我方第_77) + GameData.engagedSpot.friendlyTeamId + Data.GetLang((object)LanguageConfig.ELANS_TYPE_BATTLE.梯队溃灭_79));
            }
            // Builds the request body. Property order is spot_id, if_enemy_die, boss_hp, mvp,
            // last_battle_info, guns, then user_rec in record mode only, then skill_cd.
            StringBuilder stringBuilder = new StringBuilder();
            JsonWriter _jsonWriterRequestData = new JsonWriter(stringBuilder);
            _jsonWriterRequestData.WriteObjectStart();
            _jsonWriterRequestData.WritePropertyName("spot_id");
            _jsonWriterRequestData.Write(currentSpotAction.spotInfo.id);
            _jsonWriterRequestData.WritePropertyName("if_enemy_die");
            _jsonWriterRequestData.Write(ifVictory);
            _jsonWriterRequestData.WritePropertyName("boss_hp");
            if (ifVictory == true)
            {
                _jsonWriterRequestData.Write(0);
            }
            else
            {
                NDebug.Log("敌方没死光！", "");
                // On defeat, boss_hp is the life of the first enemy whose EnemyGun type is boss
                // and is also stored on the spot and mission actions. With no boss alive, 0 is
                // written.
                BattleCharacterController boss = enemyTeamHolder.listCharacter.Find(c => (c.gun as EnemyGun).enemyType == EnemyType.boss);
                if (boss != null)
                {
                    _jsonWriterRequestData.Write(boss.gun.life);
                    currentSpotAction.bossHp = boss.gun.life;
                    GameData.missionAction.bossHp = boss.gun.life;
                }
                else
                {
                    _jsonWriterRequestData.Write(0);
                    if (hasBoss == true)
                    {
                        GameData.missionAction.bossHp = 0;
                    }
                    currentSpotAction.bossHp = 0;
                }
            }

            // Picks the gun id with the most damage. Because the comparison is >=, a tie goes to
            // whichever tied entry is enumerated last, and damage of 0 still qualifies. For
            // example, {A:500, B:800, C:800} gives C if C comes after B. An empty dictionary
            // leaves mvp at 0.
            long mvp = 0;
            int damageComp = 0;
            foreach (KeyValuePair<long, int> kv in statistics.dictionaryDamage)
            {
                if (kv.Value >= damageComp)
                {
                    mvp = kv.Key;
                    damageComp = kv.Value;
                }
            }
            _jsonWriterRequestData.WritePropertyName("mvp");
            _jsonWriterRequestData.Write(mvp);
            _jsonWriterRequestData.WritePropertyName("last_battle_info");
            _jsonWriterRequestData.Write(SkillUtils.GetSkillCDInfo());
            // Holds the sum of each gun's GetPoint value and is sent as skill_cd at the end.
            var checkout = 0;
            _jsonWriterRequestData.WritePropertyName("guns");
            _jsonWriterRequestData.WriteArrayStart();
            if (BattleRecorderController.Instance.mode == BattleRecorderController.Mode.Record)
            {
                // Record mode reports the team list from GameData.dictTeam rather than
                // listFriendlyGun, including guns that were skipped at spawn.
                List<Gun> _listGun = GameData.dictTeam[currentSpotAction.friendlyTeamId];

                
                foreach (Gun gun in _listGun)
                {
                    checkout += gun.GetPoint(false, false, GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night, SubGunType.None);

                    //正式的模式可用值:*****************************
                    if (GameData.currentSelectedMissionInfo.missionType != MissionType.simulation)
                    {
                        // Each non-simulation battle costs one mre and one ammo per gun, floored
                        // at 0. Life is floored at 0 before it is written.
                        gun.mre -= 1;
                        gun.ammo -= 1;
                        if (gun.mre < 0)
                        {
                            gun.mre = 0;
                        }

                        if (gun.ammo < 0)
                        {
                            gun.ammo = 0;
                        }
                    }

                    _jsonWriterRequestData.WriteObjectStart();
                    _jsonWriterRequestData.WritePropertyName("id");
                    _jsonWriterRequestData.Write(gun.id);
                    _jsonWriterRequestData.WritePropertyName("life");
                    if (gun.life < 0)
                    {
                        gun.life = 0;
                    }
                    _jsonWriterRequestData.Write(gun.life);
                    _jsonWriterRequestData.WriteObjectEnd();
                }
                // The guns array is closed inside each branch, so user_rec can follow it as an
                // object property in record mode.
                _jsonWriterRequestData.WriteArrayEnd();
                _jsonWriterRequestData.WritePropertyName("user_rec");
                NDebug.Log(BattleRecorderController.Instance.ToJson().ToString(), "");
                _jsonWriterRequestData.Write(BattleRecorderController.Instance.ToJson().ToString());
            }
            else
            {
                // Replay mode always deducts mre and ammo, with no check on missionType.
                foreach (Gun gun in listFriendlyGun)
                {
                    gun.mre -= 1;
                    gun.ammo -= 1;
                    if (gun.mre < 0)
                    {
                        gun.mre = 0;
                    }

                    if (gun.ammo < 0)
                    {
                        gun.ammo = 0;
                    }

                    _jsonWriterRequestData.WriteObjectStart();
                    _jsonWriterRequestData.WritePropertyName("id");
                    _jsonWriterRequestData.Write(gun.id);
                    _jsonWriterRequestData.WritePropertyName("life");
                    if (gun.life < 0)
                    {
                        gun.life = 0;
                    }
                    _jsonWriterRequestData.Write(gun.life);
                    _jsonWriterRequestData.WriteObjectEnd();
                }
                _jsonWriterRequestData.WriteArrayEnd();
            }

            _jsonWriterRequestData.WritePropertyName("skill_cd");
            _jsonWriterRequestData.Write(checkout);
            _jsonWriterRequestData.WriteObjectEnd();

            ConnectionController.print(Data.GetLang((object)LanguageConfig.ELANS_TYPE_BATTLE.正在提交战斗结果_32));


            // Only record mode posts to the server. In replay the result is collected locally for
            // comparison across runs.
            if (BattleRecorderController.Instance.mode == BattleRecorderController.Mode.Record)
            {
                ConnectionController.CreateConnection(RequestUrls.battleFinish, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.正在提交战斗结果_0),
                    stringBuilder, RequestBattleFinishHandle, null, false);
            }
            else
            {
                NDebug.Log("随机种子" + UnityEngine.Random.seed, "");
                NDebug.Log("记录" + stringBuilder, "");
                BattleMoni.result.Add(stringBuilder.ToString());
                // Clearing inst and the gun cache lets the reloaded Battle scene start from fresh
                // state rather than this instance's.
                inst = null;
                _listFriendlyGun = null;
                // loadTime counts remaining replay runs. At 0 BattleMoni.LoopBattle takes over;
                // otherwise the Battle scene loads again for another run.
                BattleMoni.loadTime--;
                if (BattleMoni.loadTime == 0)
                {
                    BattleMoni.instance.LoopBattle();

                }
                else
                {
                    Application.LoadLevel("Battle");
                }
            }
        }

        public void RequestSimulatorBattleFinish()
        {
            // Sums the simulator-team GetPoint of each friendly character still in the holder, and
            // sets each one to the wait animation.
            int checkout = 0;
            foreach (BattleCharacterController character in friendlyTeamHolder.listCharacter)
            {
                checkout += character.gun.GetPoint(false, false, false, SubGunType.Simultor);
                character.SetMemberAnimation("wait", 1);
            }
            
            GameData.missionAction = null;
            GameData.listSpotAction = new List<SpotAction>();
            bool ifVictory = enemyTeamHolder.listCharacter.Count == 0;
            // Reported time is capped at 30. For example, 41.2 becomes 30.
            if (CurBattleTime > 30)
            {
                CurBattleTime = 30;
            }
            if (ifVictory == true)
            {
                // On victory the mission's best time is kept. A stored 0 is replaced outright;
                // otherwise the smaller value wins. With a stored 22.5, a run of 18 stores 18,
                // while a run of 30 keeps 22.5.
                var mis = GameData.listMission.Find(i => { return i.missionInfo.id == GameData.currentSelectedMissionInfo.id; });
                if (mis.passTimeCount == 0)
                {
                    mis.passTimeCount = CurBattleTime;
                }
                else
                {
                    mis.passTimeCount = mis.passTimeCount > CurBattleTime ? CurBattleTime : mis.passTimeCount;
                }
            }

            StringBuilder stringBuilder = new StringBuilder();
            JsonWriter _jsonWriterRequestData = new JsonWriter(stringBuilder);

            _jsonWriterRequestData.WriteObjectStart();

            _jsonWriterRequestData.WritePropertyName("mission_id");
            _jsonWriterRequestData.Write(GameData.currentSelectedMissionInfo.id);
            _jsonWriterRequestData.WritePropertyName("boss_hp");
            if (ifVictory == false)
            {
                BattleCharacterController boss = enemyTeamHolder.listCharacter.Find(c => (c.gun as EnemyGun).enemyType == EnemyType.boss);
                if (boss != null)
                {
                    _jsonWriterRequestData.Write(boss.gun.life);
                    currentSpotAction.bossHp = boss.gun.life;
                    if (GameData.missionAction != null)
                    {
                        GameData.missionAction.bossHp = boss.gun.life;
                    }
                }
                else
                {
                    // With no boss alive on defeat, the summed life of all remaining enemies is
                    // sent instead of 0.
                    int life = 0;
                    foreach (var c in Instance.enemyTeamHolder.listCharacter)
                    {
                        life += c.gun.life;
                    }
                    _jsonWriterRequestData.Write(life);
                    if (hasBoss == true && GameData.missionAction != null)
                    {
                        GameData.missionAction.bossHp = 0;
                    }
                    currentSpotAction.bossHp = 0;
                }
            }
            else
            {
                _jsonWriterRequestData.Write(0);
            }
            _jsonWriterRequestData.WritePropertyName("duration");
            // Rounded to two decimals. For example, 17.456 is sent as 17.46.
            _jsonWriterRequestData.Write(Math.Round(CurBattleTime,2));
            _jsonWriterRequestData.WritePropertyName("skill_cd");
            _jsonWriterRequestData.Write(checkout);
            _jsonWriterRequestData.WriteObjectEnd();

            // Keeps a copy of the reported duration in tempCurBattleTime.
            tempCurBattleTime = CurBattleTime;

            ConnectionController.CreateConnection(RequestUrls.CoinBattleFinish, Data.GetLang((object)LanguageConfig.ELANS_TYPE_CONNECTION.正在提交战斗结果_0),
                stringBuilder, RequestSimulatorBattleFinishHandle, null, false);
        }

        // 核心循环
        void Start()
        {
            // MainLoop is registered before InitBattle, so the duplicateType 4 branch of
            // InitBattle can deregister it again while the player picks a team.
            BattleFrameManager.Register(MainLoop);
            CSkillManager.Instance.InitSkill();
            InitBattle();
			NDebug.Log("开始战斗!!");
            CurBattleTime = 0;
        }

        public void RefreshTargetList()
        {
            listFriendlyTarget.Clear();
            for (int i = 0, max = enemyTeamHolder.listCharacter.Count; i < max; ++i)
            {
                // Targets are enemies whose world x minus the army offset is under 5 while
                // advancing without switching, and under 6 otherwise. For example, with an offset
                // of 2 an enemy at x 6.5 gives 4.5 and is a target in both cases.
                float posX = enemyTeamHolder.listCharacter[i].transform.position.x - friendlyArmyOffset;
                if (posX < (isAdvancing && !isSwitching ? 5 : 6))
                {
                    listFriendlyTarget.Add(enemyTeamHolder.listCharacter[i]);
                }
            }

            // With nothing in range, the formation is re-checked, which may resume the advance.
            if (listFriendlyTarget.Count == 0)
            {
                CheckFormation();
            }
        }

        public void MainLoop()
        {
            // Nothing runs until CommonLoadController.allow is true. After that the battle time
            // grows on every tick, even once the battle has finished.
            if (!CommonLoadController.allow )
                return;
            CurBattleTime += Time.fixedDeltaTime;
            if (isBattleFinished)
                return;
            // Moves the whole friendly area and the offset together, so distances measured from
            // friendlyArmyOffset stay consistent with what is shown.
            if(isAdvancing && !isSwitching)
            {
                friendlyArea.localPosition += new Vector3(friendlyArmySpeed, 0, 0);
                friendlyArmyOffset += friendlyArmySpeed;
            }
                RefreshTargetList();
            
            curFrameActiveSkill = false;
        }
        // 根据我方全军中速度最慢的一个来决定移动速度
        public void UpdateArmySpeed()
        {
            // Starts at 1000 as a ceiling, then takes the lowest speed among friendly guns. Dead
            // guns are skipped except in duplicateType 3.
            friendlyArmySpeed = 1000;
            for (int i = 0; i < friendlyTeamHolder.listCharacter.Count; ++i)
            {
                Gun g = friendlyTeamHolder.listCharacter[i].gun;
                if (g.life <= 0 && (GameData.currentSelectedMissionInfo == null || GameData.currentSelectedMissionInfo.duplicateType != 3))
                    continue;
                friendlyArmySpeed = g.speed < friendlyArmySpeed ? g.speed : friendlyArmySpeed;
            }
            // Converts to a per-tick step. Speeds of 10 and 12 give 10 × 0.15 × 0.02 = 0.03 at a
            // fixedDeltaTime of 0.02. With no friendly characters, the step stays at 1000 × 0.15 ×
            // fixedDeltaTime.
            friendlyArmySpeed *= 0.15f * Time.fixedDeltaTime;
        }

        public void InitBattle()
        {
            //模拟战斗自动获得模拟战队伍ID
            if (GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.duplicateType == 4 && Data.defenseTrialSpotAction == null)
            {
                // A duplicateType 4 battle with no trial spot action yet only opens team selection
                // with the first team id, sets the background and music, and stops the main loop.
                // The rest of setup is skipped.
                ShowTrialTeamSelection(GameData.defenseTrialAction.teamIds[0]);

                //战斗地图
                isNight = GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night;
                CreateBackground(MapType.sim.ToString());

                BattleFrameManager.DeRegister(this.MainLoop);

                //背景音乐
                CommonAudioController.PlayBGM(AudioBGM.BGM_simulation);
                return;
            }

            //背景音乐
            if (GameData.currentSelectedMissionInfo != null)
            {
                if (GameData.currentSelectedMissionInfo.duplicateType == 3)
                {
                    CommonAudioController.PlayBGM(AudioBGM.BGM_simulation);
                }

                if (GameData.currentSelectedMissionInfo.duplicateType == 4)
                {
                    var data = GameData.listDefenseTrialInfo.GetDataById(GameData.defenseTrialAction.currentTrialId);
                    if ( data != null && data.isCheckPoint == true )
                    {
                        CommonAudioController.PlayBGM(AudioBGM.GUN_bossbattledemo);
                    }
                    else
                    {
                        CommonAudioController.PlayBGM(AudioBGM.BGM_simulation);
                    }
                }
            }

            // isDefense is reset on every init and set again only for duplicateType 4, where the
            // spot comes from Data.defenseTrialSpotAction instead of GameData.engagedSpot.
            isDefense = false;

            // 战术评估 初始化战场编队
            if (GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.duplicateType == 4)
            {
                currentSpotAction = Data.defenseTrialSpotAction;
          
                isDefense = true;
            }
            else
            {
                currentSpotAction = GameData.engagedSpot;
            }

			NDebug.Log("enemyTeamId" + currentSpotAction.enemyTeamId);
            if (currentSpotAction != null)
            {
                // The seed adds teamId + life + experience for each gun on the spot's friendly
                // team, plus the user's Exp. For example, two team-1 guns with life 100 and
                // experience 50 give 302, and an Exp of 1000 makes the seed 1302.
                int seed1 = 0;
                foreach (Gun gun in GameData.listGun.FindAll(g => g.teamId == currentSpotAction.friendlyTeamId))
                {
                    seed1 += gun.teamId + gun.life + gun.experience;
                }
                UnityEngine.Random.seed = seed1 + GameData.userInfo.Exp;
            }

            if (BattleRecorderController.Instance.mode == BattleRecorderController.Mode.Record)
            {
                // Record mode saves the seed it computed, so a replay can restore the same random
                // sequence.
                BattleRecorderController.Instance.seed = UnityEngine.Random.seed;
            }
            else //replay
            {
                // In replay mode the recorded time scale and seed are applied rather than a new
                // seed being saved.
                Time.timeScale = BattleRecorderController.Instance.timeScale;
                UnityEngine.Random.seed = BattleRecorderController.Instance.seed;
            }
          
            NDebug.Log("Seed" + BattleRecorderController.Instance.seed);

            NDebug.Log("初始化战斗！");
            friendlyArmySpeed = 1000;
            // Schedules the base-line check and the skill check with AddFixedTimer arguments 30
            // and 30. The base-line timer is the one RequestBattleFinish stops via
            // FixedTimerType.BuffCondition only if they share that type.
            AddFixedTimer(CheckBaseLine, 30, 30);
            AddFixedTimer(CheckTriggerSkills, 30, 30);
            conditionListGlobalFriendly = new BattleConditionListGlobal(friendlyTeamHolder.listCharacter);
            conditionListGlobalEnemy = new BattleConditionListGlobal(enemyTeamHolder.listCharacter);

            friendlyArmyOffset = 0;
            friendlyArmySpeed = 1000;

			if (GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.duplicateType == 3) 
			{
				// Remembers the friendly gun at location 1 on the battle's team, matched by
				// simulator team id for duplicateType 3.
				DeploymentController.lastBattleLeaderGun =
                GameData.listGun.Find(g => { return g.location == 1 && g.GetTeamId(SubGunType.Simultor) == currentSpotAction.friendlyTeamId; });
			}
			else 
			{
				DeploymentController.lastBattleLeaderGun =
				    GameData.listGun.Find(g => { return g.location == 1 && g.teamId == currentSpotAction.friendlyTeamId; });
			}

            NDebug.Log("当前地形" + currentSpotAction.spotInfo.mapType.ToString());
            // Night is enabled only in record mode with a mission whose special type is Night, so
            // replays always use the day setting.
            isNight = BattleRecorderController.Instance.mode == BattleRecorderController.Mode.Record && GameData.missionAction.missionInfo != null && 
                GameData.missionAction.missionInfo.specialType == MapSpecialType.Night;
            CreateBackground(currentSpotAction.spotInfo.mapType.ToString());

            NDebug.Log("己方枪数量" + listFriendlyGun.Count);
            int i = 0;
            foreach (Gun g in listFriendlyGun)
            {
                // Dead guns get no character except in duplicateType 3, matching the rule in
                // UpdateArmySpeed.
                if (g.life <= 0 && (GameData.currentSelectedMissionInfo == null || GameData.currentSelectedMissionInfo.duplicateType != 3))
                    continue;
                BattleCharacterController friendction = Instantiate(prefabFriendlyCharacter).GetComponent<BattleCharacterController>();
                friendlyTeamHolder.Add(friendction);
                
                friendction.Init(g, null);
                CSkillManager.Instance.PreloadSkill(g);

                // Loads the gun's large picture prefab from Pics/Guns/<code>/<code>_big ahead of
                // time; the returned object is not kept here.
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("Pics/" + "Guns/");
                stringBuilder.Append(g.info.code);
                stringBuilder.Append("/");
                stringBuilder.Append(g.info.code);
                stringBuilder.Append("_big");
                ResManager.GetObjectByPath(stringBuilder.ToString(), ".prefab");
                ++i;
                // Dictionary.Add throws if the same gun id appears twice in listFriendlyGun.
                statistics.dictionaryDamage.Add(g.id, 0);
            }

            // Speed is computed only after all friendly characters exist. The advance event then
            // sets each of them to move.
            UpdateArmySpeed();
            TriggerAdvanceEvent();

            // Enemy level comes from the current trial's data for duplicateType 4 and is 0
            // otherwise.
            int enemyLevel = 0;
            if (GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.duplicateType == 4)
            {
                enemyLevel = GameData.listDefenseTrialInfo.GetDataById(GameData.defenseTrialAction.currentTrialId).enemyLevel;
            }

            foreach (EnemyInTeamInfo eInfo in GameData.dictTeamIdEnemyTeamInfo[currentSpotAction.enemyTeamId])
            {
                var enemyAction = Instantiate(prefabEnemyCharacter).GetComponent<BattleCharacterController>();
                enemyTeamHolder.Add(enemyAction);

                // Any boss in the enemy team sets hasBoss, which RequestBattleFinish reads when no
                // boss is left alive.
                EnemyGun gun = new EnemyGun(eInfo).Init(currentSpotAction.belong, enemyLevel);

                if (gun.enemyType == EnemyType.boss)
                {
                    hasBoss = true;
                }
                // The enemy info's x and y map onto local x and z.
                enemyAction.transform.localPosition = new Vector3(eInfo.x, 0, eInfo.y);
                enemyAction.Init(gun, null);
            }

            if (BattleRecorderController.Instance.mode == BattleRecorderController.Mode.Record)
            {
                Gun gun = null;
                // Finds the living gun at the lowest location from 1 up to the list size to play
                // the meeting voice. If none is alive, no voice plays.
                for (int j = 0; j < listFriendlyGun.Count; j++)
                {
                    gun = listFriendlyGun.Find(g => { return g.location == j + 1 && g.life > 0; });
                    if (gun != null)
                    {
                        break;
                    }
                }

                if (gun != null)
                {
                    CommonAudioController.PlayCharacterVoice(gun.info.code, VoiceType._MEET_, true);
                }

                if ( BattleUIPauseController.Instance != null)
                {
                    BattleUIPauseController.Instance.CheckSuggestWithdraw();
                }
            }

            // 模拟战斗需要倒计时
            if (GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.missionType == MissionType.simulation &&
                BattleSimulatorDataHelper.Instance.simulatorType == SimulatorType.Ziliao)
            {
                // Simulation missions of the Ziliao type get a 30-second countdown that finishes
                // the battle when it ends.
                UICoinBattleTimer.Instance.SetTimer(30, () =>
                {
                    TriggerBattleFinishEvent();
                });
            }

            // Defense battles stop right after the advance that was just triggered, so the army
            // holds position.
            if (isDefense == true)
            {
                TriggerStopEvent();
            }
            _tBaseUIInstance<BattleUIManualSkillController>.Instance.Init();
        }

        void CreateBackground(string name)
        {
            // SetDayTime is always called, and the halo is shown only when isNight is false.
            GameObject go = CommonController.InstantiateBattleBackground(name);
            go.transform.SetParent(backgroundHolder, false);
            BattleBackgroundSortingController backCtrl = go.GetComponent<BattleBackgroundSortingController>();
            backCtrl.SetDayTime();
            halo.gameObject.SetActive(!isNight);
        }

        void ShowTrialTeamSelection( int defaultTeam)
        {
            // Hides the battle UI before opening the trial team selection window with the given
            // team preselected.
            objectUI.SetActive(false);
            BattleUIDefenseTrialTeamSelectionController.Open();
            _tBaseUIInstance<BattleUIDefenseTrialTeamSelectionController>.Instance.InitData(defaultTeam);
        }

        public void CheckFormation()
        {
            isSwitching = false;
            isFighting = false;
            for (int i = 0, max = friendlyTeamHolder.listCharacter.Count; i < max; ++i)
            {
                if (friendlyTeamHolder.listCharacter[i].status == CharacterStatus.switching)
                {
                    isSwitching = true;
                    break;
                }
                if (friendlyTeamHolder.listCharacter[i].status == CharacterStatus.fighting)
                {
                    isFighting = true;
                    break;
                }
                
                ((BattleFriendlyCharacterController)friendlyTeamHolder.listCharacter[i]).Scout();
                // Friendly characters are checked in list order, and the loop stops at the first
                // one that is switching or fighting. Each other character scouts first, and the
                // loop stops if scouting leaves it fighting. The cast requires every friendly
                // character to be of the friendly subclass.
                if (friendlyTeamHolder.listCharacter[i].status == CharacterStatus.fighting)
                {
                    isFighting = true;
                    break;
                }
            }
            
            // The advance resumes only outside defense when no character is switching or fighting.
            if (!isDefense && !isSwitching && !isFighting)
            {
                TriggerAdvanceEvent();
            }
        }

        void Advance()
        {
            // Repeated advance events are ignored while already advancing, so the animations and
            // statuses are set once per advance.
            if (!isAdvancing)
            {
                isAdvancing = true;
                foreach (BattleCharacterController character in friendlyTeamHolder.listCharacter)
                {
                    character.SetMemberAnimation("move", 1);
                    character.status = CharacterStatus.advancing;
                }
            }
        }

        void Stop()
        {
            // Clears only the flag; character animations and statuses are left as they are.
            isAdvancing = false;
        }

        void GamePause()
        {
            // A time scale of 0 freezes the battle until something sets it back, as
            // RequestBattleFinish does.
            Time.timeScale = 0;
        }

        public void OnPressButton(string button)
        {
            CommonAudioController.PlayUI(AudioUI.UI_selete);
            // The UI sound plays for any button name, but only "Pause" has an action.
            switch (button)
            {
                case "Pause":
                    TriggerGamePauseEvent();
                break;
            }
        }

        void CameraQuake(bool shake)
        {
            // Passes the flag to the camera animator's "shake" parameter.
            if (shake)
            {
                animatorCamera.SetBool("shake", true);
            }
            else 
            {
                animatorCamera.SetBool("shake", false);
            }
        }

        public void ActivateSkill(BattleCharacterController character, CSkillInstance inst)
        {
            // A null character marks the end of a skill performance and schedules
            // EndSkillPerformanceDelay with AddFixedTimer arguments 24 and 0, instead of playing a
            // voice.
            if (character == null)
            {
                AddFixedTimer(EndSkillPerformanceDelay, 24, 0);
                return;
            }
            // Values 1 and 2 pick the second and third skill voice; any other value keeps the
            // first.
            int j = GFRandom.Range(0,3);
            VoiceType typee = VoiceType._SKILL1_;
            switch (j)
            {
                case 1:
                    typee = VoiceType._SKILL2_;
                    break;
                case 2:
                    typee = VoiceType._SKILL3_;
                    break;
            }
            CommonAudioController.PlayCharacterVoice(character.gun.info.code, typee, false);
            // Each activation adds one to countSkillPerformance, and each delayed end takes one
            // away.
            countSkillPerformance++;
        }

        void EndSkillPerformanceDelay()
        {
            // The count is floored at 0, so extra end calls cannot push it negative.
            countSkillPerformance--;
            if(countSkillPerformance < 0)
            {
                countSkillPerformance = 0;
            }
        }

        public BattleEffectController CreateEffect(EffectType anima, Transform source, Vector3 offset, bool ifFollow = true, int order = 0)
        {
            // Each call instantiates a new copy of the SequenceSprite prefab and plays the effect
            // on it. The caller receives the controller.
            BattleEffectController effect = ((GameObject)UnityEngine.Object.Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Battle/SequenceSprite", ".prefab"))).GetComponent<BattleEffectController>();
            effect.Play(anima, source, offset, ifFollow, order);
            return effect;
        }
    }
}
