using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

namespace GF.Battle
{
    /// <summary>
    /// 玩家拥有的战术人形: one record of gun_with_user_info (or a battle record's battle_guns), a new
    /// gun from a build or a reward, or the base of EnemyGun. Its attributes are worked out by
    /// UpdateData from the gun type's base attributes (gun_type_info), the gun's ratios, level and
    /// dummy links, the feeding additions and the equipment.
    /// </summary>
    public class Gun
    {
        /// <summary>
        /// Favor is kept in ten-thousandths of a point: 1000000 (100) is the line for the oath,
        /// and the oath raises the cap to 2000000 (200).
        /// </summary>
        public const int FAVOR_SCALE = 10000;
        public const int FAVOR_MAX = 1000000;
        public const int FAVOR_MAX_BONDED = 2000000;
        /// <summary>
        /// Full supply: ammo counts to 5, rations to 10.
        /// </summary>
        public const int AMMO_FULL = 5;
        public const int MRE_FULL = 10;

        public long id;
        public GunInfo info;

        public int teamId;
        /// <summary>
        /// Place in the echelon, 1 (the leader) to 5; 0 outside an echelon.
        /// </summary>
        public int location;
        /// <summary>
        /// Cell on the 3x3 formation grid, and the cell while the formation screen moves it.
        /// </summary>
        public GridPos pos;
        public GridPos tmpPos;

        public int life;
        public int maxLife;
        /// <summary>
        /// Dummy links, 1 to 5; member is how many of them still stand.
        /// </summary>
        public int number = 1;
        public int member;
        public int ammo;
        public int mre;
        public int maxAmmo;
        public int maxMre;

        public int pow;
        public int hit;
        public int dodge;
        public int rate;
        public int speed;
        public float range;
        public int armor;
        /// <summary>
        /// Crit chance in percent, and the extra damage of a crit in percent.
        /// </summary>
        public int crit;
        public int criHarmRate;
        public int piercing;
        /// <summary>
        /// Armor piercing, extra bullets and night vision (0 to 1) the equipment gives.
        /// </summary>
        public int equipAp;
        public int bulletNumber;
        public float nightResistance;

        public int basePow;
        public int baseHit;
        public int baseDodge;
        public int baseRate;
        /// <summary>
        /// Gained by feeding other guns (强化), up to maxAdd.
        /// </summary>
        public int additionPow;
        public int additionHit;
        public int additionDodge;
        public int additionRate;
        public int maxAddPow;
        public int maxAddHit;
        public int maxAddDodge;
        public int maxAddRate;

        public int favor;
        public bool soulBond;
        public int currentSkinId;
        public bool isLocked;
        public GunStatus status = GunStatus.normal;
        /// <summary>
        /// Dorm pat: 1 may be patted, 0 not in a dorm, 2 already patted.
        /// </summary>
        public int canClick;
        public DormAI ai;

        public List<Equip> equipList = new List<Equip>();
        /// <summary>
        /// Effect-grid buffs from the echelon, in percent, indexed by EffectGridType - 1.
        /// </summary>
        public int[] arrEffectGridBuff = new int[8];

        private List<Skill> listSkill;
        private int _level = 1;
        private int _experience;

        public Gun()
        {
        }

