using GF.Battle;

/// <summary>
/// One skill a gun has: a skill group from GunInfo.skills at a level, with the matching
/// battle_skill_config_info row in info (null when the gun has no skill in that place or the level
/// has no row) and the cooldown left in battle.
/// </summary>
public class Skill
{
    public Gun gun;
    /// <summary>
    /// Skill group; the config id is group * 100 + level.
    /// </summary>
    public int group;
    public BattleSkillCfg info;
    /// <summary>
    /// Cooldown left: frames, or turns when info.cdType is 2.
    /// </summary>
    public int cdFrame;

    private int _level;

    public Skill(Gun gun, int group, int level)
    {
        this.gun = gun;
        this.group = group;
        this.level = level;
    }

    /// <summary>
    /// Changing the level loads that level's config row.
    /// </summary>
    public int level
    {
        get { return _level; }
        set
        {
            _level = value;
            info = group > 0 && GameData.listBTSkillCfg != null
                ? GameData.listBTSkillCfg.GetDataById(SkillUtils.GetSkillID(group, _level))
                : null;
        }
    }

    public string description
    {
        get { return info != null ? info.description : string.Empty; }
    }

    /// <summary>
    /// The cooldown as the research and detail screens show it: turns, or seconds of frames.
    /// </summary>
    public string cdDesc
    {
        get
        {
            if (info == null)
            {
                return string.Empty;
            }
            string title = Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.冷却时间_80);
            if (info.cdType == 2)
            {
                return title + " " + info.cdTime + Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.回合_31);
            }
            return title + " " + (info.cdTime * UnityEngine.Time.fixedDeltaTime).ToString("f1") + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.秒_200);
        }
    }

    public float effect1 { get { return GetRealEffect(0, false); } }
    public float effect2 { get { return GetRealEffect(1, false); } }
    public float effect3 { get { return GetRealEffect(2, false); } }

    /// <summary>
    /// Value type (0-based) of the skill's first data pool at this level or, with nextLevel, at the
    /// next one (this level's when there is no next level). 0 when the pool has no such value.
    /// </summary>
    public float GetRealEffect(int type, bool nextLevel)
    {
        if (info == null)
        {
            return 0f;
        }
        BattleSkillCfg cfg = info;
        if (nextLevel)
        {
            BattleSkillCfg next = GameData.listBTSkillCfg.GetDataById(SkillUtils.GetNextLvSkillID(info.id));
            if (next != null)
            {
                cfg = next;
            }
        }
        return cfg.dataPool1 != null && type >= 0 && type < cfg.dataPool1.Length ? cfg.dataPool1[type] : 0f;
    }

    /// <summary>
    /// Whether the character may cast it now: a config row, no cooldown left, the day/night limit
    /// met, and something to act on (a target, or for buff-triggered skills a carrier of the buff).
    /// </summary>
    public bool IsTrigger(BattleCharacterController character)
    {
        if (info == null || cdFrame > 0)
        {
            return false;
        }
        bool isNight = BattleController.Instance != null && BattleController.Instance.isNight;
        if (info.daynightOnly == 3 && !isNight)
        {
            return false;
        }
        if (info.daynightOnly == 4 && isNight)
        {
            return false;
        }
        if (SkillUtils.TargetTypeIsBuff(info.triggerTargetType))
        {
            return SkillUtils.Scout(character, info).Count > 0;
        }
        return character.target != null;
    }

    /// <summary>
    /// Starts the cooldown after a cast; a turn cooldown is also recorded with the mission turn, so
    /// it carries over to the next battle of the mission.
    /// </summary>
    public void UseSkill(BattleCharacterController character)
    {
        if (info == null)
        {
            return;
        }
        cdFrame = info.cdTime;
        if (info.cdType == 2)
        {
            SkillUtils.AddSkillCD(gun.id, info.id, CurrentTurn);
        }
    }

    /// <summary>
    /// Sets the cooldown at the start of a battle: a turn cooldown counts on from its recorded
    /// turn; otherwise the skill is ready, or on full cooldown when full is set.
    /// </summary>
    public void ResetCD(bool full)
    {
        if (info == null)
        {
            cdFrame = 0;
            return;
        }
        if (info.cdType == 2)
        {
            int startTurn = SkillUtils.GetSkillCDTurn(gun.id, info.id);
            if (startTurn > 0)
            {
                cdFrame = UnityEngine.Mathf.Max(0, info.cdTime - (CurrentTurn - startTurn));
                return;
            }
        }
        cdFrame = full ? info.cdTime : 0;
    }

    private static int CurrentTurn
    {
        get { return GameData.missionAction != null ? GameData.missionAction.turn : 0; }
    }
}
