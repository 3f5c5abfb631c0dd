/*
 * Builds one battle creation row from a JSON object, turning text cells into typed values.
 * Offsets, rotation and scale become vectors, and the route height, speed and spin are stored as
 * hundredths. The comma-separated hurt, trigger and sound columns are walked pairwise into
 * index-aligned lists, which keep only entries whose ID is non-zero. GetID exposes the row's ID as
 * the key.
 */
using GF.Battle;
using System.Collections.Generic;
using UnityEngine;
using System;
using LitJson;

/// <summary>
/// 战斗生成物表，刚体类型可参考SkillEnum中的internalType数字
/// </summary>
public class BattleCreationCfg : tBaseData {
    /// <summary>
    /// id
    /// </summary>
    public int id;
    /// <summary>
    /// 制作人员备注
    /// </summary>
    public string name;
    /// <summary>
    /// 路由代码
    /// </summary> 
    public string code;
    /// <summary>
    /// 出生点类型：
    /// 1正面
    /// 2垂直
    /// 3全屏
    /// 4扇形
    /// 5脸前
    /// </summary>
    public string startType;
    /// <summary>
    /// 出生点坐标（加减）
    /// </summary>
    public Vector3 startOffset;
    /// <summary>
    /// 目标点类型：
    /// 1正面
    /// 2垂直
    /// 3全屏
    /// 4扇形
    /// 5脸前
    /// 6自己
    /// </summary>
    public string destinationType;
    /// <summary>
    /// 目标点坐标（加减）
    /// </summary>
    public Vector3 destinationOffet;
    /// <summary>
    /// 最终目标点坐标
    /// </summary>
    public Vector3 decisionOffet;
    /// <summary>
    /// 实体朝向角度
    /// </summary>
    public Vector3 rotate;
    /// <summary>
    /// 缩放倍数
    /// </summary>
    public Vector3 scale;
    /// <summary>
    /// 路径类型，0为直线
    /// </summary>
    public int routeType;
    /// <summary>
    /// 路径高度
    /// </summary>
    public float routeHight;
    /// <summary>
    /// 位移速度，1个缩放单位/1000毫秒
    /// </summary>
    public float speed;
    /// <summary>
    /// 自旋度，1缩放单位/1000毫秒
    /// </summary>
    public float spinVelocity;
    /// <summary>
    /// 马上播放移动动画表现
    /// </summary>
    public bool isFormPlay;
    /// <summary>
    /// 目标是否允许被跟踪，非跟踪目标在开始位置时确认位置
    /// </summary>
    public bool isTracing;
    /// <summary>
    /// 是否应该随时存储初始值（影响将应用于子创建物的目标点求算）
    /// </summary>
    public bool isClone;
    /// <summary>
    /// 存在时间的确切数值，0为无限，&gt;0的数值使得目标倒数后移除出场景
    /// </summary>
    public int existDuration;
    /// <summary>
    /// 效果类型：
    /// 0无任何效果
    /// 1属性修改
    /// 2触发一个解锁性buff集合
    /// </summary>
    public int effectType;
    /// <summary>
    /// 效果作用范围，具体在buff启用集合时调用
    /// </summary>
    public int effectArea;
    /// <summary>
    /// 效果参数1
    /// </summary>
    public int effectParam1;
    /// <summary>
    /// 效果参数2
    /// </summary>
    public int effectParam2;
    /// <summary>
    /// 伤害值集合ID
    /// </summary>
    public List<int> hurtId = new List<int>();
    /// <summary>
    /// 伤害值集合计算间隔
    /// </summary>
    public List<int> hurtCd = new List<int>();
    /// <summary>
    /// 触发二级创建的ID
    /// </summary>
    public List<int> triggerCreateIds = new List<int>();
    /// <summary>
    /// 触发二级创建的延迟时间
    /// </summary>
    public List<int> triggerCreateDelays = new List<int>();
    /// <summary>
    /// 当前创建物使用的（默认）buff
    /// </summary>
    public int buffId;
    /// <summary>
    /// 当前创建物重复使用buff的间隔
    /// </summary>
    public int buffCd;
    /// <summary>
    /// Parallel to soundDelays: entry i of one matches entry i of the other, and both are filled
    /// only from the sound_order and sound_delay columns in the constructor.
    /// </summary>
    public List<int> soundIds = new List<int>();
    public List<int> soundDelays = new List<int>();