        /// <summary>
        /// Reads a gun record. Equipment read before it (GameData.listEquip) whose gun_with_user_id
        /// is this gun is put on it.
        /// </summary>
        public Gun(JsonData jsonGun)
        {
            id = jsonGun["id"].Long;
            info = GameData.listGunInfo.GetDataById(jsonGun["gun_id"].Int);
            if (info == null)
            {
                NDebug.LogError("gun_info中未找到枪械" + jsonGun["gun_id"].Int);
            }
            number = Mathf.Max(1, ReadInt(jsonGun, "number", 1));
            _experience = ReadInt(jsonGun, "gun_exp", 0);
            _level = jsonGun.Contains("gun_level") ? Mathf.Max(1, jsonGun["gun_level"].Int) : LevelFromExperience(_experience);
            teamId = ReadInt(jsonGun, "team_id", 0);
            location = ReadInt(jsonGun, "location", 0);
            int position = ReadInt(jsonGun, "position", 0);
            pos = new GridPos(GridPos.map25to9.ContainsKey(position) ? GridPos.map25to9[position] : 1, GridPos.GridType.grid3x3);
            tmpPos = pos;
            ammo = ReadInt(jsonGun, "ammo", AMMO_FULL);
            mre = ReadInt(jsonGun, "mre", MRE_FULL);
            additionPow = ReadInt(jsonGun, "pow", 0);
            additionHit = ReadInt(jsonGun, "hit", 0);
            additionDodge = ReadInt(jsonGun, "dodge", 0);
            additionRate = ReadInt(jsonGun, "rate", 0);
            favor = ReadInt(jsonGun, "favor", 0);
            soulBond = jsonGun.Contains("soul_bond") && jsonGun["soul_bond"].Bool;
            currentSkinId = ReadInt(jsonGun, "skin", 0);
            canClick = ReadInt(jsonGun, "can_click", 0);
            isLocked = jsonGun.Contains("is_locked") && jsonGun["is_locked"].Bool;

            InitSkills();
            GetSkill(enumSkill.eSkill1).level = ReadInt(jsonGun, "skill1", 1);
            GetSkill(enumSkill.eSkill2).level = ReadInt(jsonGun, "skill2", 1);

            if (GameData.listEquip != null)
            {
                foreach (Equip equip in GameData.listEquip)
                {
                    if (equip.gunId == id && id != 0)
                    {
                        equip.gun = this;
                        equipList.Add(equip);
                    }
                }
            }

            UpdateData();
            life = jsonGun.Contains("life") ? jsonGun["life"].Int : maxLife;
            UpdateMemberAmount();
            UpdateStatus();
        }

        /// <summary>
        /// A gun just obtained: level 1, one dummy link, full life and supply.
        /// </summary>
        public Gun(long id, int gunInfo)
        {
            this.id = id;
            info = GameData.listGunInfo.GetDataById(gunInfo);
            if (info == null)
            {
                NDebug.LogError("gun_info中未找到枪械" + gunInfo);
            }
            number = 1;
            _level = 1;
            _experience = 0;
            ammo = AMMO_FULL;
            mre = MRE_FULL;
            pos = new GridPos(1, GridPos.GridType.grid3x3);
            tmpPos = pos;
            InitSkills();
            UpdateData();
            life = maxLife;
            UpdateMemberAmount();
            status = GunStatus.normal;
        }

        private static int ReadInt(JsonData json, string key, int missing)
        {
            return json.Contains(key) ? json[key].Int : missing;
        }

        #region 等级与经验
        /// <summary>
        /// A new level works the attributes out again.
        /// </summary>
        public int level
        {
            get { return _level; }
            set
            {
                _level = value;
                if (info != null)
                {
                    UpdateData();
                }
            }
        }

        /// <summary>
        /// Total exp; the level follows it (GameData.ExpToLevel), capped by the dummy links
        /// (Ratio.arrLevelLimitNumber).
        /// </summary>
        public int experience
        {
            get { return _experience; }
            set
            {
                _experience = value;
                int newLevel = LevelFromExperience(value);
                if (newLevel != _level)
                {
                    level = newLevel;
                }
            }
        }

        private int LevelFromExperience(int exp)
        {
            int newLevel = GameData.ExpToLevel(exp);
            if (Ratio.arrLevelLimitNumber != null && number >= 1 && number <= Ratio.arrLevelLimitNumber.Length)
            {
                newLevel = Mathf.Min(newLevel, Ratio.arrLevelLimitNumber[number - 1]);
            }
            return Mathf.Max(1, newLevel);
        }
        #endregion

