using UnityEngine;
using GF;
using GF.Battle;
using LitJson;
using System;

public class BattleBuffCfg : tBaseData {
    /// <summary>
    /// ID
    /// </summary>
    public int id;
    /// <summary>
    /// 名字
    /// </summary>
    public string name;
    /// <summary>
    /// 描述（程序自动生成描述请无视）
    /// </summary>
    public string description;

    /// <summary>
    /// 冲突类型：
    /// 0为无冲突，
    /// 数字为冲突等级，同时存在两个及以上相同等级的buff时，时长更短者且效果更弱者则无法生效，效果不变且时长刷新。
    /// </summary>
    public int conflictType;
    /// <summary>
    /// 可叠加上限，-1为上限为战斗持续时间
    /// 被冲击后无效化
    /// </summary>
    public int maxTier;
    /// <summary>
    /// 类型：
    /// 1仅正面/伤害增加、增益
    /// 2仅负面/伤害削减、减益
    /// 3混合
    /// </summary>
    public int type;
    /// <summary>
    /// 持续时间类型：
    /// 0无持续时间，指瞬间效果/瞬间恢复
    /// 1普通持续，时间结束后恢复
    /// 2永久持续
    /// 3永久持续，在触发判定后结束
    /// 4永久持续，在移动判定后结束
    /// 5永久持续，在回合开始时结束
    /// </summary>
    public int durationType;
    /// <summary>
    /// 持续时间，其中condition必定使用随机数，duration会报随机数但允许直接填写具体数字。
    /// </summary>
    public int duration;
    /// <summary>
    /// 生效延迟
    /// </summary>
    public int delay;
    /// <summary>
    /// 生效概率
    /// </summary>
    public float probability;
    /// <summary>
    /// Boss目标可用
    /// </summary>
    public bool bossAvailable;
    /// <summary>
    /// 是否无敌
    /// 无敌时己方将不会从敌人目标眩晕，不会被驱动解除，不会被其他负面buff，且无视减伤、吸收处理
    /// </summary>
    public bool isInvincible;
    /// <summary>
    /// 是否眩晕
    /// 眩晕中的战斗角色不会主动进行移动，但可以移动
    /// </summary>
    public bool isStun;
    /// <summary>
    /// 是否嘲讽
    /// 被嘲讽的角色在寻找目标的时候，优先致力于嘲讽来源方
    /// </summary>
    public bool isTaunted;
    /// <summary>
    /// DOT类型伤害间隔
    /// </summary>
    public int dotCd;
    /// <summary>
    /// DOT类型伤害值
    /// </summary>
    public int dotHurt;
    /// <summary>
    /// 修改被作用者的火力属性
    /// </summary>
    public int powNumber;
    /// <summary>
    /// 修改被作用者的回避属性
    /// </summary>
    public int dodgeNumber;
    /// <summary>
    /// 修改被作用者的命中属性
    /// </summary>
    public int hitNumber;
    /// <summary>
    /// 修改被作用者的射速属性
    /// </summary>
    public int rateNumber;
    /// <summary>
    /// 修改被作用者的机动属性
    /// </summary>
    public int moveNumber;
    /// <summary>
    /// 修改被作用者的暴击属性
    /// </summary>
    public int criticalNumber;
    /// <summary>
    /// 修改被作用者的装甲属性
    /// </summary>
    public int armorReduceNumber;
    /// <summary>
    /// 修改被作用者的伤害减免属性
    /// </summary>
    public int damageReduceNumber;
    /// <summary>
    /// 反伤率
    /// 反射伤害，例：受到1000的伤害同时对施加者也reflectRate*1.0f比例固定伤害。不会产生其他win行为
    /// </summary>
    public int damageReturnNumber;
    /// <summary>
    /// 伤害来源触发
    /// 当被作用者被此buff作用后，将会从被作用者位置生成creationId推送的子弹/炮弹
    /// </summary>
    public int triggerCreationId;
    /// <summary>
    /// 伤害来源触发延迟
    /// </summary>
    public int triggerCreationDelay;
    /// <summary>
    /// buff生效后才开始播放全局移动动画
    /// </summary>
    public bool isFormPlay;
    /// <summary>
    /// 在角色模型的固定位置生成特效
    /// </summary>
    public string buffAnimation;
    /// <summary>
    /// 描述数组
    /// </summary>
    public string[] buffDescription;

    /// <summary>
    /// Every key is read without a presence check, so the server row must carry all of them.
    /// Numeric columns read with String go through SkillUtils.ConvertToPoolSign instead of being
    /// read as Int, so those columns may hold text.
    /// </summary>
    public BattleBuffCfg(JsonData jsonData) {
        id = jsonData["id"].Int;
        name = jsonData["name"].String;
        description = jsonData["description"].String;
        conflictType = jsonData["conflict_type"].Int;
        maxTier = jsonData["max_tier"].Int;
        type = jsonData["type"].Int;
        durationType = jsonData["duration_type"].Int;
        // The duration column is read as text so it can hold either a random spec or a plain
        // number, as the field comment allows.
        duration = SkillUtils.ConvertToPoolSign(jsonData["duration"].String);
        delay = jsonData["delay"].Int;
        // The JSON double is narrowed to float, so very precise probabilities lose digits.
        probability = (float)jsonData["probability"].Double;
        bossAvailable = jsonData["boss_available"].Bool;
        powNumber = SkillUtils.ConvertToPoolSign(jsonData["pow_number"].String);
        dodgeNumber = SkillUtils.ConvertToPoolSign(jsonData["dodge_number"].String);
        hitNumber = SkillUtils.ConvertToPoolSign(jsonData["hit_number"].String);
        rateNumber = SkillUtils.ConvertToPoolSign(jsonData["rate_number"].String);
        moveNumber = SkillUtils.ConvertToPoolSign(jsonData["move_number"].String);
        criticalNumber = SkillUtils.ConvertToPoolSign(jsonData["critical_number"].String);
        armorReduceNumber = SkillUtils.ConvertToPoolSign(jsonData["armor_reduce_number"].String);
        damageReduceNumber = SkillUtils.ConvertToPoolSign(jsonData["damage_reduce_number"].String);
        damageReturnNumber = SkillUtils.ConvertToPoolSign(jsonData["damage_return_number"].String);
        triggerCreationId = SkillUtils.ConvertToPoolSign(jsonData["trigger_creation_id"].String);
        triggerCreationDelay = SkillUtils.ConvertToPoolSign(jsonData["trigger_creation_delay"].String);
        isFormPlay = jsonData["is_form_play"].Bool;
        buffAnimation = jsonData["buff_animation"].String;
        // Split always returns at least one element: an empty column gives a single empty string,
        // never an empty array or null.
        buffDescription = jsonData["buff_description"].String.Split (',');
    }

    /// <summary>
    /// The int id is widened to long to satisfy tBaseData.
    /// </summary>
    public long GetID() {
        return id;
    }

    /// <summary>
    /// Returns false only when all of these hold: bossAvailable is off, the target is non-null, the
    /// target is not friendly, and its gun is an EnemyGun whose IsBoss is true. A null target, a
    /// friendly target or a gun of another type always passes.
    /// </summary>
    public bool IsAvailableOnTarget(BattleCharacterController target) {
        if (!bossAvailable && target != null && !target.isFriendly) {
            var targetGun = target.gun as EnemyGun;
            return targetGun == null || !targetGun.IsBoss();
        }
        return true;
    }
}