    /// <summary>
    /// Every listed key is read unconditionally, so the JSON row must contain all of them. The
    /// lists start empty at declaration, so a column with no usable pairs simply leaves its list
    /// empty.
    /// </summary>
    public BattleCreationCfg(JsonData jsonData) {
        id = jsonData["id"].Int;
        name = jsonData["name"].String;
        code = jsonData["code"].String;
        startType = jsonData["start_type"].String;
        startOffset = SkillUtils.ParseVertor3(jsonData["start_offset"].String, ',', 0);
        destinationType = jsonData["destination_type"].String;
        destinationOffet = SkillUtils.ParseVertor3(jsonData["destination_offset"].String, ',', 0);
        decisionOffet = SkillUtils.ParseVertor3(jsonData["decision_offset"].String, ',', 0);
        rotate = SkillUtils.ParseVertor3(jsonData["rotate"].String, ',', 0);
        // Scale is the only vector parsed with 1f instead of 0 as the last argument.
        scale = SkillUtils.ParseVertor3(jsonData["scale"].String, ',', 1f);
        routeType = jsonData["route_type"].Int;
        // The integer cell is scaled by 0.01, so a stored 250 becomes 2.5f; speed and spinVelocity
        // below are converted the same way.
        routeHight = jsonData["route_hight"].Int * 0.01f;
        speed = jsonData["speed"].Int * 0.01f;
        spinVelocity = jsonData["spin_velocity"].Int * 0.01f;
        isFormPlay = jsonData["is_form_play"].Bool;
        isClone = jsonData["is_clone"].Bool;
        isTracing = jsonData["is_tracing"].Bool;
        existDuration = SkillUtils.ConvertToPoolSign(jsonData["exist_duration"].String);

        effectType = jsonData["effect_type"].Int;
        effectArea = jsonData["effect_area"].Int;
        effectParam1 = SkillUtils.ConvertToPoolSign(jsonData["effect_param_1"].String);
        effectParam2 = SkillUtils.ConvertToPoolSign(jsonData["effect_param_2"].String);
        // hurt_id and hurt_cd are split separately and zipped by position; extra entries in the
        // longer column are ignored.
        string[] str1 = jsonData["hurt_id"].String.Split(',');
        string[] str2 = jsonData["hurt_cd"].String.Split(',');
        for (int i = 0; i < str1.Length && i < str2.Length; i++) {
            int num = 0;
            // An ID that fails to parse or equals 0 skips the whole pair, so hurtId and hurtCd
            // stay the same length. For example, "101,0,x" with "500,300,200" adds only 101 with
            // ConvertToPoolSign("500"). The interval goes through ConvertToPoolSign rather than a
            // plain parse.
            if (int.TryParse(str1[i], out num) && num != 0) {
                hurtId.Add(num);
                hurtCd.Add(SkillUtils.ConvertToPoolSign(str2[i]));
            }
        }
        buffId = jsonData["buff_id"].Int;
        buffCd = SkillUtils.ConvertToPoolSign(jsonData["buff_cd"].String);
        var triggerCreationIds = jsonData["trigger_creation_id"].String;
        var triggerCreationDelays = jsonData["trigger_creation_delay"].String;
        var strArr1 = triggerCreationIds.Split(',');
        var strArr2 = triggerCreationDelays.Split(',');
        // Unlike the hurt pair, both cells must parse as plain integers. For example, ids
        // "2001,2002" with delays "100,abc" keep only 2001 with 100.
        for (var i = 0; i < strArr1.Length && i < strArr2.Length; i++) {
            int num1 = 0, num2 = 0;
            if (int.TryParse(strArr1[i], out num1) && int.TryParse(strArr2[i], out num2) && num1 != 0) {
                triggerCreateIds.Add(num1);
                triggerCreateDelays.Add(num2);
            }
        }

        // These locals share names with the fields, which is why the loop below writes to the
        // field through this.soundDelays.
        var soundOrder = jsonData["sound_order"].String;
        var soundDelay = jsonData["sound_delay"].String;

        var soundOrders = soundOrder.Split(',');
        var soundDelays = soundDelay.Split(',');
        for (var i = 0; i < soundOrders.Length && i < soundDelays.Length; i++) {
            int num1 = 0, num2 = 0;
            // Same pairing rule as the trigger lists: both cells must be integers and the sound ID
            // non-zero, otherwise the pair is dropped.
            if (int.TryParse(soundOrders[i], out num1) && int.TryParse(soundDelays[i], out num2) && num1 != 0) {
                soundIds.Add(num1);
                this.soundDelays.Add(num2);
            }
        }
    }

    /// <summary>
    /// Widens the int ID to long.
    /// </summary>
    public long GetID() {
        return id;
    }
}
