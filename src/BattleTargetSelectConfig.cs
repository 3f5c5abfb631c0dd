using GF.Battle;
using LitJson;

/// <summary>
/// 战斗目标选择表
/// </summary>
public class BattleTargetSelectConfig : tBaseData {
    /// <summary>
    /// id
    /// </summary>
    public int id;
    /// <summary>
    /// 目标类型
    /// </summary>
    public int targetType;
    /// <summary>
    /// 目标数量
    /// </summary>
    public int targetNumber;
    /// <summary>
    /// 目标选择优先级
    /// </summary>
    public int targetPriority;
    /// <summary>
    /// 目标参数排序序列，忽略正负，第1参数为全局最高优先级
    /// 1距离值
    /// 2生命残存率
    /// 3火力等级
    /// 4装甲
    /// </summary>
    public int selectOrder;
    /// <summary>
    /// 是否顺序
    /// </summary>
    public bool isAscendOrder;
    /// <summary>
    /// 忽略范围
    /// </summary>
    public bool isIngoreRange;
    public bool isSearchAll;

    /// <summary>
    /// The JSON keys must match the server spelling exactly, including "is_ingore_range". Every key
    /// is read without a presence check.
    /// </summary>
    public BattleTargetSelectConfig(JsonData jsonData) {
        id = jsonData["id"].Int;
        targetType = jsonData["target_type"].Int;
        targetNumber = jsonData["target_number"].Int;
        targetPriority = jsonData["target_priority"].Int;
        selectOrder = jsonData["select_order"].Int;
        isAscendOrder = jsonData["is_ascend_order"].Bool;
        isIngoreRange = jsonData["is_ingore_range"].Bool;
        isSearchAll = jsonData["is_search_all"].Bool;
    }

    /// <summary>
    /// The int id is widened to long to satisfy tBaseData.
    /// </summary>
    public long GetID() {
        return id;
    }
}
