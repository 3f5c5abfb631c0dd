using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;


/// <summary>
/// 玩家排行数据类型
/// </summary>
public class PlayerRankData
{
    public int rank;  //排名
    public bool getData;//是否已获取
    public int id;  //id
    public int user_id;  //玩家id
    public int level;   //等级
    public string name; //名字
    public string server;   //区名
    /// <summary>
    /// A timestamp that is turned into a date for display.
    /// </summary>
    public int reachTime;   //时间
    public string reachText;    //数值
    public int type;    //类型
    public int diffcultyType;   //难度
    /// <summary>
    /// A row is asked for again once the current timestamp passes this value.
    /// </summary>
    public int refreshTime;
}

/// <summary>
/// 排行榜数据类型
/// </summary>
public class TypeData
{
    public int type;    //类型
    public int refreshTime;
    public int allDataNum;  //数据总量
    public int allItemNum;
    /// <summary>
    /// Rows for this board, keyed by rank.
    /// </summary>
    public Dictionary<int, PlayerRankData> rank_Datas = new Dictionary<int, PlayerRankData>();  //排名数据
}

/// <summary>
/// 队伍中枪武数据
/// </summary>
public class RankingTeamGunInfo
{
    public GunInfo gunInfo; //枪武类
    /// <summary>
    /// Slot position within the team.
    /// </summary>
    public int position;    //位置
    public int level;   //等级
    public int num; //数量
}