        #region 属性
        /// <summary>
        /// Works the attributes out again. Per member, life, pow, hit, dodge and armor are
        /// (type base + type growth * (level - 1)) * ratio / 100, rounded up; rate, speed, range and
        /// the feeding caps are the type's value * ratio / 100. Max life is the member life times the
        /// dummy links. Equipment adds its attributes with their enhancement bonus. Life is kept,
        /// but not above the new max.
        /// </summary>
        public void UpdateData()
        {
            if (info == null)
            {
                return;
            }
            int lv = Mathf.Max(1, _level);
            maxLife = Grown("life", info.ratioLife, lv) * number;
            basePow = Grown("pow", info.ratioPow, lv);
            baseHit = Grown("hit", info.ratioHit, lv);
            baseDodge = Grown("dodge", info.ratioDodge, lv);
            baseRate = Scaled("rate", info.ratioRate);
            maxAddPow = Scaled("pow_add", info.ratioPow);
            maxAddHit = Scaled("hit_add", info.ratioHit);
            maxAddDodge = Scaled("dodge_add", info.ratioDodge);
            maxAddRate = Scaled("rate_add", info.ratioRate);
            range = Data.GetGunBasicAttribute(info.type, "range") * info.ratioRange / 100f;

            pow = BaseAndAdditionPow + EquipValue("pow");
            hit = BaseAndAdditionHit + EquipValue("hit");
            dodge = BaseAndAdditionDodge + EquipValue("dodge");
            rate = BaseAndAdditionRate + EquipValue("rate");
            armor = Grown("armor", info.ratioArmor, lv) + EquipValue("armor");
            speed = Scaled("speed", info.ratioSpeed) + EquipValue("speed");
            crit = info.ratioCrit + EquipValue("critical_percent");
            criHarmRate = Mathf.CeilToInt(Data.GetGunBasicAttribute(info.type, "critical_harm_rate")) + EquipValue("critical_harm_rate");
            equipAp = EquipValue("armor_piercing");
            piercing = info.armorPiercing + equipAp;
            bulletNumber = EquipValue("bullet_number_up");
            nightResistance = Mathf.Clamp01(EquipValue("night_view_percent") / 100f);

            maxAmmo = info.baseAmmo + info.additionAmmo * (number - 1);
            maxMre = info.baseMre + info.additionMre * (number - 1);
            life = Mathf.Min(life, maxLife);
        }

        private int Grown(string key, int ratio, int lv)
        {
            float value = Data.GetGunBasicAttribute(info.type, key) + Data.GetGunBasicAttribute(info.type, key + "_grow") * (lv - 1);
            return Mathf.CeilToInt(value * ratio / 100f);
        }

        private int Scaled(string key, int ratio)
        {
            return Mathf.CeilToInt(Data.GetGunBasicAttribute(info.type, key) * ratio / 100f);
        }

        private int EquipValue(string key)
        {
            int sum = 0;
            foreach (Equip equip in equipList)
            {
                sum += equip.GetLeveledValue(key);
            }
            return sum;
        }

        public int BaseAndAdditionPow { get { return basePow + additionPow; } }
        public int BaseAndAdditionHit { get { return baseHit + additionHit; } }
        public int BaseAndAdditionDodge { get { return baseDodge + additionDodge; } }
        public int BaseAndAdditionRate { get { return baseRate + additionRate; } }

        /// <summary>
        /// Ammo and rations left as resource amounts, rounded up: e.g. 3 of 5 ammo of a 40 supply is
        /// 24.
        /// </summary>
        public int fakeAmmo { get { return Mathf.CeilToInt(maxAmmo * ammo / (float)AMMO_FULL); } }
        public int fakeMre { get { return Mathf.CeilToInt(maxMre * mre / (float)MRE_FULL); } }

        /// <summary>
        /// Heavily damaged below 30% life.
        /// </summary>
        public bool isDamaged { get { return life < maxLife * 0.3f; } }

        /// <summary>
        /// Standing dummy links: life's share of max life times the links, rounded up, so any life
        /// left keeps one.
        /// </summary>
        public void UpdateMemberAmount()
        {
            member = maxLife > 0 ? Mathf.Clamp(Mathf.CeilToInt((float)life / maxLife * number), 0, number) : 0;
        }

