/*
 * Config and player data types, each filled from one LitJson row and linked to other records
 * through GameData lists. Construction order matters: enemy teams, guns, gift definitions and dorm
 * AI records should be loaded before rows that refer to them. MissionEventPrize finds only
 * missions whose MissionInfo constructor already ran, because that constructor adds the mission to
 * GameData.listMissionInfo itself. Several readers split comma-separated strings into arrays, and
 * missions also parse a pipe-separated map description. Gift additionally holds the player's owned
 * gifts, merged by gift id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RankInfo
{
    public int rankId;
    public string rankName;
    public int rankType;
    public int rankSub_type;
    public string title;
}

public class MissionInfo
{
    public int id;
    public int duplicateType;
    public Vector2 fogLength = new Vector2(500,500);
    public Color fogColor = Color.black;

    public int campaign;//第几章


    public int sub;//第几关

    public int coinType;//劳动力类型

    public int costbp;

    public MissionType missionType;//任务类型：正常、紧急、剧情、模拟、活动等


    public MapSpecialType specialType;//场景类型：沙漠、室内、下雪 ……
    public bool snow;//场景类型：沙漠、室内、下雪 ……

    public string name;//关卡名字

    public Rank difficulty;//困难等级

    public MissionWinType missionWinType;

    public int expectedEnemyDieNumber;//预期敌人死亡数量
    public int expectedFriendlyDieNumber;//预期友军死亡数量
    public int expectedTurn;//预期回合数


    public int specialSpotId;//特殊点解锁序列 id

    public int turnDuration;//回合时间长度。单位：秒

    public int turnLimit;//回合数限制
    public int bossTeamId;//boss队伍id

    private EnemyCharacterTypeInfo _boss;
    /// <summary>
    /// Resolved lazily on first read by going from bossTeamId to that team's enemyLeaderId and then
    /// to the enemy type list. The result is reused once its id is non-zero.
    /// </summary>
    public EnemyCharacterTypeInfo boss
    {
        get
        {
            if (_boss.id == 0)
            {
                EnemyTeamInfo bossTeam = GameData.listEnemyTeamInfo.GetDataById(bossTeamId);
                _boss = GameData.listEnemyCharacterTypeInfo.GetDataById(bossTeam.enemyLeaderId);
            }
            return _boss;
        }
    }
    public int expRate;
    public int fixedAp;
    public int limitTeam;
    public string resName;//土地地图资源名称

    public Vector2 originalSize;
    public Vector2 mapSize;
    public Vector2 offset;

    public List<GunInfo> listAdaptiveGun = new List<GunInfo>();

    //地图是否(x,y)从上向下,从左到右递增赋值
    public bool upTurnDown;
    public bool leftTurnRight;

    public AutoMissionInfo autoMissionInfo;

    public float mapScale = 1f;

    public MissionInfo()
    {
    }
    /// <summary>
    /// Fields read outside a try block must be present in the row. Map data, fog length and fog
    /// color are parsed inside try blocks, so a malformed value leaves defaults instead of
    /// throwing.
    /// </summary>
    public MissionInfo(LitJson.JsonData jsonMissionInfo)
    {
        id = jsonMissionInfo["id"].Int;
        duplicateType = jsonMissionInfo["duplicate_type"].Int;
        campaign = jsonMissionInfo["campaign"].Int;
        sub = jsonMissionInfo["sub"].Int;

        missionType = jsonMissionInfo["if_emergency"].ToEnum<MissionType>();
        specialType = jsonMissionInfo["special_type"].ToEnum<MapSpecialType>();

        name = jsonMissionInfo["name"].String;
        missionWinType = jsonMissionInfo["type"].ToEnum<MissionWinType>();
        campaign = jsonMissionInfo["campaign"].Int;

        difficulty = jsonMissionInfo["difficulty"].ToEnum<Rank>();

        expectedEnemyDieNumber = jsonMissionInfo["expect_enemy_die_num"].Int;
        expectedFriendlyDieNumber = jsonMissionInfo["expect_gun_die_num"].Int;
        expectedTurn = jsonMissionInfo["expect_turn"].Int;

        turnDuration = jsonMissionInfo["turn_duration"].Int;

        turnLimit = jsonMissionInfo["turn_limit"].Int;
        bossTeamId = jsonMissionInfo["boss_team_id"].Int;

        coinType = jsonMissionInfo["coin_type"].Int;
        costbp = jsonMissionInfo["costbp"].Int;
        expRate = jsonMissionInfo["exp_parameter"].Int;
        fixedAp = jsonMissionInfo["coin_ap"].Int;
        limitTeam = jsonMissionInfo["limit_team"].Int;
        if (jsonMissionInfo.Contains("map_res_name"))
        {
            resName = jsonMissionInfo["map_res_name"].String;
        }
        try
        {
            // map_information holds three pipe-separated pairs. For example, "1000,800|-10,12|5,6"
            // gives originalSize (1000,800), upTurnDown true, leftTurnRight false, mapSize (10,12)
            // and offset (5,6).
            string[] mapInfos = ((string)jsonMissionInfo["map_information"]).Split('|');

            originalSize = new Vector2(int.Parse(mapInfos[0].Split(',')[0]), int.Parse(mapInfos[0].Split(',')[1]));
            upTurnDown = int.Parse(mapInfos[1].Split(',')[0]) < 0;
            leftTurnRight = int.Parse(mapInfos[1].Split(',')[1]) < 0;
            mapSize = new Vector2(Mathf.Abs(int.Parse(mapInfos[1].Split(',')[0])), Mathf.Abs(int.Parse(mapInfos[1].Split(',')[1])));
            offset = new Vector2(int.Parse(mapInfos[2].Split(',')[0]), int.Parse(mapInfos[2].Split(',')[1]));

            // This line is reached only if every parse above succeeded. A mission with bad map
            // data is never added to GameData.listMissionInfo, though the fields parsed before the
            // failure keep their values.
            GameData.listMissionInfo.Add(this);
        }
        catch { }

        snow = jsonMissionInfo["is_snow"].Int == 1;

        try
        {
            string fogLengthStr = jsonMissionInfo["fog_length"].ToString();
            // Expects "x,y"; when the value is missing or malformed, the 500,500 default stays.
            fogLength = new Vector2(int.Parse(fogLengthStr.Split(',')[0]), int.Parse(fogLengthStr.Split(',')[1]));
        }
        catch { }
        try
        {
            string fogcolor = jsonMissionInfo["fog_color"].ToString();
            // An empty value is replaced with opaque black before parsing.
            if (fogcolor == string.Empty)
            {
                fogcolor = "#000000FF";
            }
            ColorUtility.TryParseHtmlString(fogcolor, out fogColor);
        }
        catch
        {
        }
        //適正枪id
        if (jsonMissionInfo.Contains("adaptive_gun"))
        {
            string adaptiveGunIds = jsonMissionInfo["adaptive_gun"].String;
            // Empty, null or single-space values mean no adaptive guns. Otherwise each
            // comma-separated id is looked up in GameData.listGunInfo, so that list must be loaded
            // first.
            if (adaptiveGunIds != null && adaptiveGunIds != string.Empty && adaptiveGunIds != " ")
            {
                string[] gunIds = adaptiveGunIds.Split(',');
                for (int i = 0; i < gunIds.Length; i++)
                {
                    int gunId = Convert.ToInt32(gunIds[i]);
                    listAdaptiveGun.Add(GameData.listGunInfo.GetDataById(gunId));
                }
            }
        }
    }

    private string missionIdName;

    public override string ToString()
    {
        // Only emergency missions get a localised prefix. Campaign 3, sub 4 of a normal mission
        // gives " 3 - 4" with a leading space.
        return string.Format("{0} {1} - {2}", missionType == MissionType.Emergency ? Data.GetLang(40027) : string.Empty, campaign.ToString(), sub.ToString());
    }

    public string MissionIdName
    {
        get
        {
            // The name is built once and cached, for example "normal3-4". Later changes to type,
            // campaign or sub do not update it.
            if (string.IsNullOrEmpty(missionIdName))
            {
                missionIdName = missionType.ToString() + campaign.ToString() + "-" + sub.ToString();
            }
            return missionIdName;
        }
    }

    public string localName
    {
        get
        {
            string result = string.Empty;
            switch (missionType)
            {
                case MissionType.normal:
                    result = Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.普通_25);
                    break;
                case MissionType.Emergency:
                    result = Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.紧急_27);
                    break;
                case MissionType.simulation:
                    result = Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.模拟作战_12);
                    break;
                case MissionType.Night:
                    result = Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.夜战_29);
                    break;
            }
            // Mission types outside the four listed get no prefix, giving just "3-4".
            return string.Format("{0}{1}-{2}" , result , campaign , sub);
        }
    }
}
public class DefenseTrialInfo : tBaseData
{
    public int id;

    public int enemyTeamInfoId;
    public EnemyTeamInfo enemyTeamInfo;
    public int enemyLevel;
    public string enemyType;

    public bool isNight;
    public int rewardVoucher;
    public bool isCheckPoint;
    int packageId;

    /// <summary>
    /// A defense trial row. GetID exposes id as a long for tBaseData lookups.
    /// </summary>
    public DefenseTrialInfo(LitJson.JsonData jsonData)
    {
        id = jsonData["id"].Int;
        enemyTeamInfoId = jsonData["enemy_team_id"].Int;
        enemyTeamInfo = GameData.listEnemyTeamInfo.GetDataById(enemyTeamInfoId);
        enemyLevel = jsonData["enemy_level"].Int;
        enemyType = jsonData["enemy_type"].String;
        isNight = jsonData["is_night"].Bool;
        rewardVoucher = jsonData["reward_voucher"].Int;

        int prizeId = jsonData["prize_id"].Int;
        // A prize_id of 0 marks a plain wave. Any other value marks a checkpoint and is kept as
        // the prize package id.
        if (prizeId == 0)
        {
            isCheckPoint = false;
        }
        else
        {
            isCheckPoint = true;
            packageId = jsonData["prize_id"].Int;
        }
    }

    public Package rewardPackage
    {
        get
        {
            // Looked up on every read. For a non-checkpoint row packageId is 0, so the lookup uses
            // id 0.
            return GameData.listPrize.GetDataById(packageId);
        }
    }

    public long GetID()
    {
        return id;
    }
}

public class AVGPlayBackInfo
{
    public int id;
    public int missionId;
    public int campaign;
    public string description;
    public string[] arrScripts;
    public string bgm;

    public AVGPlayBackInfo(LitJson.JsonData jsonData)
    {
        id = jsonData["id"].Int;
        missionId = jsonData["mission_id"].Int;
        description = jsonData["description"].String;
        campaign = jsonData["campaign"].Int;
        // scripts is split on commas, giving one array entry per part.
        arrScripts = jsonData["scripts"].String.Split(',');

        bgm = jsonData["bgm"].String;
    }
}

//UI中表示脚本的角色头像
public class UICharacter
{
    public int id;                //角色id
    public string[] arrContent;           //内容
    public string font;

    public int size;

    public string description;

    public UICharacter(LitJson.JsonData jsonData)
    {
        id = jsonData["id"].Int;
        // content is split on commas into arrContent.
        arrContent = jsonData["content"].String.Split(',');
        font = jsonData["font"].String;
        size = jsonData["size"].Int;
        description = jsonData["description"].String;
    }
}

public class MissionEventPrize
{
    public int missionId;
    public MissionInfo missionInfo;

    public int bossHpBars;
    public int userExp;
    public int mp;
    public int ammo;
    public int mre;
    public int part;
    public int core;
    public int gem;
    public int gunId;
    public string itemIds;
    public string equipIds;

    public LitJson.JsonData jsonData;

    public MissionEventPrize(LitJson.JsonData jsonData)
    {
        // The raw row is kept next to the parsed fields, and item_ids and equip_ids stay unparsed
        // strings.
        this.jsonData = jsonData;
        missionId = jsonData["mission_id"].Int;
        bossHpBars = jsonData["boss_hp_bars"].Int;
        userExp = jsonData["user_exp"].Int;
        mp = jsonData["mp"].Int;
        ammo = jsonData["ammo"].Int;
        mre = jsonData["mre"].Int;
        part = jsonData["part"].Int;
        core = jsonData["core"].Int;
        gem = jsonData["gem"].Int;
        gunId = jsonData["gun_id"].Int;
        itemIds = jsonData["item_ids"].String;
        equipIds = jsonData["equip_ids"].String;
        // Matches only missions already added by MissionInfo's constructor; otherwise missionInfo
        // stays null.
        missionInfo = GameData.listMissionInfo.Find(mi => mi.id == missionId);
    }
}

#region tGift.cs (礼物相关数据类)

public class Gift
{
    public int num;
    public bool newGet;     //是否新入手，在送礼界面记录新入手的礼物
    public GiftInfo info;

    public Gift() { }

    public Gift(LitJson.JsonData jsonData)
    {
        num = jsonData["number"].Int;
        // The item id is resolved against GameData.listGiftInfo. When no definition matches, an
        // error is logged and info stays null.
        info = GameData.listGiftInfo.Find(fo => fo.id == jsonData["item_id"].Int);
        if (info == null)
        {
            NDebug.LogError("原礼物数据info" + jsonData["item_id"].Int + "未找到");
        }
    }

    //service中获取礼物
    public static void GetGift(GiftInfo info, int num = 1)
    {
        // Adds num to an existing entry with the same info id, or else appends a new entry holding
        // num. For example, owning 2 and gaining 3 leaves one entry of 5.
        Gift gift = GameData.listGift.Find(g => g.info.id == info.id);
        if (gift == null)
        {
            //新礼品
            gift = new Gift();
            gift.info = info;
            gift.num = num;
            GameData.listGift.Add(gift);
        }
        else
        {
            //已拥有礼品，增加数量
            gift.num += num;
        }
    }
}

public class GiftInfo
{
    public int id;
    public string name;
    public GiftType type;
    public int rank;                //礼物稀有度
    public int faver;               //好感度
    public int gunid;               //能量色对应id
    public int skinid;              //皮肤对应id
    public int poster;              //海报，域名场景对应id
    public string code;             //用于显示形象的图片代码标识

    public GiftInfo()
    { }

    public GiftInfo(LitJson.JsonData jsonData)
    {
        id = jsonData["id"].Int;
        name = jsonData["name"].String;
        type = (GiftType)jsonData["type"].Int;
        // Rarity is capped at 5, so a row rank of 7 is stored as 5.
        rank = Mathf.Min(5, jsonData["rank"].Int);
        faver = jsonData["favor"].Int;
        gunid = jsonData["fit_gun"].Int;
        skinid = jsonData["skin"].Int;
        poster = jsonData["poster"].Int;
        code = jsonData["code"].String;
    }

    /// <summary>
    /// Built from code on each read; code "abc" gives "Pics/Icons/Gift/abc".
    /// </summary>
    public string codePath { get { return "Pics/Icons/Gift/" + code; } }
}
#endregion

#region tGunSkin.cs (人形皮肤相关数据类)

public class GunSkinInfo
{
    public int id;
    public string name;
    public string extra;
    public int fitGun;
    public bool isHidden;
    public int voice;
    public DormAIInfo aiInfo = null;

    /// <summary>
    /// A null row yields an instance with default values only. is_hidden is optional and defaults
    /// to false.
    /// </summary>
    public GunSkinInfo(LitJson.JsonData jsonData = null)
    {
        if (jsonData == null)
        {
            return;
        }
        id = jsonData["id"].Int;
        name = jsonData["name"].String;
        extra = jsonData["extra"].String;
        fitGun = jsonData["fit_gun"].Int;
        voice = jsonData["voice"].Int;
        if (jsonData.Contains("is_hidden"))
        {
            isHidden = jsonData["is_hidden"].Bool;
        }
        // aiInfo is set only when a DormAIInfo with the row's ai id exists, so otherwise it stays
        // null.
        DormAIInfo info = GameData.listDormAIInfo.Find(a => a.id == jsonData["ai"].Int);
        if (info != null)
        {
            aiInfo = info;
        }
    }
}
#endregion
