using LitJson;

/// <summary>
/// 战斗行为表
/// </summary>
public class BattleActionCfg : tBaseData {
    /// <summary>
    /// ID
    /// </summary>
    public int id;
    /// <summary>
    /// 行为顺序
    /// </summary>
    public string actionOrder;
    /// <summary>
    /// 行为播放序列
    /// </summary>
    public string actionDelay;
    /// <summary>
    /// 行为播放速度序列
    /// </summary>
    public string actionPlayspeed;
    /// <summary>
    /// 创建物发射序列
    /// </summary>
    public string creationOrder;
    /// <summary>
    /// 创建物发射序列
    /// </summary>
    public string creationDelay;
    /// <summary>
    /// 声音行为序列
    /// </summary>
    public string soundOrder;
    /// <summary>
    /// 声音行为序列
    /// </summary>
    public string soundDelay;
    /// <summary>
    /// 特效发生序列
    /// </summary>
    public string effectOrder;
    /// <summary>
    /// 特效发生序列
    /// </summary>
    public string effectDelay;
    /// <summary>
    /// 特效持续时间
    /// </summary>
    public string effectDuration;
    /// <summary>
    /// 颜色更替序列
    /// </summary>
    public string screenEffectType;
    /// <summary>
    /// 颜色更替序列
    /// </summary>
    public string stopTimeDelay;
    /// <summary>
    /// 颜色更替序列
    /// </summary>
    public string stopTimeDuration;
    /// <summary>
    /// 颜色更替序列
    /// </summary>
    public string stopTimeSpeed;

    /// <summary>
    /// All columns are kept as the raw server strings. Nothing is split or checked here, so each
    /// consumer parses its own order and delay lists, and their lengths may differ. Every key is
    /// read without a presence check.
    /// </summary>
    public BattleActionCfg(JsonData jsonData) {
        id = jsonData["id"].Int;
        actionOrder = jsonData["action_order"].String;
        actionDelay = jsonData["action_delay"].String;
        actionPlayspeed = jsonData["action_playspeed"].String;
        creationOrder = jsonData["creation_order"].String;
        creationDelay = jsonData["creation_delay"].String;
        soundOrder = jsonData["sound_order"].String;
        soundDelay = jsonData["sound_delay"].String;
        effectOrder = jsonData["effect_order"].String;
        effectDelay = jsonData["effect_delay"].String;
        effectDuration = jsonData["effect_duration"].String;
        stopTimeDelay = jsonData["stop_time_delay"].String;
        stopTimeDuration = jsonData["stop_time_duration"].String;
        stopTimeSpeed = jsonData["stop_time_speed"].String;
    }

    /// <summary>
    /// The int id is widened to long to satisfy tBaseData.
    /// </summary>
    public long GetID() {
        return id;
    }
}