        public void SetLife(int lifeValue, SubGunType subGunType = SubGunType.None)
        {
            ExGun ex = this as ExGun;
            if (ex != null && subGunType != SubGunType.None)
            {
                ex.SetLife(lifeValue, subGunType);
            }
            else
            {
                life = lifeValue;
            }
        }

        public int currentMaxFavor { get { return soulBond ? FAVOR_MAX_BONDED : FAVOR_MAX; } }
        public int uiFavor { get { return favor / FAVOR_SCALE; } }
        public int uiMaxFavor { get { return currentMaxFavor / FAVOR_SCALE; } }

        public bool CanClick { get { return canClick == 1; } }

        public bool IsLeader()
        {
            return location == 1;
        }

        /// <summary>
        /// Busy with a repair, a skill training, an operation, or out with its echelon on a map or an
        /// auto mission; otherwise normal.
        /// </summary>
        public void UpdateStatus()
        {
            if (GameData.listFixAction != null && GameData.listFixAction.Exists(fa => fa.gunId == id))
            {
                status = GunStatus.fix;
            }
            else if (GameData.listResearchAction != null && GameData.listResearchAction.Exists(ra => ra.gunId == id))
            {
                status = GunStatus.research;
            }
            else if (teamId != 0 && GameData.listOperationAction != null && GameData.listOperationAction.Exists(oa => oa.teamId == teamId))
            {
                status = GunStatus.operation;
            }
            else if (teamId != 0 && ((GameData.listSpotAction != null && GameData.listSpotAction.Exists(sa => sa.friendlyTeamId == teamId))
                || (GameData.autoMissionAction != null && GameData.autoMissionAction.listTeamId != null && GameData.autoMissionAction.listTeamId.Contains(teamId))))
            {
                status = GunStatus.mission;
            }
            else
            {
                status = GunStatus.normal;
            }
        }
        #endregion

        #region 修复
        /// <summary>
        /// Repair time in seconds: each missing life point takes 1 + level / 5 seconds, rounded up.
        /// </summary>
        public int GetFixDuration()
        {
            int lost = Mathf.Max(0, maxLife - life);
            return Mathf.CeilToInt(lost * (1f + _level / 5f));
        }

        /// <summary>
        /// Repair cost: rank / 10 manpower and rank / 30 parts per missing life point, rounded up.
        /// </summary>
        public void GetFixInformation(out int mp, out int part)
        {
            int lost = Mathf.Max(0, maxLife - life);
            int rank = info != null ? info.rank : 0;
            mp = Mathf.CeilToInt(lost * rank / 10f);
            part = Mathf.CeilToInt(lost * rank / 30f);
        }
        #endregion

