/*
 * Static helpers for battle skills: parsing config values, resolving pooled numeric values,
 * choosing skill targets, tracking cooldown start turns and manual skills per gun, and converting
 * durations into fixed-step frames. Target selection goes through Scout, which clears and returns
 * one shared static list that GetTargetFromList and ScoutBuff append to, so a caller must finish
 * with or copy the result before the next Scout call. Scout also sets sScoutSelf for the sort
 * comparers and clears it afterwards. The cooldown and manual-skill tables are static dictionaries
 * keyed by gun id and last until their Clear methods run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GF.Battle
{
    public class SkillUtils
    {
        public const uint cInvaild = 0xFFFFFFFF;

        /// <summary>
        /// Bit 30 marks an int as a reference into a skill's data pools instead of a literal.
        /// ConvertToPoolSign sets this bit for strings that start with cValuePoolStr.
        /// </summary>
        private const int cValuePoolSign = 0x40000000;
        /// <summary>
        /// A pool reference holds set * 100 + position, and position counts from 1.
        /// </summary>
        private const int cValuePoolBit = 100;
        private const string cValuePoolStr = "*";

        private const string csSgTime = "sg_reload_time";

        /// <summary>
        /// The auto-skill setting is stored as the presence of this value under this key, not as a
        /// boolean.
        /// </summary>
        public static string cAutoSkillPrefKey = "gf_autoskill";
        public static string cAutoSkillPrefValue = "auto";

        public static bool AutoSkill = false;

        private SkillUtils() { }

        public static void SaveAutoSkillPref()
        {
            if (AutoSkill)
                Data.SetPlayerPrefStrings(cAutoSkillPrefKey, cAutoSkillPrefValue);
            else
                Data.DelPlayerPrefStrings(cAutoSkillPrefKey, cAutoSkillPrefValue);
        }

        public static void LoadAutoSkillPref()
        {
            AutoSkill = Data.GetPlayerPrefStringsExists(cAutoSkillPrefKey, cAutoSkillPrefValue);
        }

        /// <summary>
        /// Splits on spliter and reads up to three floats. Missing or unparsable parts take defvar,
        /// so "1,2" with ',' gives (1, 2, defvar), and any parts past the third are ignored.
        /// </summary>
        public static Vector3 ParseVertor3( string var, char spliter, float defvar = 0.0f )
        {
            string[] vecs = var.Split( spliter );
            float tvar;
            return new Vector3( vecs.Length > 0 && float.TryParse(vecs[0],out tvar) ? tvar : defvar,
                                vecs.Length > 1 && float.TryParse(vecs[1],out tvar) ? tvar : defvar,
                                vecs.Length > 2 && float.TryParse(vecs[2],out tvar) ? tvar : defvar );
        }        

        public static string GetSkillAniName( int id )
        {
            // Every id not listed here falls back to "attack".
            switch ( id )
            {
                case 2:
                    return "s";
                case 3:
                    return "reload";
                case 101:
                    return "spattack";
                case 102:
                    return "bossskill";
                case 103:
                    return "bossskillactive";
                case 104:
                    return "attack2";
                case 105:
                    return "attack1";
                default:
                    return "attack";
            }
        }

        /// <summary>
        /// interruptType 1 passes this check and 0 passes IsCanCastWhenStun; any other value passes
        /// neither.
        /// </summary>
        public static bool IsCanInterrupt(BattleSkillCfg skillCfg)
        {
            return skillCfg.interruptType == 1;
        }

        public static bool IsCanCastWhenStun( BattleSkillCfg skillCfg)
        {
            return skillCfg.interruptType == 0;
        }

        /// <summary>
        /// Example: "*102" converts to 102 with the pool bit set, so value is 102, set is 1 and
        /// index is 1, which reads dataPool1[1]. "*205" reads dataPool2[4]. Any set other than 1
        /// reads pool 2. An int without the pool bit is returned unchanged as a float.
        /// </summary>
        public static float GetSkillPoolValue( BattleSkillCfg skillCfg, int var )
        {
            if ((var & cValuePoolSign) == 0)
            {
                return var;
            }
            float[] pool1 = skillCfg.dataPool1;
            float[] pool2 = skillCfg.dataPool2;
            // At night, a skill with daynightOnly 2 reads the night pools using the same set and
            // index.
            if (DeploymentController.isNight && skillCfg.daynightOnly == 2)
            {
                pool1 = skillCfg.dataPoolNight1;
                pool2 = skillCfg.dataPoolNight2;
            }
            int value = (var & ~cValuePoolSign);
            int set = value / cValuePoolBit;
            int index = value % cValuePoolBit - 1;

            float[] vpool = set == 1 ? pool1 : pool2;
            // A missing pool, or an index past the end of the pool, logs an error and yields 0.
            if (vpool == null || vpool.Length <= index)
            {
                NDebug.LogError("错误的数值池引用,[set]" + set + "  [index]" + index, string.Empty);
                return 0;
            }
            return vpool[index];
        }

        /// <summary>
        /// Strips the pool bit and returns the encoded set-and-position number, so "*102" gives
        /// 102.
        /// </summary>
        public static int GetSkillValue( int var )
        {
            if ((var & cValuePoolSign) == 0)
            {
                return var;
            }
            var &= ~cValuePoolSign;
            return var;
        }

        /// <summary>
        /// A string without the leading marker is parsed as a plain int. A parse failure logs an
        /// error and returns 0, or 0 with the pool bit set when the string was marked.
        /// </summary>
        public static int ConvertToPoolSign( string var )
        {
            int vint = 0;
            if (!var.StartsWith(cValuePoolStr))
            {
                if (!int.TryParse(var, out vint))
                {
                    NDebug.LogError("错误的数值:" + var, string.Empty);
                }
                return vint;
            }
            if (!int.TryParse(var.Substring( cValuePoolStr.Length ), out vint))
            {
                NDebug.LogError("错误的数值:" + var, string.Empty);
            }
            return vint | cValuePoolSign;
        }

        public static void StopBattleTime( int frame )
        {
            BattleFrameManager.StopTime( true, frame );
        }

        /// <summary>
        /// Skill ids keep the level in the last two digits: group 123 at level 5 is 12305, and
        /// GetNextLvSkillID turns that into 12306.
        /// </summary>
        public static long GetSkillID( int grpid, int level )
        {
            return grpid * 100 + level;
        }

        public static long GetNextLvSkillID(long skillid)
        {
            return skillid + 1;
        }

        /// <summary>
        /// Type 4 counts as both an enemy type and a buff type. Scout uses that value to search
        /// enemies in range for a buff.
        /// </summary>
        public static bool TargetTypeIsEnemy( int targetType )
        {
            return targetType == 2 || targetType == 4;
        }

        public static bool TargetTypeIsBuff( int targetType )
        {
            return targetType == 3 || targetType == 4;
        }

        public static int GetSkillTargetNum(int grpid, int level)
        {
            return GetSkillTargetNum(GetSkillID(grpid, level));
        }

        /// <summary>
        /// Returns the selection config's targetNumber, or 0 when either the skill or its
        /// target-selection config is missing.
        /// </summary>
        public static int GetSkillTargetNum(long skillid)
        {
            BattleSkillCfg cfg = GameData.listBTSkillCfg.GetDataById(skillid);
            if (cfg != null)
            {
                BattleTargetSelectConfig selectCfg = GameData.listBTTargetSelectCfg.GetDataById(cfg.targetSelectAi);
                if (selectCfg != null)
                    return selectCfg.targetNumber;
            }
            return 0;
        }

        #region 搜索
        /// <summary>
        /// Scores a target relative to self for sorting. Types 9 and 10 both use the x distance,
        /// type 4 uses distance in the x-z plane, and unlisted types score 0.
        /// </summary>
        private static float GetScoutValue(BattleCharacterController self , BattleCharacterController target, int type)
        {
            switch (type)
			{
			case 1:
				return (float)target.gun.life;
			case 2:
				// Taking the max with 1 keeps a zero max life from dividing by zero.
				return (float)target.gun.life / (float)Mathf.Max(target.gun.maxLife, 1);
			case 3:
				return target.gun.maxLife;
			case 4:
				return Vector2.Distance(new Vector2(self.transform.position.x, self.transform.position.z), new Vector2(target.transform.position.x, target.transform.position.z));
			case 5:
				return target.gun.pow;
			case 6:
				return target.gun.dodge;
			case 7:
				return target.gun.armor;
			case 9:
			case 10:
				return Mathf.Abs(self.transform.position.x - target.transform.position.x);
			case 11:
				return Mathf.Abs(self.transform.position.z - target.transform.position.z);
			default:
				return 0f;
			}
        }

        private static BattleCharacterController sScoutSelf = null;
        private static int sScoutType = 0;

		/// <summary>
		/// Puts the larger score first, so isAscendOrder true sorts by descending value. Equal
		/// scores return 1.
		/// </summary>
		private static int SortScoutAsc(BattleCharacterController left, BattleCharacterController right)
		{
			if (SkillUtils.GetScoutValue(sScoutSelf, left, sScoutType) > SkillUtils.GetScoutValue(sScoutSelf, right, sScoutType))
			{
				return -1;
			}
			return 1;
		}

		/// <summary>
		/// Puts the smaller score first; equal scores return 1 here as well.
		/// </summary>
		private static int SortScoutDes(BattleCharacterController left, BattleCharacterController right)
		{
			if (SkillUtils.GetScoutValue(sScoutSelf, left, sScoutType) < SkillUtils.GetScoutValue(sScoutSelf, right, sScoutType))
			{
				return -1;
			}
			return 1;
		}

        /// <summary>
        /// Scratch list of candidates; GetTargetFromList clears it before returning.
        /// </summary>
        private static List<BattleCharacterController> sSortScout = new List<BattleCharacterController>();
		/// <summary>
		/// Appends to sScoutRes without clearing it. When targetNumber is 0 or covers every target,
		/// all targets except self are taken, dead ones included. Otherwise a priority pick is
		/// added first, and the rest are filled either from candidates sorted by selectOrder or at
		/// random.
		/// </summary>
		private static List<BattleCharacterController> GetTargetFromList(List<BattleCharacterController> targets, BattleTargetSelectConfig selectCfg, BattleCharacterController self = null)
		{
			if (targets.Count == 0)
			{
				return SkillUtils.sScoutRes;
			}
			if (selectCfg.targetNumber == 0 || targets.Count <= selectCfg.targetNumber)
			{
				for (int i = 0; i < targets.Count; i++)
				{
					if (targets[i] != self)
					{
						SkillUtils.sScoutRes.Add(targets[i]);
					}
				}
				return SkillUtils.sScoutRes;
			}
			// Priorities 1 to 3 add at most one living character (self, the last leader found that
			// is not self, or the last boss found) and then continue to the filling step.
			// Priorities 4 and 5 return a single random living pick.
			switch (selectCfg.targetPriority)
			{
			case 1:
				if (self != null && !self.IsDead())
				{
					SkillUtils.sScoutRes.Add(self);
				}
				break;
			case 2:
			{
				BattleCharacterController leader = null;
				for (int i = 0; i < targets.Count; i++)
				{
					if (targets[i].gun.IsLeader() && self != targets[i])
					{
						leader = targets[i];
					}
				}
				if (leader != null && !leader.IsDead())
				{
					SkillUtils.sScoutRes.Add(leader);
				}
				break;
			}
			case 3:
			{
				BattleCharacterController boss = null;
				for (int i = 0; i < targets.Count; ++i )
				{
					EnemyGun gun = targets[i].gun as EnemyGun;
					if (gun != null && gun.IsBoss())
					{
						boss = targets[i];
					}
				}
				if (boss != null && !boss.IsDead())
				{
					SkillUtils.sScoutRes.Add(boss);
				}
				break;
			}
			case 4:
				for (int i = 0; i < targets.Count; i++)
				{
					if (!targets[i].IsDead())
					{
						SkillUtils.sSortScout.Add(targets[i]);
					}
				}
				if (SkillUtils.sSortScout.Count == 0)
				{
					return SkillUtils.sScoutRes;
				}
				// Random.Range with int bounds excludes the maximum, so the full count is passed.
				SkillUtils.sScoutRes.Add(sSortScout[Random.Range(0, sSortScout.Count)]);
				SkillUtils.sSortScout.Clear();
				return SkillUtils.sScoutRes;
			case 5:
				for (int i = 0; i < targets.Count; i++)
				{
					BattleFriendlyCharacterController friendly = targets[i] as BattleFriendlyCharacterController;
					// Priority 5 draws only from friendly characters whose pos.y is 1.
					if (friendly != null && friendly.pos.y == 1 && !targets[i].IsDead())
					{
						SkillUtils.sSortScout.Add(targets[i]);
					}
				}
				if (SkillUtils.sSortScout.Count == 0)
				{
					return SkillUtils.sScoutRes;
				}
				SkillUtils.sScoutRes.Add(SkillUtils.sSortScout[Random.Range(0, sSortScout.Count)]);
				SkillUtils.sSortScout.Clear();
				return SkillUtils.sScoutRes;
			}
			if (SkillUtils.sScoutRes.Count >= selectCfg.targetNumber)
			{
				return SkillUtils.sScoutRes;
			}
			if (SkillUtils.sScoutRes.Count == targets.Count)
			{
				return SkillUtils.sScoutRes;
			}
			// Candidates are every target except self.
			for (int i = 0; i < targets.Count; i++)
			{
				if (targets[i] != self)
				{
					SkillUtils.sSortScout.Add(targets[i]);
				}
			}
			if (selectCfg.selectOrder != 0)
			{
				if (sSortScout.Count > 1)
				{
					// The comparers read sScoutType and sScoutSelf, so both must be set before
					// Sort.
					SkillUtils.sScoutType = selectCfg.selectOrder;
					if (selectCfg.isAscendOrder)
					{
						SkillUtils.sSortScout.Sort(new System.Comparison<BattleCharacterController>(SkillUtils.SortScoutAsc));
					}
					else
					{
						SkillUtils.sSortScout.Sort(new System.Comparison<BattleCharacterController>(SkillUtils.SortScoutDes));
					}
				}
				// Order 10 keeps the first non-withdrawn candidate, plus every later one at the
				// same rounded x offset from self in hundredths. It then cuts the result to one
				// random entry taken from everything gathered so far, priority pick included. With
				// self at x 5.00, candidates at 3.004 and 2.996 give offsets of 199.6 and 200.4,
				// both round to 200, and either may be chosen.
				if (selectCfg.selectOrder == 10)
				{
                    int num = 0;
                    bool hasNum = false;
                    for(int i = 0; i < sSortScout.Count; i++)
                    {
                        if(sSortScout[i].IsWithDraw())
                            continue;
                        int dif = Mathf.RoundToInt((sScoutSelf.transform.position.x - sSortScout[i].transform.position.x) * 100);
                        if(!hasNum) {
                            hasNum = true;
                            num = dif;
                            SkillUtils.sScoutRes.Add(sSortScout[i]);
                            continue;
                        }
                        if(dif == num)
                            SkillUtils.sScoutRes.Add(sSortScout[i]);
                    }
					if (SkillUtils.sScoutRes.Count > 0)
					{
						BattleCharacterController chosen = SkillUtils.sScoutRes[Random.Range(0, sScoutRes.Count)];
						SkillUtils.sScoutRes.Clear();
						SkillUtils.sScoutRes.Add(chosen);
					}
				}
				else
				{
					// Appends up to targetNumber of the sorted candidates.
					for (int i = 0; i < sSortScout.Count && i < selectCfg.targetNumber; ++i )
					{
						SkillUtils.sScoutRes.Add(SkillUtils.sSortScout[i]);
					}
				}
				SkillUtils.sScoutType = 0;
			}
			else
			{
				// The random fill draws without repeats because each pick is removed. num caps the
				// loop at targetNumber + 1 draws.
				int num  = 0;
				while (SkillUtils.sScoutRes.Count < selectCfg.targetNumber)
				{
                    int index = Random.Range(0, sSortScout.Count);
					SkillUtils.sScoutRes.Add(SkillUtils.sSortScout[index]);
					SkillUtils.sSortScout.RemoveAt(index);

                    if ( ++num > selectCfg.targetNumber)
                        break;
				}
			}
			SkillUtils.sSortScout.Clear();
			return SkillUtils.sScoutRes;
		}

        private static List<BattleCharacterController> sScoutRes = new List<BattleCharacterController>();
        /// <summary>
        /// Clears the shared result, then sends buff trigger types to ScoutBuff and all other types
        /// through the selection config.
        /// </summary>
        public static List<BattleCharacterController> Scout(BattleCharacterController self, BattleSkillCfg info)
        {
			SkillUtils.sScoutRes.Clear();
			if (SkillUtils.TargetTypeIsBuff(info.triggerTargetType))
			{
				return SkillUtils.ScoutBuff(self, info.triggerBuffId, info.triggerParameter, info.triggerTargetType == 4);
			}
			BattleTargetSelectConfig selectCfg = GameData.listBTTargetSelectCfg.GetDataById(info.targetSelectAi);
			if (selectCfg == null)
			{
				return SkillUtils.sScoutRes;
			}
			// With isSearchAll, the result stays empty whenever more enemies exist than are in
			// range.
			if (selectCfg.isSearchAll && self.enemyTeamData.listCharacter.Count > self.targetInRange.Count)
			{
				return SkillUtils.sScoutRes;
			}
			return SkillUtils.Scout(self, selectCfg, 0);
        }

        /// <summary>
        /// eEnemy uses the in-range list unless isIngoreRange is set. eFriendSelf passes self, so
        /// the fill steps leave self out, while eFriend passes null and may include self. eSelf
        /// returns only self, and any other type returns the empty list.
        /// </summary>
        private static List<BattleCharacterController> Scout(BattleCharacterController self, BattleTargetSelectConfig selectCfg, int buff = 0)
        {
			SkillUtils.sScoutSelf = self;
			switch ((enumSkillScout)selectCfg.targetType)
			{
			case enumSkillScout.eEnemy:
			{
				List<BattleCharacterController> targets = (!selectCfg.isIngoreRange) ? self.targetInRange : self.enemyTeamData.listCharacter;
				SkillUtils.GetTargetFromList(targets, selectCfg, null);
				break;
			}
			case enumSkillScout.eFriend:
				SkillUtils.GetTargetFromList(self.friendlyTeamData.listCharacter, selectCfg, null);
				break;
			case enumSkillScout.eFriendSelf:
				SkillUtils.GetTargetFromList(self.friendlyTeamData.listCharacter, selectCfg, self);
				break;
			case enumSkillScout.eSelf:
				SkillUtils.sScoutRes.Add(self);
				break;
			}
			SkillUtils.sScoutSelf = null;
			return SkillUtils.sScoutRes;
        }

        /// <summary>
        /// Collects characters whose own condition list Exists(buff, num). Enemies come from the
        /// in-range list and friends from the whole team.
        /// </summary>
        private static List<BattleCharacterController> ScoutBuff( BattleCharacterController self, int buff, int num, bool isEnemy )
        {
            List<BattleCharacterController> charList = isEnemy ? self.targetInRange : self.friendlyTeamData.listCharacter;
            for (int i = 0; i < charList.Count; i++)
            {
                if (charList[i].conditionListSelf.Exists(buff, num))
                    SkillUtils.sScoutRes.Add(charList[i]);
            }
            return sScoutRes;
        }

        public static void ClearScout()
        {
            SkillUtils.sScoutRes.Clear();
        }
        #endregion

        #region 技能CD
        /// <summary>
        /// Maps gun id to that gun's cooldown records; each record maps a skill id to the turn its
        /// cooldown started.
        /// </summary>
        private static Dictionary<long, SkillCDInfo> mDicGunSkillCD = new Dictionary<long, SkillCDInfo>();
        /// <summary>
        /// Adding a skill that is already recorded overwrites its start turn.
        /// </summary>
        public static void AddSkillCD(long gun,int skill,int startTurn)
        {
            if (!mDicGunSkillCD.ContainsKey(gun))
            {
                mDicGunSkillCD.Add(gun, new SkillCDInfo(skill, startTurn));
                return;
            }
            mDicGunSkillCD[gun].AddSkill(skill, startTurn);
        }

        /// <summary>
        /// Drops the gun's entry once its last skill is removed, so no empty record remains.
        /// </summary>
        public static void RemoveSkillCD(long gun,int skill)
        {
            if (mDicGunSkillCD.ContainsKey(gun) && mDicGunSkillCD[gun].RemoveSkill(skill))
                mDicGunSkillCD.Remove(gun);
        }

        /// <summary>
        /// Returns 0 both for a recorded start turn of 0 and for no record at all.
        /// </summary>
        public static int GetSkillCDTurn(long gun, int skill)
        {
            if (mDicGunSkillCD.ContainsKey(gun))
                return mDicGunSkillCD[gun].GetCDTurn(skill);
            return 0;
        }

        public static void ClearSkillCD()
        {
            mDicGunSkillCD.Clear();
        }

        /// <summary>
        /// Serialises as gun[skill,turn,skill,turn], with guns joined by ';'. Gun 7 with skill 3
        /// from turn 2 and skill 5 from turn 4 gives "7[3,2,5,4]", and LoadSkillCDInfo reads this
        /// format back.
        /// </summary>
        public static string GetSkillCDInfo()
        {
            string info = string.Empty;
            if (mDicGunSkillCD.Count == 0)
                return info;
            foreach(KeyValuePair<long, SkillCDInfo> kv in mDicGunSkillCD)
            {
                if (info.Length > 0)
                    info += ";";
                string si = kv.Value.GetSaveInfo();
                if(si.Length > 0)
                    info += kv.Key + "[" + si + "]";
            }
            return info;
        }

        /// <summary>
        /// Merges into the existing table instead of replacing it. Entries without brackets or with
        /// a non-numeric gun id are skipped, and an unpaired trailing value is ignored. int.Parse
        /// throws on a non-numeric skill or turn.
        /// </summary>
        public static void LoadSkillCDInfo(string info)
        {
            if (info == null || info.Length == 0)
                return;
            string[] gunList = info.Split(';');
            for (int i = 0; i < gunList.Length; i++)
            {
                int startPos = gunList[i].IndexOf('[');
                int endPos = gunList[i].IndexOf(']');
                long gunid = 0;
                if (startPos != -1 && endPos != -1 && long.TryParse(gunList[i].Substring(0, startPos), out gunid))
                {
                    string[] skillList = gunList[i].Substring(startPos+1,endPos-startPos-1).Split(',');
                    for (int j = 0; j + 1 < skillList.Length; j+=2)
                        SkillUtils.AddSkillCD(gunid, int.Parse(skillList[j]), int.Parse(skillList[j+1]));
                }
            }
        }

        private class SkillCDInfo
        {
            private Dictionary<int, int> mDicSkillCDs = new Dictionary<int, int>();

            public SkillCDInfo(int skill,int startTurn)
            {
                AddSkill(skill, startTurn);
            }

            public void AddSkill(int skill, int startTurn)
            {
                if (mDicSkillCDs.ContainsKey(skill))
                    mDicSkillCDs[skill] = startTurn;
                else
                    mDicSkillCDs.Add(skill, startTurn);
            }

            public bool RemoveSkill(int skill)
            {
                if (mDicSkillCDs.ContainsKey(skill))
                    mDicSkillCDs.Remove(skill);
                return mDicSkillCDs.Count == 0;
            }

            public int GetCDTurn(int skill)
            {
                if (mDicSkillCDs.ContainsKey(skill))
                    return mDicSkillCDs[skill];
                return 0;
            }

            public string GetSaveInfo()
            {
                string info = string.Empty;
                foreach (KeyValuePair<int, int> kv in mDicSkillCDs)
                {
                    if (info.Length > 0)
                        info += ",";
                    info += kv.Key+","+kv.Value;
                }
                return info;
            }
        }
        #endregion

        #region 手动技能
        /// <summary>
        /// Holds at most one manual skill per gun id; adding again replaces the stored skill.
        /// </summary>
        private static Dictionary<long, Skill> mDicManualSkill = new Dictionary<long,Skill>();
		public static void AddManaulSkill(long gun,Skill skill)
        {
            if (!mDicManualSkill.ContainsKey(gun))
                mDicManualSkill.Add(gun, skill);
            else
                mDicManualSkill[gun] = skill;
        }

        public static void RemoveManaulSkill(long gun)
        {
            if (mDicManualSkill.ContainsKey(gun))
                mDicManualSkill.Remove(gun);
        }

        public static Skill GetManaulSkill(long gun)
        {
            return mDicManualSkill.ContainsKey(gun) ? mDicManualSkill[gun] : null;
        }

        public static void ClearManaulSkill()
        {
            mDicManualSkill.Clear();
        }
        #endregion


        #region 获取持续时间
        /// <summary>
        /// Returns a count of fixed-update steps: seconds divided by Time.fixedDeltaTime,
        /// truncated. A machine gun with realtimeRate 50 at a 0.02 step gets (4 + 4) / 0.02 = 400.
        /// A shotgun uses a * special + b, with a and b read from the sg_reload_time setting. Other
        /// types return coldDownTime unchanged.
        /// </summary>
        public static int GetDuration( BattleCharacterController self )
        {
            switch ( self.gun.info.type )
            {
                case GunType.machinegun:
                    return (int)((4 + 200f / self.realtimeRate) / Time.fixedDeltaTime);
                case GunType.shotgun:
                    return ( int )( ( Data.GetFloatFromStringArray( csSgTime, 0, ',' ) * self.gun.info.special + Data.GetFloatFromStringArray( csSgTime, 1, ',' ) ) / Time.fixedDeltaTime );
                default:
                    return self.coldDownTime;
            }
        }
        #endregion
    }
}
