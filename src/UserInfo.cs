/*
 * Holds the player's account state, filled from the server's user-info JSON. Many values arrive as
 * strings and are converted to int. Gem, experience and battle points go through setters with side
 * effects: favor gain, level tracking, and a local notification for BP recovery. Item counts are
 * not stored here; their properties read and write GameData's item store. The constructor assigns
 * lastBpRecoverTime before bp because the bp setter uses it to schedule the recovery notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GF.Battle;
using LitJson;
using UnityEngine;

public class UserInfo
{
    /// <summary>
    /// Time to recover one battle point. It is in the same unit as GameData.GetCurrentTimeStamp,
    /// since the bp setter subtracts timestamps from multiples of it.
    /// </summary>
    public const int BP_RECOVERY_DURATION = 7200;
    public static int BP_MAX = 5;

    public string userId;
    public string name;
    int _gem = 0;
    int exp;
    public int maxTeam;
    public int maxDorm;
    public int mp;
    public int mre;
    public int ammo;
    public int part;
    public int core;  //新弹药
    public int maxGun;
    public int maxEquip;
    public int maxDevelopSlot;
    public int maxDevelopEquipSlot;
    public int maxFixSlot;
    public int level;
    public int pauseTurnChance;

    public int coin1;
    public int coin2;
    public int coin3;

    int _bp;

    public int monthlyCardExpirationGem;
    public int monthlyCardExpirationRes;
    public int lastBpRecoverTime;
    public int regTime;
    public int nextShareTime;

    public List<EquipDevelopLog> listCollectedEquipDevelopLog = new List<EquipDevelopLog>();
    public List<GunDevelopLog> listCollectedGunDevelopLog = new List<GunDevelopLog>();
    public int maxResearchSlot = 2;
    public Dictionary<string, int> dictionaryDailyStatistics = new Dictionary<string, int>();
    public Dictionary<string, int> dictionaryWeeklyStatistics = new Dictionary<string, int>();
    public Dictionary<int, GunInfo> dctGunCollect = new Dictionary<int, GunInfo>();
    public List<int> listFuCollect = new List<int>();

    public int equipCollectCount
    {
        get { return listCollectedEquipDevelopLog.Count; }
    }

    public int gunCollectCount
    {
        get { return listCollectedGunDevelopLog.Count; }
    }

    /// <summary>
    /// Spending is detected as a decrease: going from 100 to 70 adds 30 to the favor value and
    /// refreshes the favor panel if it exists. Increases only store the value.
    /// </summary>
    public int gem
    {
        get { return _gem; }
        set {
            if (value < _gem) {
                GameData.kalinaFavorInfo.currentFavorValue += _gem - value;
                if (_tBaseUIInstance<MallKalinaFavorController>.Instance) {
                    _tBaseUIInstance<MallKalinaFavorController>.Instance.OnChangeFavor(KalinaContentType.buy);
                }
            }
            _gem = value;
        }
    }

    public int capsule
    {
        get { return GameData.GetItem(ItemType.capsule); }
        set { GameData.SetItem(ItemType.capsule, value); }
    }

    /// <summary>
    /// Like the other item-backed properties here, this has no field of its own; every get and set
    /// goes to GameData.GetItem and GetItem's partner, SetItem.
    /// </summary>
    public int purchaseCoin
    {
        get { return GameData.GetItem(ItemType.purchase); }
        set { GameData.SetItem(ItemType.purchase, value); }
    }

    public int exchangeCoin
    {
        get { return GameData.GetItem(ItemType.exchange); }
        set { GameData.SetItem(ItemType.exchange, value); }
    }

    public int blackCardExchange
    {
        get { return GameData.GetItem(ItemType.skinExchange); }
        set { GameData.SetItem(ItemType.skinExchange, value); }
    }

    public int Exp
    {
        get { return exp; }
        // The level is recomputed from the new total. Level-up tracking fires only when the level
        // rose from a non-zero level, so the first assignment in the constructor, made at level 0,
        // reports nothing.
        set {
            exp = value;
            var before = level;
            level = GameData.ExpToLevel(exp);
            if (before < level && before != 0) {
                StatisticsController.Instance.SetLevel(level);
                MelvofenAndroidUserCenter.TrackAccount(level, ConnectionController.currentServer.worldId);
            }
        }
    }

    public int contract
    {
        get { return GameData.GetItem(ItemType.gunContract); }
        set { GameData.SetItem(ItemType.gunContract, value); }
    }

    public int equipContract
    {
        get { return GameData.GetItem(ItemType.equipContract); }
        set { GameData.SetItem(ItemType.equipContract, value); }
    }

    public int quickDevelop
    {
        get { return GameData.GetItem(ItemType.quickDevelop); }
        set { GameData.SetItem(ItemType.quickDevelop, value); }
    }

    public int quickReinforce
    {
        get { return GameData.GetItem(ItemType.quickReinforce); }
        set { GameData.SetItem(ItemType.quickReinforce, value); }
    }

    public int quickSkillTraining
    {
        get { return GameData.GetItem(ItemType.quickSkillTraining); }
        set { GameData.SetItem(ItemType.quickSkillTraining, value); }
    }

    public int autoBattle
    {
        get { return GameData.GetItem(ItemType.autoBattle); }
        set { GameData.SetItem(ItemType.autoBattle, value); }
    }

    public int ring
    {
        get { return GameData.GetItem(ItemType.Ring); }
        set { GameData.SetItem(ItemType.Ring, value); }
    }

    public int equipCalibration
    {
        get { return GameData.GetItem(ItemType.equipCalibration); }
        set { GameData.SetItem(ItemType.equipCalibration, value); }
    }

    public int bp
    {
        get { return _bp; }
        // Below the cap, recovery is pending. Dropping from at or above the cap restarts the
        // clock, so the notification waits the full (BP_MAX − value) × 7200. From a lower value,
        // the time already elapsed is subtracted: from 4 to 3 after 1000 elapsed gives 2 × 7200 −
        // 1000 = 13400. Reaching the cap cancels the notification.
        set {
            if (value < BP_MAX) {
                if (_bp >= BP_MAX) {
                    lastBpRecoverTime = GameData.GetCurrentTimeStamp();
                }
                if (_bp == BP_MAX) {
                    // This writes to the global GameData.userInfo, which is this object only when
                    // this instance is the one stored there.
                    GameData.userInfo.lastBpRecoverTime = GameData.GetCurrentTimeStamp();
                    NotificationController.ScheduleLocalNotification(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.模拟作战点数已恢复至上_72), (BP_MAX - value) * BP_RECOVERY_DURATION, NotificationController.NotifiType.bp);
                } else {
                    NotificationController.ScheduleLocalNotification(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.模拟作战点数已恢复至上_72), (BP_MAX - value) * BP_RECOVERY_DURATION - (GameData.GetCurrentTimeStamp() - lastBpRecoverTime), NotificationController.NotifiType.bp);
                }
            } else {
                NotificationController.CancelLocalNotification(NotificationController.NotifiType.bp);
            }
            _bp = value;
        }
    }

    // 注册至今过去的天数（包括当天注册时为0天）、
    public int DaysAfterReg
    {
        // Counts whole days up to the server's next midnight and rounds any partial day up.
        // Registering 36000 seconds before that midnight gives 0 days with a 36000 remainder, so
        // the result is 1. A gap of 100000 seconds gives 1 + 1 = 2.
        get {
            int _totalSeconds = GameData.serverTomorrowZero - regTime;
            int _remainUTCSeconds = _totalSeconds % 86400;
            int _totalDay = _totalSeconds / 86400;

            return _totalDay + (_remainUTCSeconds == 0 ? 0 : 1);
        }
    }

    public bool unlockEquipment
    {
        // True once the mission list holds a normal-type mission with campaign 3 and sub 1.
        get { return GameData.listMission.Exists(m => m.missionInfo.campaign == 3 && m.missionInfo.sub == 1 && m.missionInfo.missionType == MissionType.normal); }
    }

    public UserInfo(JsonData jsonUserInfo)
    {
        userId = (string)jsonUserInfo["user_id"];
        name = (string)jsonUserInfo["name"];

        pauseTurnChance = Convert.ToInt32((string)jsonUserInfo["pause_turn_chance"]);
        // Assigned through the property: starting from 0, a non-negative value adds no favor.
        gem = Convert.ToInt32((string)jsonUserInfo["gem"]);
        Exp = Convert.ToInt32((string)jsonUserInfo["experience"]);
        maxTeam = jsonUserInfo["maxteam"].Int;
        maxDorm = jsonUserInfo["maxdorm"].Int;

        mp = Convert.ToInt32((string)jsonUserInfo["mp"]);
        ammo = Convert.ToInt32((string)jsonUserInfo["ammo"]);
        mre = Convert.ToInt32((string)jsonUserInfo["mre"]);
        part = Convert.ToInt32((string)jsonUserInfo["part"]);
        core = Convert.ToInt32((string)jsonUserInfo["core"]);
        maxGun = Convert.ToInt32((string)jsonUserInfo["maxgun"]);
        maxEquip = Convert.ToInt32((string)jsonUserInfo["maxequip"]);

        if (jsonUserInfo.Contains("max_equip_build_slot")) {
            // The server counts build slots doubled, so 6 becomes 3. If the key is absent, the
            // count stays 0; max_build_slot below is required and halved the same way.
            maxDevelopEquipSlot = jsonUserInfo["max_equip_build_slot"].Int / 2;
        }

        maxDevelopSlot = Convert.ToInt32((string)jsonUserInfo["max_build_slot"]) / 2;

        maxFixSlot = Convert.ToInt32((string)jsonUserInfo["max_fix_slot"]);
        coin1 = Convert.ToInt32((string)jsonUserInfo["coin1"]);
        coin2 = Convert.ToInt32((string)jsonUserInfo["coin2"]);
        coin3 = Convert.ToInt32((string)jsonUserInfo["coin3"]);
        lastBpRecoverTime = Convert.ToInt32((string)jsonUserInfo["last_bp_recover_time"]);
        // Set after lastBpRecoverTime so the setter's elapsed-time computation uses the server's
        // recovery time.
        bp = Convert.ToInt32((string)jsonUserInfo["bp"]);

        monthlyCardExpirationGem = Convert.ToInt32((string)jsonUserInfo["monthlycard1_end_time"]);
        monthlyCardExpirationRes = Convert.ToInt32((string)jsonUserInfo["monthlycard2_end_time"]);
        string gunCollect = (string)jsonUserInfo["gun_collect"];
        // Leading commas are trimmed before splitting. Indexing [0] requires a non-empty string.
        // An empty or non-numeric entry makes Convert.ToInt32 throw, and a repeated ID makes
        // Dictionary.Add throw.
        if (gunCollect[0] == ',') {
            gunCollect = gunCollect.TrimStart(',');
        }
        string[] gunCollectArray = gunCollect.Split(',');
        foreach (string str in gunCollectArray) {
            int id = Convert.ToInt32(str);
            dctGunCollect.Add(id, GameData.listGunInfo.GetDataById(id));
        }

        if (jsonUserInfo.Contains("reg_time")) {
            regTime = jsonUserInfo["reg_time"].Int;
        }
    }

    /// <summary>
    /// Adds the deltas to GameData.userInfo, not necessarily to this instance; the parameters share
    /// the field names.
    /// </summary>
    public void AddUserResource(int mp, int ammo, int mre, int part)
    {
        GameData.userInfo.mp += mp;
        GameData.userInfo.mre += mre;
        GameData.userInfo.ammo += ammo;
        GameData.userInfo.part += part;
    }
}