        #region 作战效能
        /// <summary>
        /// Combat effectiveness, the same reckoning as EnemyGun's (game config enemy_effect_attack
        /// and enemy_effect_defence, a,b,c,d each): attack a*members*(pow*rate/b*hit/(hit+c)+d) and
        /// defence a*(life*(b+dodge)/b*c/(c-armor)+d), each rounded up. fullLife counts max life
        /// and every dummy link; baseOnly leaves the effect-grid buffs out; night applies the night
        /// accuracy penalty eased by night vision.
        /// </summary>
        public int GetPoint(bool fullLife = true, bool baseOnly = false, bool night = false, SubGunType subGunType = SubGunType.None)
        {
            float p = pow, h = hit, d = dodge, r = rate, a = armor;
            if (!baseOnly)
            {
                p *= GetEffectGridValue(EffectGridType.pow, subGunType);
                h *= GetEffectGridValue(EffectGridType.hit, subGunType);
                d *= GetEffectGridValue(EffectGridType.dodge, subGunType);
                r *= GetEffectGridValue(EffectGridType.rate, subGunType);
                a *= GetEffectGridValue(EffectGridType.armor, subGunType);
            }
            if (night)
            {
                h *= 1 + (float)Data.GetDouble("night_hit_debuff") * (1 - nightResistance);
            }
            int currentLife = fullLife ? maxLife : Mathf.Max(0, LifeOf(subGunType));
            float members = fullLife ? number : (maxLife > 0 ? Mathf.CeilToInt((float)currentLife / maxLife * number) : 0);

            float a1 = Data.GetFloatFromStringArray("enemy_effect_attack", 0, ',');
            float b1 = Data.GetFloatFromStringArray("enemy_effect_attack", 1, ',');
            float c1 = Data.GetFloatFromStringArray("enemy_effect_attack", 2, ',');
            float d1 = Data.GetFloatFromStringArray("enemy_effect_attack", 3, ',');
            float a2 = Data.GetFloatFromStringArray("enemy_effect_defence", 0, ',');
            float b2 = Data.GetFloatFromStringArray("enemy_effect_defence", 1, ',');
            float c2 = Data.GetFloatFromStringArray("enemy_effect_defence", 2, ',');
            float d2 = Data.GetFloatFromStringArray("enemy_effect_defence", 3, ',');

            int attack = Mathf.CeilToInt(a1 * members * (p * r / b1 * h / (h + c1) + d1));
            int defence = Mathf.CeilToInt(a2 * (currentLife * (b2 + d) / b2 * c2 / (c2 - a) + d2));
            return attack + defence;
        }

        private int LifeOf(SubGunType subGunType)
        {
            ExGun ex = this as ExGun;
            return ex != null && subGunType != SubGunType.None ? ex.GetLife(BuffSet(subGunType)) : life;
        }
        #endregion

        #region 梯队与阵型
        /// <summary>
        /// These read or write the simulator copy of an ExGun for SubGunType.Simultor (ExGun keeps
        /// it); otherwise the gun's own team, location and cell.
        /// </summary>
        public int GetTeamId(SubGunType subGunType = SubGunType.None)
        {
            ExGun ex = this as ExGun;
            return ex != null && subGunType != SubGunType.None ? ex.GetTeamId(subGunType) : teamId;
        }

        public void SetTeamId(SubGunType subGunType = SubGunType.None)
        {
            ExGun ex = this as ExGun;
            if (ex != null)
            {
                ex.SetTeamId(subGunType);
            }
        }

        public int Getlocation(SubGunType subGunType = SubGunType.None)
        {
            ExGun ex = this as ExGun;
            return ex != null && subGunType != SubGunType.None ? ex.Getlocation(subGunType) : location;
        }

        public void SetLocation(int _location, SubGunType subGunType = SubGunType.None)
        {
            ExGun ex = this as ExGun;
            if (ex != null && subGunType != SubGunType.None)
            {
                ex.SetLocation(_location, subGunType);
            }
            else
            {
                location = _location;
            }
        }

        public GridPos GetPos(SubGunType subGunType = SubGunType.None)
        {
            ExGun ex = this as ExGun;
            return ex != null && subGunType != SubGunType.None ? ex.GetPos(subGunType) : pos;
        }

        private GridPos GetTmpPosOf(SubGunType subGunType)
        {
            ExGun ex = this as ExGun;
            return ex != null && subGunType != SubGunType.None ? ex.GetTmpPos(subGunType) : tmpPos;
        }

        /// <summary>
        /// Settles the cell after a team change: an unset cell becomes 1, and a cell a teammate
        /// holds moves to the lowest free one (kept when all nine are taken). tmpPos follows.
        /// </summary>
        public void UpdatePos(SubGunType subGunType = SubGunType.None)
        {
            ExGun ex = this as ExGun;
            if (ex != null && subGunType == SubGunType.Simultor)
            {
                ex.UpdatePos(subGunType);
                return;
            }
            if (teamId == 0)
            {
                return;
            }
            List<Gun> gunList = GameData.listGun.FindAll(g => g.teamId == teamId && g != this);
            if (pos.ToId() <= 0)
            {
                pos = new GridPos(1, GridPos.GridType.grid3x3);
            }
            if (gunList.Exists(g => g.pos == pos))
            {
                for (int i = 1; i <= 9; i++)
                {
                    if (!gunList.Exists(g => g.pos.ToId() == i))
                    {
                        pos = new GridPos(i, GridPos.GridType.grid3x3);
                        break;
                    }
                }
            }
            tmpPos = pos;
        }

