using System.Collections.Generic;
using GF.Battle;
using LitJson;

/// <summary>
/// 战斗技能表: one row of battle_skill_config_info. The id is group * 100 + level
/// (SkillUtils.GetSkillID), so the next level of a skill is the next id.
/// </summary>
public class BattleSkillCfg : tBaseData {
    /// <summary>
    /// ID
    /// </summary>
    public int id;
    /// <summary>
    /// 名字
    /// </summary>
    public string name;
    /// <summary>
    /// 图标代码
    /// </summary>
    public string code;
    /// <summary>
    /// 描述
    /// </summary>
    public string description;
    /// <summary>
    /// 升级描述: "title:value" lines, comma separated; the research screen puts the next level's
    /// values after each.
    /// </summary>
    public string lvupDescription;
    /// <summary>
    /// 技能类型: 1 普通攻击, 2 主动技能 (manual or auto cast, with a cooldown), 3 被动技能
    /// </summary>
    public int skillType;
    /// <summary>
    /// 行为表ID (battle_action_config_info)
    /// </summary>
    public int actionId;
    /// <summary>
    /// 优先级: a running skill gives way to one of higher priority
    /// </summary>
    public int skillPriority;
    /// <summary>
    /// 打断类型: 0 may be cast while stunned, 1 is broken off by a stun
    /// </summary>
    public int interruptType;
    /// <summary>
    /// 是否为全局演出行为: the caster starts no other skill until it ends
    /// </summary>
    public bool isFormAction;
    /// <summary>
    /// 目标丢失时的处理
    /// </summary>
    public int targetLost;
    /// <summary>
    /// 目标选择AI (battle_target_select_ai_info)
    /// </summary>
    public int targetSelectAi;
    /// <summary>
    /// 触发目标类型: 3 friends carrying a buff, 4 enemies carrying a buff; others select by AI
    /// </summary>
    public int triggerTargetType;
    /// <summary>
    /// 触发所需的buff及层数
    /// </summary>
    public int triggerBuffId;
    public int triggerParameter;
    /// <summary>
    /// 产生buff的帧
    /// </summary>
    public int buffDelay;
    /// <summary>
    /// 自身buff及层数 (0 层 = bullet number)
    /// </summary>
    public List<int> buffSelf = new List<int>();
    public List<int> buffSelfNum = new List<int>();
    /// <summary>
    /// 目标buff及层数
    /// </summary>
    public List<int> buffTarget = new List<int>();
    public List<int> buffTargetNum = new List<int>();
    /// <summary>
    /// 数值池: the values "*1xx" / "*2xx" references in the other tables read; the night pools
    /// replace them at night when daynightOnly is 2.
    /// </summary>
    public float[] dataPool1;
    public float[] dataPool2;
    public float[] dataPoolNight1;
    public float[] dataPoolNight2;
    /// <summary>
    /// 昼夜限制: 2 night pools at night, 3 night only, 4 day only
    /// </summary>
    public int daynightOnly;
    /// <summary>
    /// 冷却类型: 2 counts turns, any other frames
    /// </summary>
    public int cdType;
    /// <summary>
    /// 冷却时间, in frames or turns as cdType says
    /// </summary>
    public int cdTime;
    /// <summary>
    /// 持续帧数; a pool reference is allowed. 0 takes the attack interval (SkillUtils.GetDuration).
    /// </summary>
    public int duration;

    public BattleSkillCfg(JsonData jsonData) {
        id = jsonData["id"].Int;
        name = jsonData["name"].String;
        code = jsonData["code"].String;
        description = jsonData["description"].String;
        lvupDescription = jsonData["lvup_description"].String;
        skillType = jsonData["skill_type"].Int;
        actionId = jsonData["action_id"].Int;
        skillPriority = jsonData["skill_priority"].Int;
        interruptType = jsonData["interrupt_type"].Int;
        isFormAction = jsonData["is_form_action"].Bool;
        targetLost = jsonData["target_lost"].Int;
        targetSelectAi = jsonData["target_select_ai"].Int;
        triggerTargetType = jsonData["trigger_target_type"].Int;
        triggerBuffId = jsonData["trigger_buff_id"].Int;
        triggerParameter = jsonData["trigger_parameter"].Int;
        buffDelay = jsonData["buff_delay"].Int;
        ReadIds(jsonData["buff_self"].String, buffSelf);
        ReadIds(jsonData["buff_self_num"].String, buffSelfNum);
        ReadIds(jsonData["buff_target"].String, buffTarget);
        ReadIds(jsonData["buff_target_num"].String, buffTargetNum);
        // A missing count means 0, so every buff has one.
        while (buffSelfNum.Count < buffSelf.Count) buffSelfNum.Add(0);
        while (buffTargetNum.Count < buffTarget.Count) buffTargetNum.Add(0);
        dataPool1 = ReadPool(jsonData["data_pool1"].String);
        dataPool2 = ReadPool(jsonData["data_pool2"].String);
        dataPoolNight1 = ReadPool(jsonData["data_pool_night1"].String);
        dataPoolNight2 = ReadPool(jsonData["data_pool_night2"].String);
        daynightOnly = jsonData["daynight_only"].Int;
        cdType = jsonData["cd_type"].Int;
        cdTime = jsonData["cd_time"].Int;
        duration = SkillUtils.ConvertToPoolSign(jsonData["duration"].String);
    }

    public long GetID() {
        return id;
    }

    public bool IsCommonSkill() {
        return skillType == 1;
    }

    public bool IsActiveSkill() {
        return skillType == 2;
    }

    /// <summary>
    /// Frames the skill runs for the caster; without a duration of its own it lasts one attack
    /// interval of the caster.
    /// </summary>
    public int GetDuration(BattleCharacterController self) {
        int frames = (int)SkillUtils.GetSkillPoolValue(this, duration);
        return frames > 0 ? frames : SkillUtils.GetDuration(self);
    }

    private static void ReadIds(string text, List<int> list) {
        if (string.IsNullOrEmpty(text)) return;
        foreach (string str in text.Split(',')) {
            int value;
            if (int.TryParse(str, out value)) list.Add(value);
        }
    }

    private static float[] ReadPool(string text) {
        List<float> list = new List<float>();
        if (!string.IsNullOrEmpty(text)) {
            foreach (string str in text.Split(',')) {
                float value;
                if (float.TryParse(str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value)) list.Add(value);
            }
        }
        return list.ToArray();
    }
}