        /// <summary>
        /// The simulator formation screen shows the simulator copy.
        /// </summary>
        private static SubGunType BuffSet(SubGunType subGunType)
        {
            return subGunType == SubGunType.SimulatorFormation ? SubGunType.Simultor : subGunType;
        }

        private int[] BuffArray(SubGunType subGunType)
        {
            ExGun ex = this as ExGun;
            return ex != null ? ex.GetArrEffcetGridBuff(subGunType) : arrEffectGridBuff;
        }

        /// <summary>
        /// The effect-grid buffs this gun gets from its echelon: a teammate whose grid (5x5 cells
        /// around its cell, centre 13) covers this gun's cell and whose buff reaches this gun's type
        /// adds each of its buffs scaled by its dummy-link addition, floored.
        /// </summary>
        public void UpdateEffectGridBuff(SubGunType subGunType = SubGunType.None)
        {
            subGunType = BuffSet(subGunType);
            int[] buff = BuffArray(subGunType);
            for (int i = 0; i < buff.Length; i++)
            {
                buff[i] = 0;
            }
            int team = GetTeamId(subGunType);
            if (team == 0 || info == null || GameData.listGun == null)
            {
                return;
            }
            int myCell = GetTmpPosOf(subGunType).ToId25();
            foreach (Gun source in GameData.listGun)
            {
                if (source == this || source.info == null || source.GetTeamId(subGunType) != team)
                {
                    continue;
                }
                if (source.info.effectGridGunType != info.type && source.info.effectGridGunType != GunType.Multiple)
                {
                    continue;
                }
                int sourceCell = source.GetTmpPosOf(subGunType).ToId25();
                foreach (GridPos gridPos in source.info.listEffectGridPos)
                {
                    if (sourceCell + gridPos.ToId() - 13 != myCell)
                    {
                        continue;
                    }
                    foreach (EffectGridEffect effect in source.info.listEffectGrid)
                    {
                        int index = (int)effect.type - 1;
                        if (index >= 0 && index < buff.Length)
                        {
                            buff[index] += Mathf.FloorToInt(effect.effect * source.GetEffectGridNumberAddition());
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Multiplier of an attribute from the effect-grid buffs: 1 + buff / 100.
        /// </summary>
        public float GetEffectGridValue(EffectGridType type, SubGunType subGunType = SubGunType.None)
        {
            int[] buff = BuffArray(BuffSet(subGunType));
            int index = (int)type - 1;
            return index >= 0 && index < buff.Length ? 1f + buff[index] / 100f : 1f;
        }

        /// <summary>
        /// The buffs this gun gives grow by a quarter for each dummy link past the first.
        /// </summary>
        public float GetEffectGridNumberAddition()
        {
            return 1f + (number - 1) * 0.25f;
        }
        #endregion

        #region 技能
        /// <summary>
        /// One skill per entry of info.skills (at least normal attack, skill 1 and skill 2, empty
        /// where the gun has none), all at level 1.
        /// </summary>
        public void InitSkills()
        {
            listSkill = new List<Skill>();
            int count = info != null ? Mathf.Max(3, info.skills.Count) : 3;
            for (int i = 0; i < count; i++)
            {
                int group = info != null && i < info.skills.Count ? info.skills[i] : 0;
                listSkill.Add(new Skill(this, group, 1));
            }
        }

        public Skill GetSkill(enumSkill skill)
        {
            if (listSkill == null)
            {
                InitSkills();
            }
            switch (skill)
            {
                case enumSkill.eSkill1:
                    return listSkill[1];
                case enumSkill.eSkill2:
                    return listSkill[2];
                default:
                    return listSkill[0];
            }
        }

        public Skill GetCommonSkill()
        {
            return GetSkill(enumSkill.eNormal);
        }

        /// <summary>
        /// The castable skill of highest priority; active skills only when cast automatically (the
        /// manual ones come from the skill buttons).
        /// </summary>
        public Skill GetTriggerSkill(BattleCharacterController character, bool autoSkill)
        {
            if (listSkill == null)
            {
                InitSkills();
            }
            Skill chosen = null;
            foreach (Skill skill in listSkill)
            {
                if (skill.info == null || (!autoSkill && skill.info.IsActiveSkill()) || !skill.IsTrigger(character))
                {
                    continue;
                }
                if (chosen == null || skill.info.skillPriority > chosen.info.skillPriority)
                {
                    chosen = skill;
                }
            }
            return chosen;
        }

        /// <summary>
        /// Counts frame cooldowns down by one frame; turn cooldowns wait for the next battle.
        /// </summary>
        public void UpdateSkillCD(BattleCharacterController character)
        {
            if (listSkill == null)
            {
                return;
            }
            foreach (Skill skill in listSkill)
            {
                if (skill.info != null && skill.info.cdType != 2 && skill.cdFrame > 0)
                {
                    skill.cdFrame--;
                }
            }
        }

        public void ResetSkillCD(bool full)
        {
            if (listSkill == null)
            {
                InitSkills();
            }
            foreach (Skill skill in listSkill)
            {
                skill.ResetCD(full);
            }
        }
        #endregion

        #region 请求
        /// <summary>
        /// Puts equip on this gun in slot slotId (isPutOn) or takes it off. Once the server agrees,
        /// the equipment that held the slot and the gun that wore equip let go of it, the gun's
        /// attributes are worked out again and callback runs.
        /// </summary>
        public void RequestChangeEquip(Action callback, Equip equip, bool isPutOn, int slotId)
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("gun_with_user_id");
            writer.Write(id);
            writer.WritePropertyName("equip_with_user_id");
            writer.Write(equip.id);
            writer.WritePropertyName("equip_slot");
            writer.Write(slotId);
            writer.WritePropertyName("if_outfit");
            writer.Write(isPutOn ? 1 : 0);
            writer.WriteObjectEnd();
            string message = isPutOn ? Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.换装中_63) : Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.正在卸装_9);
            ConnectionController.CreateConnection(RequestUrls.ChangeEquip, message, sb, delegate (WWW www)
            {
                if (!ConnectionController.CheckONE(www.text))
                {
                    return;
                }
                if (isPutOn)
                {
                    PutOnEquip(equip, slotId);
                }
                else if (equip.gun == this)
                {
                    equip.TakeOffFromGun();
                }
                if (callback != null)
                {
                    callback();
                }
            });
        }

        private void PutOnEquip(Equip equip, int slotId)
        {
            Equip current = equipList.Find(e => e.slotWithGun == slotId);
            if (current != null && current != equip)
            {
                current.TakeOffFromGun();
            }
            if (equip.gun != null && equip.gun != this)
            {
                equip.TakeOffFromGun();
            }
            equip.gun = this;
            equip.gunId = id;
            equip.slotWithGun = slotId;
            if (!equipList.Contains(equip))
            {
                equipList.Add(equip);
            }
            UpdateData();
        }

        /// <summary>
        /// 誓约: once the server agrees, the gun is bonded (which raises its favor cap), one oath ring
        /// is used and callback runs.
        /// </summary>
        public void RequestContract(Action callback)
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("gun_with_user_id");
            writer.Write(id);
            writer.WriteObjectEnd();
            ConnectionController.CreateConnection(RequestUrls.Contract, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.誓约准备中_8), sb, delegate (WWW www)
            {
                if (!ConnectionController.CheckONE(www.text))
                {
                    return;
                }
                soulBond = true;
                GameData.userInfo.ring = Mathf.Max(0, GameData.userInfo.ring - 1);
                if (callback != null)
                {
                    callback();
                }
            });
        }
        #endregion
    }
}
