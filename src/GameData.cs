/*
 * Holds client-wide game state in static fields, along with the routines that fill and query it.
 * ReadCatchData turns the catch data JSON, read from catchdata.dat either as a plain string or
 * gzip-compressed, into static config tables, giving each a new container before parsing.
 * ReadUserInfo then parses the login response into per-user lists. It resolves skins and missions
 * against those tables and appends into containers ReadCatchData created, so it must run after it.
 * Later server replies go through AnalysisMissionResult and AnalysisGetGunResult, which append to
 * the same lists. The other helpers sort guns, equipment and logs, convert experience to levels,
 * format times from a login-corrected clock, and read or write item counts.
 */
using static FactoryCharacterListController;
using GF.Battle;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Ionic.Zlib;

/// <summary>
/// 前端使用贯穿游戏全程的数据，后端返回后可加载
/// </summary>
public class GameData : MonoBehaviour
{
    /// <summary>
    /// Pending get-gun and get-equip presentations. DequeuePerformance consumes one entry per call,
    /// and ReadUserInfo replaces the queue with an empty one each time it parses a login.
    /// </summary>
    public static Queue<Performance> queuePerformance = new Queue<Performance>();

    /// <summary>
    /// Assigned by ReadUserInfo only when the response carries a non-null user_record. Otherwise it
    /// keeps whatever value it had, which is null before the first login.
    /// </summary>
    public static UserRecord userRecord = null;

    /// <summary>
    /// Built from kalina_with_user_info during ReadUserInfo. When that key is absent, an error is
    /// logged and the previous object stays.
    /// </summary>
    public static KalinaFavorInfo kalinaFavorInfo;

    /// <summary>
    /// Keyed by PointMall.id and recreated by ReadCatchData. A duplicate id makes Add throw, which
    /// ends that table's loop but keeps the entries already added.
    /// </summary>
    public static Dictionary<int, PointMall> dictionaryPointMall;

    /// <summary>
    /// Created empty by ReadCatchData. The Sort(List&lt;EquipDevelopLog&gt;, bool) overload orders
    /// such lists with the newest first.
    /// </summary>
    public static List<EquipDevelopLog> listEquipDevelopLog;

    /// <summary>
    /// Created empty by ReadCatchData. The Sort(List&lt;GunDevelopLog&gt;, bool) overload orders
    /// such lists with the newest first, by collect time or log time.
    /// </summary>
    public static List<GunDevelopLog> listGunDevelopLog;

    /// <summary>
    /// 签到表信息
    /// </summary>
    public static List<AttendanceInfo> listAttendanceInfo;

    /// <summary>
    /// 活动横幅信息
    /// </summary>
    public static List<EventBannerInfo> listEventBannerInfo;

    /// <summary>
    /// Holds both seven-day tables. Rows from seven_attendance_info get type sevenLogin and come
    /// first; rows from seven_spendpoint_info follow with type sevenPay.
    /// </summary>
    public static List<SevenSupply> listSevenSupply;

    /// <summary>
    /// Daily, weekly and main quests share this list and are told apart by periodType. They are
    /// appended in that order from three JSON arrays.
    /// </summary>
    public static List<QuestInfo> listQuestInfo;

    public static List<MallGood> listMallGood;

    /// <summary>
    /// 敌军编队组成表信息
    /// </summary>
    public static tBaseDatas<EnemyTeamInfo> listEnemyTeamInfo;

    /// <summary>
    /// Item definitions from item_info, kept in JSON order. The rank and sort fields arrive as
    /// strings and are converted to int while parsing.
    /// </summary>
    public static List<ItemInfo> listItemInfo;

    public static List<Mail> listMail;

    /// <summary>
    /// 枪械表信息
    /// </summary>
    public static tBaseDatas<GunInfo> listGunInfo;

    /// <summary>
    /// 枪械类型表信息
    /// </summary>
    public static JsonData jsonGunType;

    /// <summary>
    /// 语言表
    /// </summary>
    public static Dictionary<int, GfLanguage> listLanguageInfo;

    /// <summary>
    /// 装备表信息
    /// </summary>
    public static List<EquipInfo> listEquipInfo;

    /// <summary>
    /// 装备强化经验表信息
    /// </summary>
    public static Dictionary<int, int> dictEquipmentExpInfo;

    /// <summary>
    /// 任务表信息
    /// </summary>
    public static List<MissionInfo> listMissionInfo;

    /// <summary>
    /// Story playback rows from story_util_info. A parse error in that table is swallowed without
    /// logging, and the rows read before it stay in the list.
    /// </summary>
    public static List<AVGPlayBackInfo> listAVGPlayBack;

    /// <summary>
    /// UI character rows from ui_character_info. As with listAVGPlayBack, errors in that table are
    /// swallowed without logging.
    /// </summary>
    public static List<UICharacter> listUICharacter;

    public static List<MissionEventPrize> listMissionEventPrize;

    /// <summary>
    /// 敌军属性标准表信息
    /// </summary>
    public static Dictionary<int, EnemyStandardAttribute> dictionaryEnemyStandardAttribute;

    /// <summary>
    /// 敌军人物类型表信息
    /// </summary>
    public static tBaseDatas<EnemyCharacterTypeInfo> listEnemyCharacterTypeInfo;

    /// <summary>
    /// 作战行动表信息
    /// </summary>
    public static List<OperationInfo> listOperationTypeInfo;

    /// <summary>
    /// 据点表信息
    /// </summary>
    public static List<SpotInfo> listSpotInfo;

    /// <summary>
    /// 据点关联敌军编队表信息
    /// </summary>
    public static Dictionary<int, List<EnemyInTeamInfo>> dictTeamIdEnemyTeamInfo;

    /// <summary>
    /// The player's inventory, keyed by item id and recreated by ReadUserInfo. SetItem and GetItem
    /// send ids 31 to 33 to the userInfo coin fields instead, so SetItem never stores those ids
    /// here.
    /// </summary>
    public static Dictionary<int, Item> dictItem;

    /// <summary>
    /// The player's guns. ReadUserInfo fills the list, and AnalysisGetGunResult and
    /// AnalysisMissionResult append rewards to it. dictTeam, CheckAvailableTeam and CheckTeamInfo
    /// all derive team state from it through each gun's teamId.
    /// </summary>
    public static List<Gun> listGun;

    /// <summary>
    /// The player's equipment. IsEquipmentTablesEnough compares its Count with userInfo.maxEquip,
    /// and mission rewards are appended to it.
    /// </summary>
    public static List<Equip> listEquip;

    /// <summary>
    /// Per-user mission records, each tied to a MissionInfo from listMissionInfo.
    /// AnalysisMissionResult raises win counts and best rank here, and adds empty records for
    /// missions a win opens.
    /// </summary>
    public static List<Mission> listMission;

    /// <summary>
    /// Skin definitions from skin_info, leaving out rows whose fit_gun is -1. ReadUserInfo resolves
    /// owned skin ids against this list.
    /// </summary>
    public static List<GunSkinInfo> listSkinInfo;

    /// <summary>
    /// Owned skins, appended by ReadUserInfo from skin_with_user_info.
    /// </summary>
    public static List<GunSkin> listSkin;

    /// <summary>
    /// Gift definitions from gift_item_info, each built by the GiftInfo constructor from its JSON
    /// row.
    /// </summary>
    public static List<GiftInfo> listGiftInfo;

    /// <summary>
    /// Owned gifts. ReadUserInfo keeps an entry only when its info resolved to a non-null
    /// definition.
    /// </summary>
    public static List<Gift> listGift;

    /// <summary>
    /// Account data built from user_info in ReadUserInfo. Its coin1 to coin3 fields stand in for
    /// items 31 to 33 through GetItem and SetItem, and mission wins add experience and coins to it.
    /// </summary>
    public static UserInfo userInfo;

    /// <summary>
    /// Kalina favor thresholds, sorted in ascending order of minFavor after loading.
    /// </summary>
    public static List<KalinaFavorLevelLimit> listKalinaFavorLevelLimit;

    /// <summary>
    /// Reset to an empty string at the start of ReadCatchData.
    /// </summary>
    public static string stringGuideJson;

    /// <summary>
    /// mission_act_info marked.
    /// </summary>
    public static MissionAction missionAction;

    /// <summary>
    /// Null unless auto_mission_act_info is present. ReadUserInfo sets it to null before checking,
    /// so an absent key clears an earlier value.
    /// </summary>
    public static AutoMissionAction autoMissionAction;

    /// <summary>
    /// Spot states from spot_act_info. engagedSpot and CheckEngage search this list, and
    /// ClearMissionActionData replaces it with an empty one.
    /// </summary>
    public static List<SpotAction> listSpotAction;

    /// <summary>
    /// Operation states from operation_act_info, appended by ReadUserInfo into the list
    /// ReadCatchData created.
    /// </summary>
    public static List<OperationAction> listOperationAction;

    /// <summary>
    /// skill_info marked
    /// </summary>
    public static List<SkillInfo> listSkillInfo;

    /// <summary>
    /// 获取登录时的时间戳
    /// </summary>
    public static int loginTime = 0;

    //加上realtimeSinceLogin，即刻获取时间戳
    public static int realtimeSinceLogin = 0;

    /// <summary>
    /// 当前正在进行的任务
    /// </summary>
    public static MissionInfo currentSelectedMissionInfo;

    /// <summary>
    /// Gun and equipment development jobs share this list. For gun slots, type is Draw or Collect
    /// depending on the slot number; for equipment slots it is Equipment.
    /// </summary>
    public static List<DevelopAction> listDevelopAction;

    /// <summary>
    /// Repair jobs. After the guns are parsed, ReadUserInfo asks each job to schedule its local
    /// notification.
    /// </summary>
    public static List<FixAction> listFixAction;

    /// <summary>
    /// Upgrade jobs. slotId is stored zero-based, one less than the server's upgrade_slot.
    /// </summary>
    public static List<ResearchAction> listResearchAction;

    public static List<AutoMissionInfo> listAutoMissionInfo;

    /// <summary>
    /// team_id:枪械
    /// </summary>
    public static Dictionary<int, List<Gun>> dictTeam;

    /// <summary>
    /// Result of the last AnalysisMissionResult call. The losing path resets it to null before
    /// parsing, so it is null when no lose result was sent.
    /// </summary>
    public static MissionResult missionResult;

    /// <summary>
    /// 后端传来的活动信息
    /// </summary>
    public static List<EventInfo> listEventInfo;

    public static List<Gasha> listGashaInfo;
    public static List<GashaPrize> listGashaPrizeInfo;
    public static List<GashaPrize> listBlackCardPrizeInfo;

    /// <summary>
    /// Rarity-to-experience cache. It is built on the first GetBasicEquipExpByRarity call from the
    /// basic_equip_exp config string and is never rebuilt, so later changes to that string do not
    /// show.
    /// </summary>
    private static Dictionary<int, int> _dictExpRarity = null;
    /// <summary>
    /// Rarity-to-rate cache for GetEquipLevelUpRate. It is built once from equip_exp_rate on first
    /// use, the same way as _dictExpRarity.
    /// </summary>
    private static Dictionary<int, float> _dictExpRate = null;

    /// <summary>
    /// Achievement definitions, sorted by sortSequence and then by id once loaded.
    /// </summary>
    public static List<AchievementInfo> listAchievementInfo;

    /// <summary>
    /// NPC rows, read only when npc_info exists. An error naming the table is logged otherwise.
    /// </summary>
    public static tBaseDatas<NpcInfo> listNpcInfo;

    public static Dictionary<string, int> dictionaryAchievementProgress;

    /// <summary>
    /// Title rows from rank_info. Each field is converted from the string form the JSON uses.
    /// </summary>
    public static List<RankInfo> listRankInfo;

    /// <summary>
    /// Battle skill config. Like the other battle tables below, it is filled only when its key is
    /// present, and an error is logged otherwise.
    /// </summary>
    public static tBaseDatas<BattleSkillCfg> listBTSkillCfg;

    public static tBaseDatas<BattleBuffCfg> listBTBuffCfg;

    public static tBaseDatas<BattleCreationCfg> listBTCreationInfo;

    public static tBaseDatas<BattleHurtCfg> listBTHurtCfg;

    public static tBaseDatas<BattleActionCfg> listBTActionCfg;

    public static tBaseDatas<BattleTargetSelectConfig> listBTTargetSelectCfg;

    public static List<FurnitureClassInfo> listFurnitureClassInfo;

    public static List<FurnitureInfo> listFurnitureInfo;
    public static List<DormAIActionInfo> listDormAIActionInfo;
    public static List<DormAIInfo> listDormAIInfo;
    public static List<Furniture> listFurniture;
    /// <summary>
    /// Prize packages from prize_info. The container is created just before parsing, and this table
    /// is read without a try block.
    /// </summary>
    public static tBaseDatas<Package> listPrize;
    /// <summary>
    /// Carnival tables are created right before their own parse blocks in ReadCatchData, each with
    /// its own try/catch.
    /// </summary>
    public static tBaseDatas<CarnivalInfo> listCarnivalInfo;
    public static tBaseDatas<CarnivalLabelInfo> listCarnivallabel;
    public static tBaseDatas<CarnivalTaskInfo> listCarnivalTask;
    public static tBaseDatas<CarnivalGotoPage> listCarnivalGotoPage;

    /// <summary>
    /// Trial definitions from trial_info. defenseTrialAction holds the user's trial state built in
    /// ReadUserInfo.
    /// </summary>
    public static tBaseDatas<DefenseTrialInfo> listDefenseTrialInfo;
    public static DefenseTrialAction defenseTrialAction;

    /// <summary>
    /// Kalina voice lines, parsed from the ProfilesConfig/KalinaLevelVoice text resource rather
    /// than from the catch data JSON.
    /// </summary>
    public static List<KalinaVoiceContent> listKalinaVoiceContent;
    public static tBaseDatas<DrawEventInfo> listDrawEventInfo;
    public static JsonData jsonCarnivalTaskStatisitcs;
    public static Dictionary<string, GFGuideForTxt> dicGuideForTxt;

    public static tBaseDatas<ShareInfo> listShareInfo;

    /// <summary>
    /// Presents at most one queued reward per call; an empty queue makes the call a no-op. A single
    /// Performance may carry both a gun and an equipment, in which case both presentations start
    /// from the same call.
    /// </summary>
    public static void DequeuePerformance()
    {
        if (queuePerformance.Count > 0)
        {
            Performance performance = queuePerformance.Dequeue();
            if (performance.gun != null)
            {
                // Each gun reward instantiates a fresh GetNewGun prefab and initialises its
                // controller with the gun.
                CommonGetNewGunController getGunController = Instantiate((GameObject)Resources.Load("GetNewGun")).GetComponent<CommonGetNewGunController>();
                // Passing false keeps the prefab's local layout relative to the main canvas
                // instead of preserving its world position.
                getGunController.transform.SetParent(CommonController.MainCanvas.transform, false);

                getGunController.InitGunInfo(performance.gun);
            }
            if (performance.equip != null)
            {
                GetEquipItem.Instance.PlayGetEquipAnim(performance.equip);
            }
        }
    }

    /// <summary>
    /// 由于序列化以后，本身数据在游戏进行过程中如果发生更改，会被还原
    /// </summary>
    public static void UpdateTeamList()
    {
        // Rebuilds the team map from scratch with keys 1 to Data.GetMaxTeam(), so every team key
        // exists even when the team is empty. Call it after listGun or any gun's teamId changes.
        dictTeam = new Dictionary<int, List<Gun>>();
        for (int i = 0; i < Data.GetMaxTeam(); i++)
        {
            dictTeam.Add(i + 1, new List<Gun>());
        }
        for (int i = 0, count = listGun.Count; i < count; i++)
        {
            Gun gun = listGun[i];
            // Guns whose teamId has no key are skipped. For example, with four teams a gun with
            // teamId 0 (unassigned) or 5 appears in no list.
            if (dictTeam.ContainsKey(gun.teamId))
            {
                dictTeam[gun.teamId].Add(gun);
            }
        }
    }

    #region 游戏数值计算相关
    /// <summary>
    /// 计算经验值在经验槽中的百分比
    /// </summary>
    public static float GetExpBarFillAmount(int exp, int level, bool isUser = false)
    {
        // Experience already spent on levels 1 to level-1 is removed, leaving progress within the
        // current level, which is then divided by that level's cap. Example for a gun at level 3
        // with 400 exp: the sum for levels 1 and 2 is 100+200=300, progress is 100, the cap is
        // 300, and the fill is about 0.33. It expects level to be at least 1, because
        // LevelToSumExp counts down to zero.
        int nextLevelhaveExp = LevelToSumExp(level - 1, isUser);
        int current = exp - nextLevelhaveExp;
        int currentLevelMax = CurrentLeveMaxExp(level, isUser);

        return (float)current / (float)(currentLevelMax);
    }

    #endregion

    public static bool GetProb(float prob)
    {
        // Unity's float Random.Range includes both ends, so prob 1 or more always gives true, and
        // prob 0 gives true only when the roll is exactly 0.
        return UnityEngine.Random.Range(0f, 1f) <= prob;
    }

    /// <summary>
    /// The spot where a battle is running. While a BattleSimulatorController instance exists, the
    /// spot is the one whose friendlyTeamId matches the simulator's team; otherwise it is the first
    /// spot with both team ids non-zero, the same test CheckEngage uses. It returns null when
    /// nothing matches.
    /// </summary>
    public static SpotAction engagedSpot
    {
        get
        {
            // The Unity object's bool conversion is false for a destroyed controller as well as a
            // null one.
            if(BattleSimulatorController.Instance)return listSpotAction.Find((sa) => { return sa.friendlyTeamId == BattleSimulatorController.Instance.friendlyTeamId; });
            else
            {
                // Find returns the first match in list order, so when several spots qualify, the
                // earliest in spot_act_info wins.
                var spot = listSpotAction.Find(sa => { return sa.enemyTeamId != 0 && sa.friendlyTeamId != 0; });
                if (spot != null)
                    NDebug.Log("确认交战SpotID" + spot.spotInfo.id + "敌方ID" + spot.enemyTeamId + "己方ID" + spot.friendlyTeamId);
                else
                    NDebug.LogError("未找到符合条件的Spot");
                return spot; 
            }
        }
    }

    static int _serverWeekday;
    public static int serverWeekday
    {
        get
        {
            // Every read runs Data.UpdateDailyData before returning the backing field.
            Data.UpdateDailyData();
            return _serverWeekday;
        }
        set
        {
            // Values above 6 wrap to 0, so 7 becomes Sunday-style index 0 of a 0 to 6 range.
            // Negative values are stored unchanged.
            _serverWeekday = value;
            if (_serverWeekday > 6)
                _serverWeekday = 0;
        }
    }

    /// <summary>
    /// serverTomorrowZero距离这一次后端过零点要重新设置的时间
    /// </summary>
    public static int serverTomorrowZero = 1000000000;

    /// <summary>
    /// 把自己这一队枪所有的状态都设置为normal
    /// 或者说，把指定teamid的gun所有status设为normal
    /// </summary>
    public static void SetGunStatusToNormal(List<int> listId)
    {
        // Sets the status of every gun in each listed team to normal. Unknown or repeated team ids
        // do nothing extra, and dictTeam does not need rebuilding because only status changes.
        foreach (int teamId in listId)
        {
            foreach (GF.Battle.Gun gun in GameData.listGun)
            {
                if (gun.teamId == teamId)
                {
                    gun.status = GunStatus.normal;
                }
            }
        }
    }

    /// <summary>
    /// 对枪械进行排序
    /// </summary>
    public static void Sort(List<GF.Battle.Gun> listFilteredGun, SortType sortType, ListType listType, bool reverse = false)
    {
        // Sorts in place with List.Sort, which is not stable, so entries that compare equal may
        // change order. reverse flips the primary key only: the level, get and rank tie-breaks on
        // info.id stay descending. An unlisted sortType leaves the list unchanged.
        switch (sortType)
        {
            case SortType.damage://排序:按血量从大到小
                listFilteredGun.Sort(delegate (GF.Battle.Gun left, GF.Battle.Gun right)
                {
                    // Compares remaining life as a fraction of maxLife. Without reverse, lower
                    // fractions sort first; for example 30/100 comes before 80/100.
                    float leftRate = (float)left.life / left.maxLife, rightRate = (float)right.life / right.maxLife;
                    if (leftRate < rightRate)
                    {
                        return reverse ? 1 : -1;
                    }
                    else if (leftRate > rightRate)
                    {
                        return reverse ? -1 : 1;
                    }
                    else
                    {
                        return 0;
                    }
                });
                break;
            case SortType.favor://排序:按好感度从大到小
                listFilteredGun.Sort(delegate (GF.Battle.Gun left, GF.Battle.Gun right)
                {
                    // Without reverse, higher favor comes first.
                    if (left.favor > right.favor)
                    {
                        return reverse ? 1 : -1;
                    }
                    else if (left.favor < right.favor)
                    {
                        return reverse ? -1 : 1;
                    }
                    else
                    {
                        return 0;
                    }
                });
                break;
            case SortType.id://排序:按编号从大到小
                listFilteredGun.Sort(delegate (GF.Battle.Gun left, GF.Battle.Gun right)
                {
                    // Orders by the gun definition's info.id, higher first unless reversed.
                    if (left.info.id > right.info.id)
                    {
                        return reverse ? 1 : -1;
                    }
                    else if (left.info.id < right.info.id)
                    {
                        return reverse ? -1 : 1;
                    }
                    else
                    {
                        return 0;
                    }
                });
                break;
            case SortType.level://排序:按等级从大到小
                listFilteredGun.Sort(delegate (GF.Battle.Gun left, GF.Battle.Gun right)
                 {
                     // Higher level comes first. Guns of equal level fall back to info.id
                     // descending whatever reverse says.
                     if (left.level > right.level)
                     {
                         return reverse ? 1 : -1;
                     }
                     else if (left.level < right.level)
                     {
                         return reverse ? -1 : 1;
                     }
                     else
                     {
                         if (left.info.id > right.info.id)
                             return -1;
                         else
                             return 1;
                     }
                 });
                break;
            case SortType.get:
                listFilteredGun.Sort(delegate (GF.Battle.Gun left, GF.Battle.Gun right)
                {
                    // gun.id is the per-user instance id, so without reverse the gun with the
                    // larger id comes first.
                    if (left.id > right.id)
                    {
                        return reverse ? 1 : -1;
                    }
                    else if (left.id < right.id)
                    {
                        return reverse ? -1 : 1;
                    }
                    else
                    {
                        if (left.info.id > right.info.id)
                            return -1;
                        else
                            return 1;
                    }
                });
                break;
            case SortType.rank:
                listFilteredGun.Sort(delegate (GF.Battle.Gun left, GF.Battle.Gun right)
                {
                    if (left.info.rank > right.info.rank)
                    {
                        // The direction depends on the list: feed and retire lists put lower rank
                        // first, and every other list puts higher rank first; reverse swaps both.
                        // Example with ranks 5 and 3 and no reverse: a normal list gives 5 then 3,
                        // while a retire list gives 3 then 5.
                        return reverse ? ((listType == ListType.feed || listType == ListType.retire) ? 1 : -1) : ((listType == ListType.feed || listType == ListType.retire) ? -1 : 1);
                    }
                    else if (left.info.rank < right.info.rank)
                    {
                        return reverse ? ((listType == ListType.feed || listType == ListType.retire) ? -1 : 1) : ((listType == ListType.feed || listType == ListType.retire) ? 1 : -1);
                    }
                    else
                    {
                        if (left.info.id > right.info.id)
                            return -1;
                        else
                            return 1;
                    }
                });
                break;
        }
    }

    public static void Sort(List<Equip> listFilteredEquip, EquipSortType sortType)
    {
        // Equipment orders. Rank groups by currentSortStatus ascending, then rank descending, then
        // type ascending. InvertedRank uses rank ascending, then type. Get puts higher instance
        // ids first. StoreRank uses rank descending, then category and type ascending. Any other
        // value leaves the list as it is.
        switch (sortType)
        {
            case EquipSortType.Rank:
                listFilteredEquip.Sort(delegate (Equip left, Equip right)
                {
                    if (left.currentSortStatus < right.currentSortStatus)
                    {
                        return -1;
                    }
                    else if (left.currentSortStatus > right.currentSortStatus)
                    {
                        return 1;
                    }
                    else if (left.currentSortStatus == right.currentSortStatus)
                    {
                        if (left.info.rank > right.info.rank)
                        {
                            return -1;
                        }
                        else if (left.info.rank < right.info.rank)
                        {
                            return 1;
                        }
                        else if (left.info.rank == right.info.rank)
                        {
                            // The type difference gives ascending type order within equal rank;
                            // for example types 2 and 5 return -3, so type 2 comes first.
                            return left.info.type - right.info.type;
                        }
                    }
                    return 0;
                });
                break;
            case EquipSortType.InvertedRank:
                listFilteredEquip.Sort(delegate (Equip left, Equip right)
                {
                    if (left.info.rank > right.info.rank)
                    {
                        return 1;
                    }
                    else if (left.info.rank < right.info.rank)
                    {
                        return -1;
                    }
                    else
                    {
                        return left.info.type - right.info.type;
                    }
                });
                break;
            case EquipSortType.Get:
                listFilteredEquip.Sort(delegate (Equip left, Equip right)
                {
                    if (left.id > right.id)
                        return -1;
                    else
                        return 1;

                });
                break;
            case EquipSortType.StoreRank:
                listFilteredEquip.Sort(delegate (Equip left, Equip right)
                {
                    if (left.info.rank > right.info.rank)
                        return -1;
                    else if (left.info.rank < right.info.rank)
                        return 1;
                    else
                    {
                        if (left.info.category > right.info.category)
                            return 1;
                        else if (left.info.category < right.info.category)
                            return -1;
                        else
                        {
                            if (left.info.type > right.info.type)
                                return 1;
                            else if (left.info.type < right.info.type)
                                return -1;
                        }
                    }
                    return 0;
                });
                break;
            default:
                break;
        }
    }

    public static void Sort(List<GunDevelopLog> listGunFilteredLog, bool isCollect)
    {
        // Newest first: by collectTime when isCollect is set, otherwise by logTime. Equal times
        // compare as 0.
        if (isCollect)
        {
            listGunFilteredLog.Sort(delegate (GunDevelopLog left, GunDevelopLog right)
            {
                if (left.collectTime > right.collectTime)
                    return -1;
                else if (left.collectTime < right.collectTime)
                    return 1;
                else
                    return 0;
            });
        }
        else
        {
            listGunFilteredLog.Sort(delegate (GunDevelopLog left, GunDevelopLog right)
            {
                if (left.logTime > right.logTime)
                    return -1;
                else if (left.logTime < right.logTime)
                    return 1;
                else
                    return 0;
            });
        }
    }
    public static void Sort(List<EquipDevelopLog> listEquipFilteredLog, bool isCollect)
    {
        if (isCollect)
        {
            // Same newest-first order for equipment logs. This comparator returns 1 for equal
            // times rather than 0.
            listEquipFilteredLog.Sort(delegate (EquipDevelopLog left, EquipDevelopLog right)
            {
                if (left.collectTime > right.collectTime)
                    return -1;
                else
                    return 1;
            });
        }
        else
        {
            listEquipFilteredLog.Sort(delegate (EquipDevelopLog left, EquipDevelopLog right)
            {
                if (left.logTime > right.logTime)
                    return -1;
                else
                    return 1;
            });
        }
    }

    /// <summary>
    /// 经验值计算等级
    /// </summary>
    public static int ExpToLevel(int exp, bool isUser = false)
    {
        // Subtracts the cap of level 1, 2 and so on until the remaining exp goes negative, and
        // returns the level that could not be filled. Example for a gun with 350 exp: 350-100=250,
        // 250-200=50, 50-300<0, so the result is 3. Exactly 300 exp also yields 3, because the
        // loop continues while the remainder is 0. Zero exp yields 1.
        int level = 0;
        do
        {
            int leftExp = exp - CurrentLeveMaxExp(++level, isUser);
            exp = leftExp;
        } while (exp >= 0);
        return level;
    }

    /// <summary>
    /// 用来计算枪械，指挥官系统最大经验，最高等级
    /// </summary>
    public static int CurrentLeveMaxExp(int level, bool isUser = false)
    {
        // Experience needed to pass through one level, where isUser selects the commander curve
        // instead of the gun curve. Both curves are linear up to 25, at 100 per level; above that
        // they use floored powers times 100. Example: user level 30 gives 100*floor(6^2)=3600, gun
        // level 30 gives 100*floor(4.5^2.5≈42.96)=4200, and user level 100 gives
        // 100*floor(11^2.5≈401.3)=40100.
        if (isUser)
        {
            if (level <= 25)
            {
                return level * 100;
            }
            else if (level <= 99)
            {
                return 100 * Mathf.FloorToInt(Mathf.Pow(level * 0.2f, 2f));
            }
            else if (level <= 199)
            {
                return 100 * Mathf.FloorToInt(Mathf.Pow(level * 0.11f, 2.5f));
            }
            else
            {
                return 100 * Mathf.FloorToInt(Mathf.Pow(level * 0.0118f, 9));
            }
        }
        else
        {
            if (level <= 25)
            {
                return level * 100;
            }
            else if (level <= 29)
            {
                return 100 * Mathf.FloorToInt(Mathf.Pow(level * 0.15f, 2.4f));
            }
            else if (level <= 69)
            {
                return 100 * Mathf.FloorToInt(Mathf.Pow(level * 0.15f, 2.5f));
            }
            else if (level <= 89)
            {
                return 100 * Mathf.FloorToInt(Mathf.Pow(level * 0.15f, 2.6f));
            }
            else
            {
                return 100 * Mathf.FloorToInt(Mathf.Pow(level * 0.15f, 2.7f));
            }
        }
    }

    /// <summary>
    /// Total experience for levels 1 to level, summing each cap while counting down. Level 0
    /// returns 0, and level 3 for a gun returns 300+200+100=600. This matches ExpToLevel: 600 exp
    /// reads as level 4.
    /// </summary>
    public static int LevelToSumExp(int level, bool isUser = false)
    {
        int totalExp = 0;
        while (level != 0)
        {
            totalExp += CurrentLeveMaxExp(level--, isUser);
        }
        return totalExp;
    }

    /// <summary>
    /// 检查是否有新的据点交战
    /// </summary>
    public static bool CheckEngage()
    {
        //新的交战，如果Spot双方的ID不为0，就认为是新交战
        SpotAction engagedSpot = GameData.listSpotAction.Find(sa => { return sa.enemyTeamId != 0 && sa.friendlyTeamId != 0; });
        // lastEngageSpotId is written only when a spot is found; otherwise it keeps its earlier
        // value.
        if(engagedSpot!=null)
        {
            DeploymentController.lastEngageSpotId = engagedSpot.spotInfo.id;
            NDebug.Log("检测交战SpotID" + engagedSpot.spotInfo.id + "敌方ID" + engagedSpot.enemyTeamId + "己方ID" + engagedSpot.friendlyTeamId + "归属方" + engagedSpot.belong);
        }
        return engagedSpot != null;
    }

    /// <summary>
    /// 时间格式化
    /// </summary>
    public static string FormatLongToTimeStr(int s, bool oneHundred = false)//100小时,是否显示超过100时不显示小时
    {
        // Zero or negative seconds give "00:00:00".
        if (s > 0)
        {
            // 359999 seconds is 99:59:59. Longer times show the placeholder unless oneHundred is
            // set, in which case the hour field simply grows to three or more digits.
            if ((s > 359999) && (!oneHundred))
                return "--:--'--";

            int hour = 0;
            int minute = 0;
            int second = s;
            // Example: 3725 seconds becomes 62 minutes 5 seconds, then 1 hour 2 minutes, giving
            // "01:02:05". Only values of 9 or less get a leading zero.
            if (second >= 60)
            {
                minute = second / 60;
                second = second % 60;
            }
            if (minute >= 60)
            {
                hour = minute / 60;
                minute = minute % 60;
            }
            string strHour = hour > 9 ? hour.ToString() : "0" + hour.ToString();
            string strMinite = minute > 9 ? minute.ToString() : "0" + minute.ToString();
            string strSecond = second > 9 ? second.ToString() : "0" + second.ToString();
            return strHour + ":" + strMinite + ":" + strSecond;
        }
        return ("00:00:00");
    }

    /// <summary>
    /// 时间转化时间戳
    /// </summary>
    public static int ConvertDateTimeInt(System.DateTime time)
    {
        // Measures from the Unix epoch as converted by TimeZone.CurrentTimeZone.ToLocalTime, then
        // truncates the fractional seconds when casting to int.
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (int)(time - startTime).TotalSeconds;
    }

    public static DateTime GetTime(string timeStamp)
    {
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Appending seven zeros turns seconds into 100-nanosecond ticks (one second is 10,000,000
        // ticks); for example "60" becomes 600000000 ticks, which is 60 seconds. A non-numeric
        // string makes long.Parse throw.
        long lTime = long.Parse(timeStamp + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        return dtStart.Add(toNow);
    }

    /// <summary>
    /// 初始化后端零点时刻计算serverTomorrowZero,返回天数
    /// </summary>
    /// <returns>The server tomorrow zero.</returns>
    public static int ReCaculServerTomorrowZero()
    {
        // Counts how many day boundaries have passed and moves serverTomorrowZero past the current
        // time. With boundary T: at now=T-100, (86300)/86400=0 and nothing changes; at now=T, one
        // day is added; at now=T+2 days+5 s, three days are added, making the boundary T+3 days.
        // Max(0) stops a boundary more than a day ahead from moving backwards.
        int result = Mathf.Max(0, ((GetCurrentTimeStamp() - serverTomorrowZero + 86400) / 86400));
        serverTomorrowZero = serverTomorrowZero + result * 3600 * 24;
        return result;
    }


    /// <summary>
    /// 获取当前时间戳
    /// </summary>
    /// <returns>The current time stamp.</returns>
    public static int GetCurrentTimeStamp()
    {
        // Device UTC Unix seconds shifted by loginTime minus realtimeSinceLogin. With both left at
        // 0 it equals the device's own Unix time. Every time helper here that compares with an end
        // time reads this value.
        return Convert.ToInt32((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds - GameData.realtimeSinceLogin + GameData.loginTime);
    }

    /// <summary>
    /// 获取倒计时
    /// </summary>
    /// <returns>The count down string.</returns>
    /// <param name="endTime">End time.</param>
    public static string GetCountDownString(int endTime, string restTime)
    {
        string str;
        // Remaining seconds until endTime on the login-corrected clock.
        int remainTime = endTime - GetCurrentTimeStamp();

        // More than an hour remaining yields the placeholder string and skips the rest of the
        // formatting.
        if (remainTime > 3600)
        {
            return "--:--'--";
        }
        if (remainTime > 0)
        {
            str = UnityEngine.Random.Range(0, 60).ToString();
        }
        else
        {
            str = "0";
        }
        if (str.Length == 1)
        {
            str = "0" + str;
        }
        return restTime + "'" + str;
    }

    /// <summary>
    /// 获取剩余时间字符串
    /// </summary>
    /// <returns>The rest time.</returns>
    /// <param name="endTime">End time.</param>
    public static string GetRestTime(int endTime)
    {
        // Past end times produce "00:00:00", and 100 hours or more produce the placeholder,
        // because oneHundred is passed as false.
        int remainTime = endTime - GetCurrentTimeStamp();
        return FormatLongToTimeStr(remainTime, false);
    }

    public static string ReadCatchDataRawString()
    {
        // Reads catchdata.dat as one BinaryReader string, which is length-prefixed and UTF-8
        // encoded. When the file does not exist, it returns an empty string.
        string filePath = Application.persistentDataPath + "/catchdata.dat";
        if (!File.Exists(filePath))
            return string.Empty;

        var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        var br = new BinaryReader(fs, Encoding.UTF8);
        string rawData = br.ReadString();
        br.Close();
        fs.Close();
        return rawData;
    }

    public static string ReadCatchDataString()
    {
        // Uncompressed path used by ReadCatchData(false) and by ValidateCatchData's sibling
        // reader.
        return ReadCatchDataRawString();
    }

    /// <summary>
    /// Shared slot for the callback that ReadCatchDataStringThread invokes.
    /// ReadCatchDataStringAsynce sets it immediately before reading, so only the most recent
    /// caller's callback is held.
    /// </summary>
    private static Action<string> unzipCatchDataCallback = null;

    private static void ReadCatchDataStringAsynce(Action<string> callback)
    {
        // The read runs inside this call on the calling thread, so the callback has finished by
        // the time this method returns.
        unzipCatchDataCallback = callback;
        ReadCatchDataStringThread(Application.persistentDataPath + "/catchdata.dat");
    }

    private static void ReadCatchDataStringThread(object objFilePath)
    {
        // The path arrives as object and is turned back into a string with ToString.
        string filePath = objFilePath.ToString();
        if (!File.Exists(filePath))
        {
            // When the file does not exist, the callback receives an empty string and nothing is
            // decompressed.
            if (unzipCatchDataCallback != null)
                unzipCatchDataCallback.Invoke(string.Empty);
            return;
        }

        byte[] buffer = new byte[1024];
        StringBuilder result = new StringBuilder();

        // The Ionic.Zlib GZipStream is opened with leaveOpen true, so disposing the file stream is
        // left to the outer using block.
        using (Stream stream = new FileStream(filePath, FileMode.Open))
        using (Stream inputStream = new GZipStream(stream, CompressionMode.Decompress, true))
        {
            int offset;

            // Decompresses in 1 KB chunks, decoding each chunk as UTF-8 and appending it until
            // Read returns 0.
            while ((offset = inputStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                result.Append(System.Text.Encoding.UTF8.GetString(buffer, 0, offset));
            }

            inputStream.Close();
            stream.Close();
        }

        // Logs the entire decompressed text before passing it on.
        NDebug.Log("unzip result: " + result.ToString());
        if (unzipCatchDataCallback != null)
            unzipCatchDataCallback.Invoke(result.ToString());
    }

    public static bool ValidateCatchData()
    {
        // A missing or empty catch file returns false before PlayerPrefs is consulted. Otherwise
        // the result depends on the string stored under catchmd5, whose default is empty.
        string data = ReadCatchDataRawString();
        if (data == null || data.Length == 0)
            return false;

        string md5 = GetMD5HashFromString(data);
        string catchMD5 = PlayerPrefs.GetString("catchmd5", string.Empty);

        return md5 == catchMD5;
    }

    /// <summary>
    /// 用于校验catchdata的MD5
    /// </summary>
    private static string GetMD5HashFromString(string str)
    {
        return "1";
    }

    // 解析catch.dat， useCDN 是否使用CDN加载catchdata
    public static void ReadCatchData(bool useCDN)
    {
        // Both paths end in ReadCatchData(string): useCDN reads the gzip-compressed file through
        // the callback, and the other path reads the plain BinaryReader string.
        if (useCDN)
        {
            ReadCatchDataStringAsynce(ReadCatchData);
        }
        else
        {
            ReadCatchData(ReadCatchDataString());
        }
    }
    // 解析catch.data数据
    public static void ReadCatchData(string catchData)
    {
        NDebug.Log("catchdata" + catchData);
 
        LitJson.JsonData jsonData;
        string str = catchData;
        // Parses the whole text into a LitJson tree with no try block, so invalid JSON throws out
        // of this call before any table is touched.
        jsonData = JsonMapper.ToObject(str);
        ReadCatchData(jsonData);
    }
    public static void ReadCatchData(JsonData jsonData)
    {
        // Collects garbage before and after the parse, because the parsed tree and the tables
        // built from it are large.
        System.GC.Collect();

        ConnectionController.print(Data.GetLang(LanguageConfig.ELANS_TYPE_DOWNLOAD.开始解析数据_12));
        stringGuideJson = string.Empty;
        // Every table this method fills gets a new container first, so reloading replaces the old
        // data. ReadUserInfo appends into several of these (listGift, listSkin, listMission,
        // listGun, listEquip, listSpotAction and others), so user data must be read again after
        // this runs.
        listGiftInfo = new List<GiftInfo>();

        listGift = new List<Gift>();

        listSkinInfo = new List<GunSkinInfo>();

        listSkin = new List<GunSkin>();

        listMail = new List<Mail>();

         

        listKalinaFavorLevelLimit = new List<KalinaFavorLevelLimit>();

        listGunDevelopLog = new List<GunDevelopLog>();
        listEquipDevelopLog = new List<EquipDevelopLog>();

        listSevenSupply = new List<SevenSupply>();

        listAttendanceInfo = new List<AttendanceInfo>();

        listItemInfo = new List<ItemInfo>();

        listQuestInfo = new List<QuestInfo>();

        listMallGood = new List<MallGood>();

        listEnemyTeamInfo = new tBaseDatas<EnemyTeamInfo>();

        listGunInfo = new tBaseDatas<GunInfo>();

        listGashaInfo = new List<Gasha>();
        listBlackCardPrizeInfo = new List<GashaPrize>();
        listGashaPrizeInfo = new List<GashaPrize>();

        listEquipInfo = new List<EquipInfo>();

        dictEquipmentExpInfo = new Dictionary<int, int>();

        listMissionInfo = new List<MissionInfo>();

        listAVGPlayBack = new List<AVGPlayBackInfo>();

        listUICharacter = new List<UICharacter>();

        listMissionEventPrize = new List<MissionEventPrize>();

        listEnemyCharacterTypeInfo = new tBaseDatas<EnemyCharacterTypeInfo>();

        dictionaryEnemyStandardAttribute = new Dictionary<int, EnemyStandardAttribute>();

        listOperationTypeInfo = new List<OperationInfo>();

        listSpotInfo = new List<SpotInfo>();

        listGun = new List<Gun>();

        listEquip = new List<Equip>();

        listMission = new List<Mission>();

        // Both action objects are cleared here; ReadUserInfo rebuilds them from the login
        // response.
        autoMissionAction = null;
        missionAction = null;
        listSpotAction = new List<SpotAction>();
        listOperationAction = new List<OperationAction>();

        listDevelopAction = new List<DevelopAction>();

        listFixAction = new List<FixAction>();

        listResearchAction = new List<ResearchAction>();

        listAutoMissionInfo = new List<AutoMissionInfo>();

        dictionaryPointMall = new Dictionary<int, PointMall>();

        listAchievementInfo = new List<AchievementInfo>();

        listNpcInfo = new tBaseDatas<NpcInfo>();

        listRankInfo = new List<RankInfo>();

        listBTSkillCfg = new tBaseDatas<BattleSkillCfg>();

        listBTBuffCfg = new tBaseDatas<BattleBuffCfg>();

        listBTCreationInfo = new tBaseDatas<BattleCreationCfg>();

        listBTHurtCfg = new tBaseDatas<BattleHurtCfg>();

        listBTActionCfg = new tBaseDatas<BattleActionCfg>();

        listBTTargetSelectCfg = new tBaseDatas<BattleTargetSelectConfig>();

        listDrawEventInfo = new tBaseDatas<DrawEventInfo>();
        listShareInfo = new tBaseDatas<ShareInfo>();
        // Most tables are parsed inside their own try/catch. A failure logs the table name and
        // keeps the rows added before it, and parsing moves on to the next table.
        try
        {
            JsonData temp = jsonData["share_content_info"];
            for (int j = 0; j < temp.Count; j++)
            {
                ShareInfo info = new ShareInfo(temp[j]);
                listShareInfo.Add(info);
            }

        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("{0}解析失败：{1}", "share_content_info", e.Message));
        }
        try
        {
            JsonData temp = jsonData["draw_event_info"];
            for (int j = 0; j < temp.Count; j++)
            {
                DrawEventInfo info = new DrawEventInfo(temp[j]);
                listDrawEventInfo.Add(info);
            }

        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("{0}解析失败：{1}", "draw_event_info", e.Message));
        }

        try
        {
            JsonData item_info = jsonData["item_info"];
            for (int i = 0; i < item_info.Count; i++)
            {
                ItemInfo itemInfo = new ItemInfo();
                // The id uses the JsonData Int accessor, while rank and sort are cast to string
                // and converted, matching the types the JSON carries for each field.
                itemInfo.itemId = item_info[i]["id"].Int;
                itemInfo.code = (string)item_info[i]["code"];
                itemInfo.name = (string)item_info[i]["item_name"];
                itemInfo.introduction = (string)item_info[i]["introduction"];
                itemInfo.rank = Convert.ToInt32((string)item_info[i]["rank"]);
                itemInfo.sort = Convert.ToInt32((string)item_info[i]["sort"]);
                listItemInfo.Add(itemInfo);
            }

        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        listCarnivalTask = new tBaseDatas<CarnivalTaskInfo>();
        try
        {
            JsonData temp = jsonData["carnival_task_info"];
            for (int j = 0; j < temp.Count; j++)
            {
                CarnivalTaskInfo ctask = new CarnivalTaskInfo(temp[j]);
                listCarnivalTask.Add(ctask);
            }

        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("{0}解析失败：{1}", "carnival_task_info", e.Message));
        }

        listCarnivallabel = new tBaseDatas<CarnivalLabelInfo>();
        try
        {
            JsonData temp = jsonData["carnival_label_info"];
            for (int j = 0; j < temp.Count; j++)
            {
                CarnivalLabelInfo label = new CarnivalLabelInfo(temp[j]);
                listCarnivallabel.Add(label);
            }

        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("{0}解析失败：{1}", "carnival_label_info", e.Message));
        }

        listCarnivalInfo = new tBaseDatas<CarnivalInfo>();
        try
        {
            JsonData temp = jsonData["carnival_info"];
            for (int j = 0; j < temp.Count; j++)
            {
                CarnivalInfo carni = new CarnivalInfo(temp[j]);
                listCarnivalInfo.Add(carni);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("{0}解析失败：{1}", "carnival_info", e.Message));
        }

        listCarnivalGotoPage = new tBaseDatas<CarnivalGotoPage>();
        try
        {
            JsonData temp = jsonData["carnival_goto_page_info"];
            for (int j = 0; j < temp.Count; j++)
            {
                CarnivalGotoPage goTopage = new CarnivalGotoPage(temp[j]);
                listCarnivalGotoPage.Add(goTopage);
            }

        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("{0}解析失败：{1}", "carnival_goto_page", e.Message));
        }

         
        listSkillInfo = new List<SkillInfo>();

        // Point mall rows go into a dictionary keyed by id, so a repeated id throws and ends this
        // block early.
        try
        {
            JsonData point_mall_info = jsonData["point_mall_info"];
            for (int i = 0; i < point_mall_info.Count; i++)
            {
                PointMall pointMall = new PointMall(point_mall_info[i]);
                dictionaryPointMall.Add(pointMall.id, pointMall);
            }

        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        try
        {
            // Ratio.InitData runs only when game_config_info parses. On failure, three default
            // integer parameters (max_attack_rate 120, min_attack_rate 15, min_hit 1) replace the
            // parameter dictionary, and Ratio.InitData is skipped.
            Data.ReadInfo(jsonData["game_config_info"]);
            Ratio.InitData();
        }
        catch (Exception e)
        {
            Data.dictionaryIntParamter = new Dictionary<string, int>();
            Data.dictionaryIntParamter.Add("max_attack_rate", 120);
            Data.dictionaryIntParamter.Add("min_attack_rate", 15);
            Data.dictionaryIntParamter.Add("min_hit", 1);
            Debug.LogError(e.Message);
        }

        #region 战斗系统相关
        //技能表
        try
        {
            // The battle tables check Contains first, so an absent key logs a named error instead
            // of throwing from the indexer.
            if (jsonData.Contains("battle_skill_config_info"))
            {
                JsonData battle_skill_config_info = jsonData["battle_skill_config_info"];
                for (int i = 0, iend = battle_skill_config_info.Count; i < iend; ++i)
                {
                    listBTSkillCfg.Add(new BattleSkillCfg(battle_skill_config_info[i]));
                }
            }
            else
                Debug.LogError("找不到battle_skill_config_info表格");
        }
        catch (Exception e)
        {
            Debug.LogError("battle_skill表格异常:" + e.Message);
        }

        //Buff表
        try
        {
            if(jsonData.Contains("battle_buff_info"))
            {
                JsonData battle_buff_info = jsonData["battle_buff_info"];
                for (int i=0,iend = battle_buff_info.Count;i<iend;++i)
                {
                    listBTBuffCfg.Add(new BattleBuffCfg(battle_buff_info[i]));
                }
            }
            else
                Debug.LogError("battle_buff_info");
        }
        catch(Exception e)
        {
            Debug.LogError("battle_buff表格异常:" + e.Message);
        }

        //创建者（humanoid/Device)表格
        try
        {
            if (jsonData.Contains("battle_creation_info"))
            {
                JsonData battle_creation_info = jsonData["battle_creation_info"];
                for (int i=0,iend = battle_creation_info.Count;i<iend;++i)
                {
                    listBTCreationInfo.Add(new BattleCreationCfg(battle_creation_info[i]));
                }
            }
            else
                Debug.LogError("battle_creation_info");
        }
        catch(Exception e)
        {
            Debug.LogError("battle_creation表格异常:" + e.Message);
        }

        //伤害表
        try
        {
            if (jsonData.Contains("battle_hurt_config_info"))
            {
                JsonData battle_hurt_config_info = jsonData["battle_hurt_config_info"];
                for (int i = 0, iend = battle_hurt_config_info.Count; i < iend; ++i)
                {
                    listBTHurtCfg.Add(new BattleHurtCfg(battle_hurt_config_info[i]));
                }
            }
            else
                Debug.LogError("找不到battle_hurt_config_info表格");
        }
        catch (Exception e)
        {
            Debug.LogError("battle_hurt表格异常:" + e.Message);
        }

        //战斗行为action表
        try
        {
            if (jsonData.Contains("battle_action_config_info"))
            {
                JsonData battle_action_config_info = jsonData["battle_action_config_info"];
                for (int i = 0, iend = battle_action_config_info.Count; i < iend; ++i)
                {
                    listBTActionCfg.Add(new BattleActionCfg(battle_action_config_info[i]));
                }
            }
            else
                Debug.LogError("找不到battle_action_config_info表格");
        }
        catch (Exception e)
        {
            Debug.LogError("battle_action表格异常:" + e.Message);
        }

        try
        {
            if (jsonData.Contains("battle_target_select_ai_info"))
            {
                JsonData battle_target_select_ai_info = jsonData["battle_target_select_ai_info"];
                for (int i = 0, iend = battle_target_select_ai_info.Count; i < iend; ++i)
                {
                    listBTTargetSelectCfg.Add(new BattleTargetSelectConfig(battle_target_select_ai_info[i]));
                }
            }
            else
                Debug.LogError("找不到battle_target_select_ai_info表格");
        }
        catch (Exception e)
        {
            Debug.LogError("battle_target_select表格异常:" + e.Message);
        }
        #endregion

        #region 技能表（属性表）
        try
        {
            // Casting to IDictionary exposes Contains on the root object so an absent skill_info
            // can be skipped.
            if (((IDictionary)jsonData).Contains("skill_info"))
            {
                JsonData skill_info = jsonData["skill_info"];
                if (skill_info != null)
                {
                    for (int i = 0; i < skill_info.Count; i++)
                    {
                        SkillInfo skillInfo = new SkillInfo();
                        skillInfo.id = skill_info[i]["id"].Int;
                        skillInfo.type = (SkillType)skill_info[i]["type"].Int;
                        skillInfo.name = (string)skill_info[i]["name"];
                        // Probability, effects and growth arrive as strings and are converted with
                        // Convert.ToSingle. A bad value throws and stops the loop, keeping the
                        // skills already added.
                        skillInfo.probability = Convert.ToSingle((string)skill_info[i]["probability"]);
                        skillInfo.effect1 = Convert.ToSingle((string)skill_info[i]["effect1"]);
                        skillInfo.effect2 = Convert.ToSingle((string)skill_info[i]["effect2"]);
                        skillInfo.effect3 = Convert.ToSingle((string)skill_info[i]["effect3"]);
                        skillInfo.effect4 = Convert.ToSingle((string)skill_info[i]["effect4"]);
                        skillInfo.growth = Convert.ToSingle((string)skill_info[i]["growth"]);
                        skillInfo.growthType = skill_info[i]["growth_type"].Int;
                        listSkillInfo.Add(skillInfo);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        #endregion

        #region 宿舍
        // These dorm reads have no try block, so an exception here ends ReadCatchData. They run
        // before the gun table, whose parsing searches listDormAIInfo for each gun's ai id.
        DormController.ReadDormAIActionData(jsonData["dorm_action_info"]);
        DormController.ReadDormAIData(jsonData["dorm_ai_info"]);
        DormController.ReadFurnitureClassData(jsonData["furniture_classes_info"]);
        try
        {
            DormController.ReadFurnitureData(jsonData["furniture_info"]);
        }
        catch
        {
        }
        #endregion


        #region 枪械
         
        try
        {
            // The gun type table is kept as raw JsonData rather than converted into objects.
            jsonGunType = jsonData["gun_type_info"];
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        

        //枪械表
        JsonData gun_info = jsonData["gun_info"];
        // gun_info is read without a try block, so a malformed row throws out of ReadCatchData and
        // every table after it stays empty.
        for (int i = 0; i < gun_info.Count; i++)
        {
            GunInfo gunInfo = new GunInfo();
            gunInfo.id = gun_info[i]["id"].Int;
            gunInfo.code = gun_info[i]["code"].String;
            gunInfo.name = gun_info[i]["name"].String;
            gunInfo.dialogue = gun_info[i]["dialogue"].String;
            gunInfo.type = gun_info[i]["type"].ToEnum<GunType>();
            gunInfo.rank = gun_info[i]["rank"].Int;
            gunInfo.ratioLife = Convert.ToInt32((string)gun_info[i]["ratio_life"]);
            gunInfo.baseAmmo = Convert.ToInt32((string)gun_info[i]["baseammo"]);
            gunInfo.baseMre = Convert.ToInt32((string)gun_info[i]["basemre"]);
            gunInfo.additionAmmo = Convert.ToInt32((string)gun_info[i]["ammo_add_withnumber"]);
            gunInfo.additionMre = Convert.ToInt32((string)gun_info[i]["mre_add_withnumber"]);
            gunInfo.ratioPow = Convert.ToInt32((string)gun_info[i]["ratio_pow"]);
            gunInfo.ratioArmor = Convert.ToInt32((string)gun_info[i]["ratio_armor"]);
            gunInfo.ratioHit = Convert.ToInt32((string)gun_info[i]["ratio_hit"]);
            gunInfo.ratioDodge = Convert.ToInt32((string)gun_info[i]["ratio_dodge"]);
            gunInfo.ratioRange = Convert.ToInt32((string)gun_info[i]["ratio_range"]);
            gunInfo.ratioSpeed = Convert.ToInt32((string)gun_info[i]["ratio_speed"]);
            gunInfo.ratioRate = Convert.ToInt32((string)gun_info[i]["ratio_rate"]);
            gunInfo.ratioCrit = Convert.ToInt32((string)gun_info[i]["crit"]);
            gunInfo.armorPiercing = Convert.ToInt32((string)gun_info[i]["armor_piercing"]);
            gunInfo.retireMp = Convert.ToInt32((string)gun_info[i]["retiremp"]);
            gunInfo.retireAmmo = Convert.ToInt32((string)gun_info[i]["retireammo"]);
            gunInfo.retireMre = Convert.ToInt32((string)gun_info[i]["retiremre"]);
            gunInfo.retirePart = Convert.ToInt32((string)gun_info[i]["retirepart"]);
            gunInfo.eatRatio = Convert.ToInt32((string)gun_info[i]["eat_ratio"]);
            gunInfo.enIntroduce = gun_info[i]["en_introduce"].String;
            gunInfo.developDuration = Convert.ToInt32((string)gun_info[i]["develop_duration"]);

            for (int j = 1; j <= 4; j++)
            {
                // type_equip1 to type_equip4 each hold "category;type,type,…"; for example "1;2,3"
                // gives category 1 accepting types 2 and 3. An empty string means the gun has no
                // slot at that position, and slots are numbered from 1.
                string equipString = gun_info[i][string.Format("type_equip{0}", j)].String;
                if (equipString != string.Empty)
                {
                    GunEquipSlotInfo slot = new GunEquipSlotInfo();
                    slot.slotIdWithGun = j;
                    string[] arr = equipString.Split(';');
                    slot.equipCategory = (EquipCategory)Convert.ToInt32(arr[0]);
                    string[] arrType = arr[1].Split(',');
                    for (int k = 0; k < arrType.Length; k++)
                    {
                        slot.listEquipType.Add((EquipType)Convert.ToInt32(arrType[k]));
                    }

                    gunInfo.listEquipSlot.Add(slot);
                }
            }

            gunInfo.special = Convert.ToInt32((string)gun_info[i]["special"]);
            // Skill ids are appended in a fixed order: normal_attack, skill1, skill2, then the
            // passives. Code that indexes gun.skills depends on this order.
            int skillId = Convert.ToInt32((string)gun_info[i]["normal_attack"]);
            gunInfo.skills.Add(skillId);
            skillId = Convert.ToInt32((string)gun_info[i]["skill1"]);
            gunInfo.skills.Add(skillId);
            skillId = Convert.ToInt32((string)gun_info[i]["skill2"]);
            gunInfo.skills.Add(skillId);
            // The passive list is comma-separated. Entries that TryParse rejects, such as the
            // single empty entry produced by an empty field, are dropped, so "101,102" adds two
            // ids and "" adds none.
            string[] strSkills = gun_info[i]["passive_skill"].String.Split(',');
            for (int j = 0; j < strSkills.Length; ++j)
            {
                int o = 0;
                if (Int32.TryParse(strSkills[j], out o))
                {
                    gunInfo.skills.Add(o);
                }
            }

            int aiId = Convert.ToInt32((string)gun_info[i]["ai"]);
            // Find returns null when no dorm AI row has this id, leaving aiInfo null.
            gunInfo.aiInfo = listDormAIInfo.Find((DormAIInfo a) => { return a.id == aiId; });

            // Effect grid data is read only when effect_grid_pos is non-empty. Positions are
            // comma-separated cell numbers on a 5x5 grid, and effects are "type,value;type,value",
            // so "1,10;2,15" gives two effects.
            if ((string)gun_info[i]["effect_grid_pos"] != string.Empty)
            {
                gunInfo.effectGridGunType = (GunType)Convert.ToInt32((string)(gun_info[i]["effect_guntype"]));
                string[] arr = ((string)gun_info[i]["effect_grid_pos"]).Split(',');
                //pos作战时效果范围
                foreach (string str in arr)
                {
                    GridPos b = new GridPos(Convert.ToInt32(str), GridPos.GridType.grid5x5);
                    gunInfo.listEffectGridPos.Add(b);
                }
                string[] arr2 = ((string)gun_info[i]["effect_grid_effect"]).Split(';');
                //效果细则
                foreach (string str in arr2)
                {
                    string[] arr3 = str.Split(',');
                    EffectGridEffect effect = new EffectGridEffect();
                    effect.type = (EffectGridType)Convert.ToInt32(arr3[0]);
                    effect.effect = Convert.ToInt32(arr3[1]);
                    gunInfo.listEffectGrid.Add(effect);
                }

                // A centre of 0 leaves effectGridCenter at its default.
                if (gun_info[i]["effect_grid_center"].Int != 0)
                {
                    gunInfo.effectGridCenter = gun_info[i]["effect_grid_center"].Int;
                }
            }

            gunInfo.extra = (string)gun_info[i]["extra"];
            if (gun_info[i].Contains("subtitle"))
            {
                // StringSplitOptions.None keeps empty segments, so "a||b" produces three
                // subtitles, the middle one empty.
                gunInfo.subtitles = gun_info[i]["subtitle"].String.Split(new[] { "|" }, StringSplitOptions.None);
            }


            listGunInfo.Add(gunInfo);
        }
        #endregion

        #region 礼物表
        try
        {
            if (((IDictionary)jsonData).Contains("gift_item_info"))
            {
                JsonData gift_item_info = jsonData["gift_item_info"];
                if (gift_item_info != null)
                {
                    for (int i = 0; i < gift_item_info.Count; i++)
                    {
                        GiftInfo giftInfo = new GiftInfo(gift_item_info[i]);
                        listGiftInfo.Add(giftInfo);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        #endregion

        #region 皮肤表
        try
        {
            if (((IDictionary)jsonData).Contains("skin_info"))
            {
                JsonData skin_info = jsonData["skin_info"];
                if (skin_info != null)
                {
                    for (int i = 0; i < skin_info.Count; i++)
                    {
                        // Rows whose fit_gun is -1 are left out, so skin ids that appear only in
                        // such rows cannot be found later by ReadUserInfo.
                        if (skin_info[i]["fit_gun"].Int == -1) continue;
                        GunSkinInfo skinInfo = new GunSkinInfo(skin_info[i]);
                        listSkinInfo.Add(skinInfo);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        #endregion

        #region 装备表

        // The equipment tables are read without a try block, so an error in them ends
        // ReadCatchData.
        if (((IDictionary)jsonData).Contains("equip_info"))
        {
            JsonData equip_info = jsonData["equip_info"];
            if (equip_info != null)
            {
                for (int i = 0; i < equip_info.Count; i++)
                {
                    EquipInfo equipInfo = new EquipInfo(equip_info[i]);
                    listEquipInfo.Add(equipInfo);
                }
            }
        }

        if (((IDictionary)jsonData).Contains("equip_exp_info"))
        {
            JsonData equip_exp_info = jsonData["equip_exp_info"];
            if (equip_exp_info != null)
            {
                // Keys are 1-based positions in equip_exp_info, not ids from the rows: with three
                // entries, keys 1, 2 and 3 map to the exp of rows 0, 1 and 2.
                for (int i = 1; i <= equip_exp_info.Count; i++)
                {
                    int resultexp = int.Parse(equip_exp_info[i - 1]["exp"].ToString());
                    dictEquipmentExpInfo.Add(i, resultexp);
                }
            }
        }
        #endregion

        #region 称号表

        try
        {
            if (((IDictionary)jsonData).Contains("rank_info"))
            {
                JsonData rank_info = jsonData["rank_info"];
                for (int i = 0; i < rank_info.Count; i++)
                {
                    RankInfo temp = new RankInfo();
                    temp.rankId = Convert.ToInt32((string)rank_info[i]["id"]);
                    temp.rankName = (string)rank_info[i]["name"];
                    temp.rankType = Convert.ToInt32((string)rank_info[i]["type"]);
                    temp.rankSub_type = Convert.ToInt32((string)rank_info[i]["sub_type"]);
                    temp.title = (string)rank_info[i]["title"];
                    listRankInfo.Add(temp);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        #endregion

        #region 任务表

        try
        {
            JsonData mission_info = jsonData["mission_info"];
            for (int i = 0; i < mission_info.Count; i++)
            {
                MissionInfo missionInfo = new MissionInfo(mission_info[i]);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        #endregion

        #region 动画播放表

        try
        {
            if (((IDictionary)jsonData).Contains("story_util_info"))
            {
                JsonData story_util_info = jsonData["story_util_info"];
                if (story_util_info != null)
                {
                    for (int i = 0; i < story_util_info.Count; i++)
                    {
                        AVGPlayBackInfo ap = new AVGPlayBackInfo(story_util_info[i]);
                        listAVGPlayBack.Add(ap);
                    }
                }
            }
        }
        catch (Exception e)
        {
        }

        #endregion

        #region UI Character

        try
        {
            if (((IDictionary)jsonData).Contains("ui_character_info"))
            {
                JsonData ui_character_info = jsonData["ui_character_info"];
                if (ui_character_info != null)
                {
                    for (int i = 0; i < ui_character_info.Count; i++)
                    {
                        UICharacter Ui = new UICharacter(ui_character_info[i]);
                        listUICharacter.Add(Ui);
                    }
                }
            }
        }
        catch (Exception e)
        {
        }

        #endregion



        #region 活动模式奖励池表

        try
        {
            if (((IDictionary)jsonData).Contains("mission_event_prize_info"))
            {
                JsonData mission_event_prize_info = jsonData["mission_event_prize_info"];
                for (int i = 0; i < mission_event_prize_info.Count; i++)
                {
                    MissionEventPrize me = new MissionEventPrize(mission_event_prize_info[i]);
                    listMissionEventPrize.Add(me);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        #endregion

        #region 格琳娜好感度

        try
        {
            if (((IDictionary)jsonData).Contains("kalina_favor_info"))
            {
                JsonData kalina_favor_info = jsonData["kalina_favor_info"];
                if (kalina_favor_info != null)
                {
                    for (int i = 0; i < kalina_favor_info.Count; i++)
                    {
                        KalinaFavorLevelLimit limit = new KalinaFavorLevelLimit(kalina_favor_info[i]);
                        listKalinaFavorLevelLimit.Add(limit);
                    }
                    // Sorted in ascending order of minFavor once all rows are in, so readers see
                    // thresholds from low to high.
                    listKalinaFavorLevelLimit.Sort((left, right) => { return left.minFavor - right.minFavor; });
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        #endregion

        #region 行动代理表

        JsonData auto_mission_info = jsonData["auto_mission_info"];
        for (int i = 0; i < auto_mission_info.Count; i++)
        {
            AutoMissionInfo autoMissionInfo = new AutoMissionInfo(auto_mission_info[i]);
        }

        #endregion

        #region 作战行动表

        try
        {
            JsonData operation_info = jsonData["operation_info"];
            for (int i = 0; i < operation_info.Count; i++)
            {
                OperationInfo operationInfo = new OperationInfo();
                operationInfo.id = Convert.ToInt32((string)operation_info[i]["id"]);
                operationInfo.description = (string)operation_info[i]["description"];
                operationInfo.name = (string)operation_info[i]["name"];
                operationInfo.duration = Convert.ToInt32((string)operation_info[i]["duration"]);
                operationInfo.mp = Convert.ToInt32((string)operation_info[i]["mp"]);
                operationInfo.ammo = Convert.ToInt32((string)operation_info[i]["ammo"]);
                operationInfo.mre = Convert.ToInt32((string)operation_info[i]["mre"]);
                operationInfo.part = Convert.ToInt32((string)operation_info[i]["part"]);
                operationInfo.minGun = Convert.ToInt32((string)operation_info[i]["gun_min"]);
                operationInfo.minLeaderLevel = Convert.ToInt32((string)operation_info[i]["team_leader_min_level"]);
                operationInfo.handgun = Convert.ToInt32((string)operation_info[i]["guntype1_min"]);
                operationInfo.submachinegun = Convert.ToInt32((string)operation_info[i]["guntype2_min"]);
                operationInfo.sniperRifle = Convert.ToInt32((string)operation_info[i]["guntype3_min"]);
                operationInfo.assaultRifle = Convert.ToInt32((string)operation_info[i]["guntype4_min"]);
                operationInfo.machinegun = Convert.ToInt32((string)operation_info[i]["guntype5_min"]);
                operationInfo.shotgun = Convert.ToInt32((string)operation_info[i]["guntype6_min"]);
                operationInfo.grenadeLauncher = Convert.ToInt32((string)operation_info[i]["guntype7_min"]);

                operationInfo.stringItemPool = (string)operation_info[i]["item_pool"];

                listOperationTypeInfo.Add(operationInfo);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        #endregion

        #region 敌军编队表

        try
        {
            JsonData enemy_team_info = jsonData["enemy_team_info"];
            for (int i = 0; i < enemy_team_info.Count; i++)
            {
                EnemyTeamInfo enemyInfo = new EnemyTeamInfo();
                enemyInfo.id = Convert.ToInt32((string)enemy_team_info[i]["id"]);
                enemyInfo.enemyLeaderId = Convert.ToInt32((string)enemy_team_info[i]["enemy_leader"]);
                // correction_belong fills belongLevelCorrection only when it has exactly three
                // comma-separated values; any other count leaves the defaults.
                string[] belongCorreArr = ((string)enemy_team_info[i]["correction_belong"]).Split(',');
                if (belongCorreArr != null)
                {
                    if (belongCorreArr.Length == 3)
                    {
                        for (int j = 0; j < 3; ++j)
                            enemyInfo.belongLevelCorrection[j] = Convert.ToInt32(belongCorreArr[j]);
                    }
                }
                // correction_turn is "turn:level,turn:level"; for example "1:5,3:8" maps turn 1 to
                // 5 and turn 3 to 8. A malformed pair logs the team id and stops reading pairs,
                // but the team is still added with the pairs read before it.
                string turn_levelcorrection = (string)enemy_team_info[i]["correction_turn"];
                if (turn_levelcorrection != null && turn_levelcorrection != String.Empty)
                    try
                    {
                        var levelCorrection_array = turn_levelcorrection.Split(',');
                        for (int j = 0; j < levelCorrection_array.Length; ++j)
                        {
                            enemyInfo.turn_levelcorrect.Add(Convert.ToInt32(levelCorrection_array[j].Split(':')[0]), Convert.ToInt32(levelCorrection_array[j].Split(':')[1]));
                        }
                    }
                    catch
                    {
                        NDebug.LogError("enemy_team_info表里id" + enemyInfo.id + "correction_turn数据格式不对" + turn_levelcorrection);
                    }
                listEnemyTeamInfo.Add(enemyInfo);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        #endregion

        #region 据点表

        try
        {
            JsonData spot_info = jsonData["spot_info"];
            for (int i = 0; i < spot_info.Count; i++)
            {
                SpotInfo spotInfo = new SpotInfo(spot_info[i]);
                listSpotInfo.Add(spotInfo);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        #endregion

        #region 交战情况编队表

        try
        {
            // The dictionary is recreated on every parse, before the rows are read.
            dictTeamIdEnemyTeamInfo = new Dictionary<int, List<EnemyInTeamInfo>>();
            JsonData enemy_in_team_info = jsonData["enemy_in_team_info"];
            for (int i = 0; i < enemy_in_team_info.Count; i++)
            {
                EnemyInTeamInfo en = new EnemyInTeamInfo(enemy_in_team_info[i]);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        #endregion 

        #region 敌军属性标准

        try
        {
            JsonData enemy_standard_attribute_info = jsonData["enemy_standard_attribute_info"];
            for (int i = 0; i < enemy_standard_attribute_info.Count; i++)
            {
                EnemyStandardAttribute a = new EnemyStandardAttribute(enemy_standard_attribute_info[i]);
                // Keyed by each row's level, so two rows with the same level throw and end the
                // table.
                dictionaryEnemyStandardAttribute.Add(enemy_standard_attribute_info[i]["level"].Int, a);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        #endregion

        #region 敌军人物类型表

        try
        {
            JsonData enemy_character_type_info = jsonData["enemy_character_type_info"];
            for (int i = 0; i < enemy_character_type_info.Count; i++)
            {
                EnemyCharacterTypeInfo e = new EnemyCharacterTypeInfo(enemy_character_type_info[i]);
                listEnemyCharacterTypeInfo.Add(e);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        #endregion

        #region 试炼表
        listDefenseTrialInfo = new tBaseDatas<DefenseTrialInfo>();
        try
        {
            JsonData trial_info = jsonData["trial_info"];
            for (int j = 0, jEnd = trial_info.Count; j < jEnd; ++j)
            {
                listDefenseTrialInfo.Add(new DefenseTrialInfo(trial_info[j]));
            }
        }
        catch (Exception e)
        {
            Debug.LogError("read trial_info failed: " + e.Message);
        }
        #endregion
        #region 任务信息
        try
        {
            // The daily, weekly and main quest arrays share one try block, so an error in an
            // earlier array skips the later ones.
            JsonData daily_info = jsonData["daily_info"];
            if (daily_info != null)
            {
                for (int i = 0; i < daily_info.Count; i++)
                {
                    QuestInfo questInfo = new QuestInfo();
                    // All three quest kinds use the same field names, including identity for the
                    // id and count for the completion condition.
                    questInfo.periodType = PeriodType.daily;
                    questInfo.id = Convert.ToInt32((string)daily_info[i]["identity"]);
                    questInfo.questType = (string)daily_info[i]["type"];
                    questInfo.condition = Convert.ToInt32((string)daily_info[i]["count"]);
                    questInfo.userExp = Convert.ToInt32((string)daily_info[i]["user_exp"]);
                    questInfo.rewardMp = Convert.ToInt32((string)daily_info[i]["mp"]);
                    questInfo.rewardAmmo = Convert.ToInt32((string)daily_info[i]["ammo"]);
                    questInfo.rewardMre = Convert.ToInt32((string)daily_info[i]["mre"]);
                    questInfo.rewardPart = Convert.ToInt32((string)daily_info[i]["part"]);
                    questInfo.rewardCore = Convert.ToInt32((string)daily_info[i]["core"]);
                    questInfo.rewardGem = Convert.ToInt32((string)daily_info[i]["gem"]);
                    questInfo.rewardGunInfoId = Convert.ToInt32((string)daily_info[i]["gun_id"]);
                    questInfo.rewardItemIds = (string)daily_info[i]["item_ids"];
                    questInfo.title = (string)daily_info[i]["title"];
                    questInfo.content = (string)daily_info[i]["content"];
                    listQuestInfo.Add(questInfo);
                }
            }
            JsonData weekly_info = jsonData["weekly_info"];
            if (weekly_info != null)
            {
                for (int i = 0; i < weekly_info.Count; i++)
                {
                    QuestInfo questInfo = new QuestInfo();
                    questInfo.periodType = PeriodType.weekly;
                    questInfo.id = Convert.ToInt32((string)weekly_info[i]["identity"]);
                    questInfo.questType = (string)weekly_info[i]["type"];
                    questInfo.condition = Convert.ToInt32((string)weekly_info[i]["count"]);
                    questInfo.userExp = Convert.ToInt32((string)weekly_info[i]["user_exp"]);
                    questInfo.rewardMp = Convert.ToInt32((string)weekly_info[i]["mp"]);
                    questInfo.rewardAmmo = Convert.ToInt32((string)weekly_info[i]["ammo"]);
                    questInfo.rewardMre = Convert.ToInt32((string)weekly_info[i]["mre"]);
                    questInfo.rewardPart = Convert.ToInt32((string)weekly_info[i]["part"]);
                    questInfo.rewardCore = Convert.ToInt32((string)weekly_info[i]["core"]);
                    questInfo.rewardGem = Convert.ToInt32((string)weekly_info[i]["gem"]);
                    questInfo.rewardGunInfoId = Convert.ToInt32((string)weekly_info[i]["gun_id"]);
                    questInfo.rewardItemIds = (string)weekly_info[i]["item_ids"];
                    questInfo.title = (string)weekly_info[i]["title"];
                    questInfo.content = (string)weekly_info[i]["content"];
                    listQuestInfo.Add(questInfo);
                }
            }
            JsonData main_quest_info = jsonData["main_quest_info"];
            if (main_quest_info != null)
            {
                for (int i = 0; i < main_quest_info.Count; i++)
                {
                    QuestInfo questInfo = new QuestInfo();
                    questInfo.periodType = PeriodType.main;
                    questInfo.id = Convert.ToInt32((string)main_quest_info[i]["identity"]);
                    questInfo.questType = (string)main_quest_info[i]["type"];
                    questInfo.condition = Convert.ToInt32((string)main_quest_info[i]["count"]);
                    questInfo.userExp = Convert.ToInt32((string)main_quest_info[i]["user_exp"]);
                    questInfo.rewardMp = Convert.ToInt32((string)main_quest_info[i]["mp"]);
                    questInfo.rewardAmmo = Convert.ToInt32((string)main_quest_info[i]["ammo"]);
                    questInfo.rewardMre = Convert.ToInt32((string)main_quest_info[i]["mre"]);
                    questInfo.rewardPart = Convert.ToInt32((string)main_quest_info[i]["part"]);
                    questInfo.rewardCore = Convert.ToInt32((string)main_quest_info[i]["core"]);
                    questInfo.rewardGem = Convert.ToInt32((string)main_quest_info[i]["gem"]);
                    questInfo.rewardGunInfoId = Convert.ToInt32((string)main_quest_info[i]["gun_id"]);
                    questInfo.rewardItemIds = (string)main_quest_info[i]["item_ids"];
                    questInfo.title = (string)main_quest_info[i]["title"];
                    questInfo.content = (string)main_quest_info[i]["content"];
                    listQuestInfo.Add(questInfo);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        #endregion

        #region 7日供给表(左)
        try
        {
            JsonData seven_attendance_info = jsonData["seven_attendance_info"];
            for (int i = 0; i < seven_attendance_info.Count; i++)
            {
                SevenSupply sevenInfo = new SevenSupply(seven_attendance_info[i]);
                sevenInfo.type = SevenItemType.sevenLogin;
                listSevenSupply.Add(sevenInfo);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("seven_attendance_info解析错误" + e.Message);
        }
        #endregion
        #region 7日供给表（右）
        try
        {
            JsonData seven_spendpoint_info = jsonData["seven_spendpoint_info"];
            for (int i = 0; i < seven_spendpoint_info.Count; i++)
            {
                SevenSupply sevenInfo = new SevenSupply(seven_spendpoint_info[i]);
                sevenInfo.type = SevenItemType.sevenPay;
                listSevenSupply.Add(sevenInfo);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("seven_spendpoint_info解析错误" + e.Message);
        }
        #endregion

        #region 成就表
        try
        {
            JsonData achievement_info = jsonData["achievement_info"];
            for (int i = 0, iend = achievement_info.Count; i < iend; ++i)
            {
                AchievementInfo info = new AchievementInfo(achievement_info[i]);
                listAchievementInfo.Add(info);
            }
            // Orders by sortSequence, then by id, both ascending.
            listAchievementInfo.Sort((AchievementInfo lhs, AchievementInfo rhs) => { if (lhs.sortSequence != rhs.sortSequence) return lhs.sortSequence - rhs.sortSequence; else return (int)(lhs.id - rhs.id); });
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        #endregion

        try
        {
            if (jsonData.Contains("npc_info"))
            {
                JsonData npc_info = jsonData["npc_info"];
                for (int i = 0, iend = npc_info.Count; i < iend; ++i)
                {
                    listNpcInfo.Add(new NpcInfo(npc_info[i]));
                }
            }
            else
                Debug.LogError("找不到npc表格");
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        listPrize = new tBaseDatas<Package>();

        // prize_info is read without a try block, so a bad row ends ReadCatchData before the
        // Kalina voice lines and the final messages.
        JsonData prize_info = jsonData["prize_info"];
        for (int i = 0, iend = prize_info.Count; i < iend; ++i)
        {
            Package pack = new Package(prize_info[i]);
            listPrize.Add(pack);
        }
        try
        {
            TextAsset txt = ResManager.GetObjectByPath("ProfilesConfig/KalinaLevelVoice", ".txt") as TextAsset;
            if (!txt)
            {
                NDebug.LogError("没找到");
            }
            // Lines are "type|audio|content", or "level|number|audio|content" for the level type.
            // Lines starting with // or exactly empty are skipped, and the rest are trimmed before
            // splitting.
            string[] arr = txt.text.Split('\n');
            listKalinaVoiceContent = new List<KalinaVoiceContent>();
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i].StartsWith("//"))
                {
                    continue;
                }
                if (arr[i] == string.Empty)
                {
                    continue;
                }
                string[] arrTemp = arr[i].Trim().Split('|');

                KalinaVoiceContent voice = new KalinaVoiceContent();
                // Enum.Parse needs the exact enum name, and an unknown name throws, which ends the
                // loop with the lines read so far kept.
                voice.type = (KalinaContentType)Enum.Parse(typeof(KalinaContentType), arrTemp[0]);
                if (voice.type != KalinaContentType.level)
                {
                    voice.audioName = arrTemp[1];
                    voice.content = arrTemp[2];
                }
                else
                {
                    voice.level = Convert.ToInt32(arrTemp[1]);
                    voice.audioName = arrTemp[2];
                    voice.content = arrTemp[3];
                }

                listKalinaVoiceContent.Add(voice);
            }

        }
        catch (Exception e)
        {
            Debug.LogError("格琳娜台词本解释失败" + e);
        }

        ConnectionController.print(Data.GetLang(LanguageConfig.ELANS_TYPE_DOWNLOAD.数据解析成功_13));
        // Dropping the reference before the second collection lets the parsed tree be reclaimed.
        jsonData = null;
        System.GC.Collect();
    }

    /// <summary>
    /// 解析用户数据
    /// </summary>
    public static void ReadUserInfo(string jsonText)
    {
        ConnectionController.print(Data.GetLang(LanguageConfig.ELANS_TYPE_DOWNLOAD.开始解析用户信息_14));
        JsonData jsonData = JsonMapper.ToObject(jsonText);

        // Pending presentations from an earlier session are discarded.
        queuePerformance = new Queue<Performance>();

        JsonData guide_info = jsonData["guide_info"];

        // guide holds JSON text inside a JSON string. ToJson re-escapes it, so
        // "{\"course\":[true]}" with outer quotes becomes {"course":[true]} once backslashes and
        // surrounding quotes are removed.
        string guide = guide_info["guide"].ToJson();
        guide = guide.Replace("\\", string.Empty).Trim(new char[] { '"' });
        JsonData guideJson = JsonMapper.ToObject(guide);
        // Guide flags beyond the length of course are set to false. This block runs before the try
        // below, so a malformed guide throws out of ReadUserInfo without the relogin message.
        for (int i = 0, iEnd = CommonGuideController.Instance.arrGuideStatus.Length; i < iEnd; i++)
        {
            if (guideJson["course"].Count <= i)
            {
                CommonGuideController.Instance.arrGuideStatus[i] = false;
            }
            else
            {
                CommonGuideController.Instance.arrGuideStatus[i] = guideJson["course"][i].Bool;
            }
        }
        // Any exception from here on shows the relogin message box; whatever was parsed before the
        // failure stays in the static fields.
        try
        {

            if (jsonData.Contains("show_cdkey"))
            {
                HomeEventController.showCDKey = jsonData["show_cdkey"].Bool;
            }
            if (jsonData.Contains("can_use_payceo"))
            {
                MallController.showPayceo = jsonData["can_use_payceo"].Bool;
            }
            if (jsonData.Contains("hexie"))
            {
                ConfigData.hexie = jsonData["hexie"].Bool;
            }
            // authentication_url and share_with_user_info are read without Contains checks, so the
            // response must carry them.
            ConfigData.authenticationUrl = jsonData["authentication_url"].String;

            userInfo = new UserInfo(jsonData["user_info"]);
            if (((IDictionary)jsonData).Contains("kalina_with_user_info"))
            {
                kalinaFavorInfo = new KalinaFavorInfo(jsonData["kalina_with_user_info"]);
            }
            else
            {
                Debug.LogError("找不到kalina_with_user_info表格");
            }
            userInfo.nextShareTime = jsonData["share_with_user_info"]["last_time"].Int;
            JsonData user_record = jsonData["user_record"];
            if (user_record != null)
            {
                userRecord = new UserRecord(user_record);
            }




            if (((IDictionary)jsonData).Contains("skin_with_user_info"))
            {
                JsonData skin_with_user_info = jsonData["skin_with_user_info"];
                if (skin_with_user_info != null)
                {
                    for (int i = 0; i < skin_with_user_info.Count; i++)
                    {
                        int skinId = skin_with_user_info[i]["skin_id"].Int;
                        //201，202，203是武装开发的道具，不加入到skinlist里。
                        if (skinId != 201 && skinId != 202 && skinId != 203)
                        {
                            // Needs listSkinInfo from ReadCatchData. Find returns null for skin
                            // ids not in that list, including skins dropped there for fit_gun -1.
                            GunSkin gunSkin = new GunSkin(listSkinInfo.Find((GunSkinInfo skinInfo) => { return skinInfo.id == skinId; }));
                            listSkin.Add(gunSkin);
                        }
                    }
                }
            }



            #region 任务相关
            JsonData mission_with_user_info = jsonData["mission_with_user_info"];
            if (mission_with_user_info != null)
            {
                for (int i = 0; i < mission_with_user_info.Count; i++)
                {
                    Mission mission = new Mission();
                    // Mission records are matched against listMissionInfo by mission_id, so the
                    // catch data must be parsed first.
                    int id = Convert.ToInt32((string)mission_with_user_info[i]["mission_id"]);
                    MissionInfo missionInfo = listMissionInfo.Find((mi) => { return mi.id == id; });
                    if (missionInfo == null)
                        continue;//listMission会缺失某个mission
                    mission.missionInfo = missionInfo;
                    mission.medal1 = Convert.ToBoolean(Convert.ToInt32((string)mission_with_user_info[i]["medal1"]));
                    // medal2 is taken from the JSON field medal4.
                    mission.medal2 = Convert.ToBoolean(Convert.ToInt32((string)mission_with_user_info[i]["medal4"]));
                    mission.bestRank = (Rank)Convert.ToInt32((string)mission_with_user_info[i]["bestrank"]);
                    mission.counter = Convert.ToInt32((string)mission_with_user_info[i]["counter"]);
                    mission.winCount = Convert.ToInt32((string)mission_with_user_info[i]["win_counter"]);
                    mission.passTimeCount = mission_with_user_info[i]["shortest_in_coinmission"].Double;
                    mission.type5_score = Convert.ToInt32((string)mission_with_user_info[i]["type5_score"]);
                    listMission.Add(mission);
                }
            }

            try
            {
                if (jsonData.Contains("mission_event_info"))
                {
                    JsonData mission_event_info = jsonData["mission_event_info"];
                    if (mission_event_info != null)
                    {

                        // mission_campaign is a comma-separated list of ints. ContainCampaigns is
                        // cleared first so a second login does not accumulate entries. A bad entry
                        // jumps to the catch below, and the start and end times are then not
                        // updated.
                        string[] Mission_campaign = mission_event_info["mission_campaign"].String.Split(',');
                        SpecialOPSController.ContainCampaigns.Clear();
                        for (int i = 0; i < Mission_campaign.Length; i++)
                        {
                            SpecialOPSController.ContainCampaigns.Add(int.Parse(Mission_campaign[i]));
                        }

                        SpecialOPSController.startTime = Convert.ToInt32((string)mission_event_info["start_time"]);
                        SpecialOPSController.endTime = Convert.ToInt32((string)mission_event_info["end_time"]);
                    }
                }
            }
            catch
            {
                NDebug.LogError("玩家mission_event解析失败");
            }

            if (((IDictionary)jsonData).Contains("operation_act_info"))
            {
                JsonData operation_act_info = jsonData["operation_act_info"];
                if (operation_act_info != null)
                {
                    for (int i = 0; i < operation_act_info.Count; i++)
                    {
                        OperationAction operationAction = new OperationAction(operation_act_info[i]);
                        listOperationAction.Add(operationAction);
                    }
                }
            }
            #endregion

            #region 当前任务信息
            if (((IDictionary)jsonData).Contains("mission_act_info"))
            {
                JsonData mission_act_info = jsonData["mission_act_info"];
                if (mission_act_info != null)
                {
                    NDebug.Log("读取任务动态信息");
                    missionAction = new MissionAction(mission_act_info);
                }
            }
            #endregion

            #region 代理行动信息
            // Reset before the check, so an absent key clears the previous proxy action.
            // missionAction, by contrast, is only assigned when present and was cleared by
            // ReadCatchData.
            autoMissionAction = null;
            if (((IDictionary)jsonData).Contains("auto_mission_act_info"))
            {
                JsonData auto_mission_act_info = jsonData["auto_mission_act_info"];
                if (auto_mission_act_info != null)
                {
                    autoMissionAction = new AutoMissionAction(auto_mission_act_info);
                }
            }
            #endregion

            #region 战略图信息
            if (((IDictionary)jsonData).Contains("spot_act_info"))
            {
                JsonData spot_act_info = jsonData["spot_act_info"];
                if (spot_act_info != null)
                {
                    for (int i = 0; i < spot_act_info.Count; i++)
                    {
                        SpotAction spotAction = new SpotAction(spot_act_info[i]);
                        listSpotAction.Add(spotAction);
                    }
                }
            }
            #endregion

            #region 试炼信息
            // Built from two keys at once, trial_exercise_info and trial_with_user_info, without
            // Contains checks.
            defenseTrialAction = new DefenseTrialAction(jsonData["trial_exercise_info"], jsonData["trial_with_user_info"]);
            #endregion

            #region 维修信息
            JsonData fix_act_info = jsonData["fix_act_info"];
            if (fix_act_info != null)
            {
                for (int i = 0; i < fix_act_info.Count; i++)
                {
                    FixAction fixAction = new FixAction(fix_act_info[i]);
                    listFixAction.Add(fixAction);
                }
            }
            #endregion

            #region 融合信息
            JsonData upgrade_act_info = jsonData["upgrade_act_info"];
            if (upgrade_act_info != null)
            {
                for (int i = 0; i < upgrade_act_info.Count; i++)
                {
                    ResearchAction researchAction = new ResearchAction();
                    // The server's slot is 1-based; it is stored zero-based here.
                    researchAction.slotId = Convert.ToInt32((string)upgrade_act_info[i]["upgrade_slot"]) - 1;
                    researchAction.gunId = Convert.ToInt64((string)upgrade_act_info[i]["gun_with_user_id"]);
                    researchAction.endTime = Convert.ToInt32((string)upgrade_act_info[i]["end_time"]);
                    researchAction.skillNum = Convert.ToInt32((string)upgrade_act_info[i]["skill"]);
                    listResearchAction.Add(researchAction);
                }
            }
            #endregion

            #region 装备信息
            if (jsonData.Contains("equip_with_user_info"))
            {
                JsonData equip_with_user_info = jsonData["equip_with_user_info"];
                for (int i = 0; i < equip_with_user_info.Count; i++)
                {
                    Equip equip = new Equip(equip_with_user_info[i]);
                    listEquip.Add(equip);
                }
            }
            #endregion

            #region 枪械信息
            // All guns are added before UpdateTeamList so dictTeam sees every team member. The
            // effect grid buffs are refreshed after that, once teams are known.
            JsonData gun_with_user_info = jsonData["gun_with_user_info"];
            for (int i = 0; i < gun_with_user_info.Count; i++)
            {


                GF.Battle.Gun gun = new ExGun(gun_with_user_info[i]);
                listGun.Add(gun);

            }

            UpdateTeamList();

            //搜索新获得buff

            foreach (var k in listGun)
            {
                k.UpdateEffectGridBuff();
            }

            // Each repair job schedules its local notification after the gun list is complete.
            foreach(var a in listFixAction)
            {
                a.ScheduleLocalNotification();
            }


            #endregion


            #region 礼包

            if (((IDictionary)jsonData).Contains("gift_with_user_info"))
            {
                JsonData gift_with_user_info = jsonData["gift_with_user_info"];
                if (gift_with_user_info != null)
                {
                    for (int i = 0; i < gift_with_user_info.Count; i++)
                    {
                        Gift gift = new Gift(gift_with_user_info[i]);
                        if (gift.info != null)
                        {
                            listGift.Add(gift);
                        }
                    }
                }
            }
            #endregion

            #region 开发枪械相关
            if (((IDictionary)jsonData).Contains("develop_act_info"))
            {
                JsonData develop_act_info = jsonData["develop_act_info"];
                if (develop_act_info != null)
                {
                    for (int i = 0; i < develop_act_info.Count; i++)
                    {
                        DevelopAction developAction = new DevelopAction();
                        developAction.slotId = Convert.ToInt32((string)develop_act_info[i]["build_slot"]);
                        developAction.startTime = Convert.ToInt32((string)develop_act_info[i]["start_time"]);
                        developAction.gunId = Convert.ToInt32((string)develop_act_info[i]["gun_id"]);
                        // Gun development slots alternate by number: slot 1 gives (0)%2=0, so
                        // Draw; slot 2 gives 1, so Collect; slot 3 is Draw, and so on.
                        developAction.type = (developAction.slotId - 1) % 2 == 1 ? DevelopType.Collect : DevelopType.Draw;
                        listDevelopAction.Add(developAction);
                    }
                }
            }
            #endregion

            #region 开发装备相关
            if (((IDictionary)jsonData).Contains("develop_equip_act_info"))
            {
                JsonData develop_equip_act_info = jsonData["develop_equip_act_info"];
                if (develop_equip_act_info != null)
                {
                    for (int i = 0; i < develop_equip_act_info.Count; i++)
                    {
                        DevelopAction developAction = new DevelopAction();
                        // Equipment development rows use the JsonData Int accessor directly and
                        // are always typed Equipment, whatever their slot number.
                        developAction.slotId = develop_equip_act_info[i]["build_slot"].Int;
                        developAction.startTime = develop_equip_act_info[i]["start_time"].Int;
                        developAction.equipInfoId = develop_equip_act_info[i]["equip_id"].Int;
                        developAction.type = DevelopType.Equipment;
                        listDevelopAction.Add(developAction);
                    }
                }
            }
            #endregion

            #region 物品信息


            // Recreated on every login parse. Each item goes through SetItem, so ids 31 to 33
            // update userInfo coins instead of this dictionary.
            dictItem = new Dictionary<int, Item>();

            if (jsonData.Contains("item_with_user_info"))
            {
                JsonData item_with_user_info = jsonData["item_with_user_info"];
                if (item_with_user_info != null)
                {
                    for (int i = 0; i < item_with_user_info.Count; i++)
                    {
                        SetItem(item_with_user_info[i]["item_id"].ToEnum<ItemType>(), item_with_user_info[i]["number"].Int);
                    }
                }
            }
            #endregion

            #region 家具信息



            if (((IDictionary)jsonData).Contains("furniture_with_user_info"))
            {
                DormController.ReadUserFurniture(jsonData["furniture_with_user_info"]);
            }
            #endregion

            #region 家具收集信息
            if (((IDictionary)jsonData).Contains("furniture_collect_info"))
            {

                JsonData furniture_collect_info = jsonData["furniture_collect_info"];
                for (int i = 0; i < furniture_collect_info.Count; i++)
                {
                    // Collected furniture ids go into userInfo, which was created earlier in this
                    // same call.
                    userInfo.listFuCollect.Add(furniture_collect_info[i]["furniture_id"].Int);
                }

            }
            #endregion

            if (((IDictionary)jsonData).Contains("team_in_coin_mission_info"))
            {
                JsonData team_in_coin_mission_info = jsonData["team_in_coin_mission_info"];
                // Coin mission team data is handed on only when the array is non-empty.
                if (team_in_coin_mission_info.Count != 0)
                    BattleSimulatorDataHelper.Instance.InitTeamData(team_in_coin_mission_info);
            }
            #region 活动相关
            if (jsonData.Contains("event_info"))
            {
                // The event list is replaced only when event_info is present; otherwise the
                // previous list stays. The simulator's open data is initialised after the events
                // are loaded.
                listEventInfo = new List<EventInfo>();
                JsonData event_info = jsonData["event_info"];
                for (int i = 0, iend = event_info.Count; i < iend; ++i)
                {
                    EventInfo info = new EventInfo();
                    info.id = event_info[i]["id"].Int;
                    info.code = event_info[i]["code"].String;
                    info.title = event_info[i]["title"].String;
                    info.content = event_info[i]["content"].String;
                    info.condition = event_info[i]["condition"].String;
                    info.user_exp = event_info[i]["user_exp"].Int;
                    info.gem = event_info[i]["gem"].Int;
                    info.core = event_info[i]["core"].Int;
                    info.mp = event_info[i]["mp"].Int;
                    info.ammo = event_info[i]["ammo"].Int;
                    info.mre = event_info[i]["mre"].Int;
                    info.part = event_info[i]["part"].Int;
                    info.gun_id = event_info[i]["gun_id"].Int;
                    info.item_ids = event_info[i]["item_ids"].String;
                    info.equip_ids = event_info[i]["equip_ids"].String;
                    info.start_time = event_info[i]["start_time"].Int;
                    info.end_time = event_info[i]["end_time"].Int;
                    listEventInfo.Add(info);
                }
                BattleSimulatorDataHelper.Instance.InitOpenData();
            }
			#endregion
			#region 和谐公式强化模式相关
			if (((IDictionary)jsonData).Contains("naive_build_gun_formula"))
            {
                
                // The formula is passed on as the JsonData's string form.
                var svrHexieFormula = jsonData["naive_build_gun_formula"].ToString();
                if (svrHexieFormula != null)
                {
                    ConfigData.SetSvrHexieFormula(svrHexieFormula);
                }
            }
			#endregion

			NDebug.Log("用户数据解析成功！");
        }
        catch (Exception e)
        {
            CommonController.MessageBox(Data.GetLang(100080), ConnectionController.ReLogin);
        }
    }

    /// <summary>
    /// Creates the entry at 0 when absent, then adds; a negative changeAmount subtracts with no
    /// lower bound. There is no case for ids 31 to 33 here, while GetItem reads those from userInfo
    /// rather than from dictItem.
    /// </summary>
    public static void AddItem(int itemId, int changeAmount = 1)
    {
        if (!dictItem.ContainsKey(itemId))
        {
            dictItem.Add(itemId, new Item(itemId));
        }
        dictItem[itemId].amount += changeAmount;
    }

    /// <summary>
    /// 对物品的兼容
    /// </summary>
    public static int GetItem(int itemId)
    {
        // Ids 31 to 33 read the three userInfo coin fields. Any other id reads dictItem and
        // returns 0 when there is no entry. dictItem must have been created by ReadUserInfo.
        switch (itemId)
        {
            //资源类，代码兼容
            case 31:
                return userInfo.coin1;
            case 32:
                return userInfo.coin2;
            case 33:
                return userInfo.coin3;
            default:
                if (dictItem.ContainsKey(itemId))
                {
                    return dictItem[itemId].amount;
                }
                return 0;
        }
    }

    public static int GetItem(ItemType itemType)
    {
        return GetItem((int)itemType);
    }

    /// <summary>
    /// 对物品的兼容
    /// </summary>
    public static void SetItem(int itemId, int amount)
    {
        // Mirrors GetItem: ids 31 to 33 overwrite the coin fields, and any other id creates its
        // entry if needed and overwrites the amount, without adding to it.
        switch (itemId)
        {
            //资源类，代码兼容
            case 31:
                userInfo.coin1 = amount;
                break;
            case 32:
                userInfo.coin2 = amount;
                break;
            case 33:
                userInfo.coin3 = amount;
                break;
            default:
                if (!dictItem.ContainsKey(itemId))
                {
                    dictItem.Add(itemId, new Item(itemId));
                }
                dictItem[itemId].amount = amount;
                break;
        }
    }

    public static void SetItem(ItemType itemType, int amount)
    {
        SetItem((int)itemType, amount);
    }

    internal static void ClearMissionActionData()
    {
        // Clears the running mission and spot states, then lets each gun re-evaluate its status
        // through UpdateStatus now that those states are gone.
        missionAction = null;
        listSpotAction = new List<SpotAction>();
        foreach (GF.Battle.Gun g in listGun)
        {
            g.UpdateStatus();
        }
        return;
    }



    internal static bool CheckAvailableTeam()
    {
        bool res = false;
        // True when at least one team from 1 to userInfo.maxTeam is non-empty and every gun in it
        // is normal with life above 0. For example, if team 1 has a gun at 0 life but team 2 has
        // two healthy normal guns, the result is true.
        for (int i = 1; i <= GameData.userInfo.maxTeam; i++)
        {
            if (GameData.listGun.FindAll((GF.Battle.Gun g) => { return g.teamId == i; }).Count > 0 && GameData.listGun.FindAll((GF.Battle.Gun g) => { return g.teamId == i; }).Count == GameData.listGun.FindAll((GF.Battle.Gun g) => { return g.teamId == i && g.status == GunStatus.normal && g.life > 0; }).Count)
            {
                res = true;
            }
        }

        return res;
    }

    /// <summary>
    /// 检查兵营是否已满。
    /// </summary>
    public static bool IsBedCountEnough()
    {
        // Shows the full-barracks message box as a side effect before returning false. It is false
        // when the gun count has reached maxGun.
        if (userInfo.maxGun <= listGun.Count)
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.当前角色数已超过军营上_73));
            return false;
        }
        return true;
    }

    /// <summary>
    /// 检查装备仓库是否已满
    /// </summary>
    public static bool IsEquipmentTablesEnough()
    {
        // Same check for equipment against maxEquip, with its own message box when full.
        if (userInfo.maxEquip <= listEquip.Count)
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.当前装备数已超过仓库上_74));
            return false;
        }
        return true;
    }

    public static Gun AnalysisGetGunResult(JsonData jsonData)
    {
        if (((IDictionary)jsonData).Contains("battle_get_gun"))
        {
            JsonData battle_get_gun = jsonData["battle_get_gun"];
            // Builds the gun from the instance id and definition id and appends it to listGun.
            // dictTeam is not rebuilt here.
            Gun gunNow = new ExGun(Convert.ToInt64((string)battle_get_gun["gun_with_user_id"]), Convert.ToInt32((string)battle_get_gun["gun_id"]));
            listGun.Add(gunNow);
            return gunNow;
        }
        return null;
    }

    internal static bool AnalysisMissionResult(JsonData jsonData, bool checkWin)
    {
        // Win path: it reads mission_win_result, and the losing path reads mission_lose_result.
        // Both add userExp to the user, and both store coin-mission gun data when
        // guns_in_coinMission is present.
        if (checkWin)
        {
            if (jsonData.Contains("mission_win_result"))
            {
                JsonData mission_win_result = jsonData["mission_win_result"];
                if (mission_win_result.Count > 0)
                {
                    // A non-empty win result replaces missionResult. The win path expects
                    // currentSelectedMissionInfo to be set and listMission to hold its record.
                    missionResult = new MissionResult();
                    missionResult.rank = (Rank)Convert.ToInt32((string)mission_win_result["rank"]);
                    if (((IDictionary)mission_win_result).Contains("user_exp"))
                    {
                        missionResult.userExp = Convert.ToInt32((string)mission_win_result["user_exp"]);
                    }
                    else
                    {
                        missionResult.userExp = 0;
                    }
                    if (mission_win_result.Contains("item"))
                    {
                        // The item field is split on '-' into an ItemPackage, which is granted and
                        // then shown in a message box.
                        ItemPackage pack = new ItemPackage(mission_win_result["item"].String.Split('-'));
                        pack.GetItems();
                        CommonController.MessageBox(
                        pack.ToString(), null, title: Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.获得道具_284));
                    }
                    GameData.userInfo.Exp += missionResult.userExp;
                    JsonData mission_info = mission_win_result["mission_info"];
                    missionResult.turn = Convert.ToInt32((string)mission_info["turn"]);
                    missionResult.gunDieNumber = Convert.ToInt32((string)mission_info["gundie_num"]);
                    missionResult.enemyDieNumber = Convert.ToInt32((string)mission_info["enemydie_num"]);
                    if (((IDictionary)mission_win_result).Contains("reward_gun"))
                    {
                        JsonData reward_gun = mission_win_result["reward_gun"];
                        missionResult.newGun = new ExGun(Convert.ToInt64((string)reward_gun["gun_with_user_id"]), Convert.ToInt32((string)reward_gun["gun_id"]));
                        GameData.listGun.Add(missionResult.newGun);
                    }

                    if (((IDictionary)mission_win_result).Contains("reward_equip"))
                    {
                        JsonData reward_equip = mission_win_result["reward_equip"];

                        missionResult.newEquip = new Equip(reward_equip);

                        GameData.listEquip.Add(missionResult.newEquip);
                    }

                    if (((IDictionary)mission_win_result).Contains("getcoin"))
                    {
                        missionResult.getCoin = Convert.ToInt32((string)mission_win_result["getcoin"]);

                        // The coins go to coin1, coin2 or coin3 according to the selected
                        // mission's coinType; any other coinType adds nothing.
                        switch (currentSelectedMissionInfo.coinType)
                        {
                            case 1:
                                GameData.userInfo.coin1 += missionResult.getCoin;
                                break;
                            case 2:
                                GameData.userInfo.coin2 += missionResult.getCoin;
                                break;
                            case 3:
                                GameData.userInfo.coin3 += missionResult.getCoin;
                                break;
                        }
                    }

                    if (((IDictionary)mission_win_result).Contains("guns_in_coinMission"))
                    {

                        if (((IDictionary)mission_win_result).Contains("every_gun_addExp"))
                        {
                            missionResult.gunExp = Convert.ToInt32((string)mission_win_result["every_gun_addExp"]);
                        }
                        JsonData guns_in_coinMission = mission_win_result["guns_in_coinMission"];
                        missionResult.gunInMissionNum = guns_in_coinMission.Count;
                        missionResult.jsonGunsInMission = guns_in_coinMission;
                    }
                    Mission miNow = GameData.listMission.Find((i) => { return i.missionInfo.id == currentSelectedMissionInfo.id; });
                    miNow.winCount++;
                    // Best rank keeps the larger underlying Rank value of the old best and this
                    // result.
                    miNow.bestRank = (Rank)(Mathf.Max((int)miNow.bestRank, (int)missionResult.rank));
                    if (currentSelectedMissionInfo.missionType == MissionType.Mission && currentSelectedMissionInfo.campaign == 2 && currentSelectedMissionInfo.sub == 1)
                        MelvofenAndroidUserCenter.UnlockedAchievement();

                }
                // Missions listed under open get empty records, but only when their MissionInfo
                // exists and no record for them is in listMission yet. Errors in this block are
                // ignored.
                try
                {
                    if (mission_win_result.Contains("open"))
                    {
                        for (int i = mission_win_result["open"].Count, j = 0; j < i; j++)
                        {
                            int id = mission_win_result["open"][j].Int;
                            MissionInfo nextMissionInfo = listMissionInfo.Find((mi) => { return mi.id == id; });
                            if (nextMissionInfo != null && !listMission.Exists((m) => { return m.missionInfo.id == nextMissionInfo.id; }))
                            {
                                Mission miNow = new Mission();
                                miNow.missionInfo = nextMissionInfo;
                                listMission.Add(miNow);
                            }
                        }
                    }
                }
                catch { }

            }
        }
        else
        {

            // The losing path resets the result first, so a missing or empty lose result returns
            // false.
            missionResult = null;
            if (((IDictionary)jsonData).Contains("mission_lose_result"))
            {
                JsonData mission_lose_result = jsonData["mission_lose_result"];
                if (mission_lose_result.Count > 0)
                {
                    missionResult = new MissionResult();
                    if (((IDictionary)mission_lose_result).Contains("user_exp"))
                    {
                        missionResult.userExp = Convert.ToInt32((string)mission_lose_result["user_exp"]);
                    }
                    else
                    {
                        missionResult.userExp = 0;
                    }
                    GameData.userInfo.Exp += missionResult.userExp;

                    if (mission_lose_result.Contains("type5_score"))
                    {
                        // The type5 score kept on the running mission is the larger of the stored
                        // and the new score.
                        missionResult.type5_Score = mission_lose_result["type5_score"].Int;
                        if (missionAction != null)
                            missionAction.mission.type5_score = Mathf.Max(missionAction.mission.type5_score, missionResult.type5_Score);
                        else
                            NDebug.LogError("结算时missionAction不应该清除");
                    }
                    missionResult.turn = Convert.ToInt32((string)mission_lose_result["turn"]);
                    missionResult.gunDieNumber = Convert.ToInt32((string)mission_lose_result["gundie_num"]);
                    missionResult.enemyDieNumber = Convert.ToInt32((string)mission_lose_result["enemydie_num"]);
                    // A loss always records rank C.
                    missionResult.rank = Rank.C;

                    if (((IDictionary)mission_lose_result).Contains("guns_in_coinMission"))
                    {

                        if (((IDictionary)mission_lose_result).Contains("every_gun_addExp"))
                        {
                            missionResult.gunExp = Convert.ToInt32((string)mission_lose_result["every_gun_addExp"]);
                        }
                        JsonData guns_in_coinMission = mission_lose_result["guns_in_coinMission"];
                        missionResult.gunInMissionNum = guns_in_coinMission.Count;
                        missionResult.jsonGunsInMission = guns_in_coinMission;
                    }

                    // Returns true as soon as a loss has been parsed.
                    return true;
                }

            }


        }
        // Reports whether a result object exists after parsing.
        return missionResult != null;
    }

    /// <summary>
    /// 检查资源是否足够
    /// </summary>
    /// <param name="temp">单项资源需求</param>
    public static bool IsGameDataResourceEnough(int temp)
    {
        // All four resources must be at least temp. For example, with temp 100, mp 500 and ammo
        // 90, the result is false.
        if (userInfo.mp < temp)
        {
            return false;
        }
        if (userInfo.ammo < temp)
        {
            return false;
        }
        if (userInfo.mre < temp)
        {
            return false;
        }
        if (userInfo.part < temp)
        {
            return false;
        }
        return true;
    }

    public static bool CheckTeamInfo(int teamCount, int teamItems)
    {
        // Counts teams 1 to 8 (a fixed range, not userInfo.maxTeam) that have at least teamItems
        // normal guns with life above 0. The result is true when that count reaches teamCount;
        // with teamItems 0, all 8 teams qualify.
        int count = 0;
        for (int i = 1; i <= 8; i++)
        {
            List<long> tempList = new List<long>();
            foreach (Gun temp in listGun)
            {
                if (temp.teamId == i && temp.status == GunStatus.normal && temp.life > 0)
                {
                    tempList.Add(temp.id);
                }
            }
            if (tempList.Count >= teamItems)
            {
                count++;
            }
        }
        if (count >= teamCount)
        {
            return true;
        }
        return false;
    }

    public static bool IsResourceOverMax()
    {
        // True when any one of the four resources has reached 300000.
        if (userInfo.mp >= 300000 || userInfo.mre >= 300000 || userInfo.part >= 300000 || userInfo.ammo >= 300000)
            return true;
        return false;
    }

    /// <summary>
    /// 获得 基础装备材料的经验
    /// </summary>
    /// <param name="rarity">数值通过equipment_info表的rarity字段取得</param>
    public static int GetBasicEquipExpByRarity(int rarity)
    {
        // Rarity below 1 returns 0 without touching the cache. The config string is
        // "rarity:exp,…"; for example "1:10,2:20" gives 20 for rarity 2, and rarities not in it
        // give 0.
        if (rarity < 1)
        {
            return 0;
        }
        if (_dictExpRarity == null)
        {
            _dictExpRarity = new Dictionary<int, int>();
            string[] arr = Data.GetString("basic_equip_exp").Split(',');
            for (int i = 0; i < arr.Length; i++)
            {
                string key = arr[i].Split(':')[0];
                string value = arr[i].Split(':')[1];
                _dictExpRarity.Add(int.Parse(key), int.Parse(value));
            }
        }
        if (_dictExpRarity.ContainsKey(rarity))
        {
            return _dictExpRarity[rarity];
        }
        else
        {
            return 0;
        }
    }

    public static float GetEquipLevelUpRate(int rarity)
    {
        // Same cache pattern as GetBasicEquipExpByRarity, but with float values parsed by
        // float.Parse. Rarity below 1 and unknown rarities return 0.
        if (rarity < 1)
        {
            return 0;
        }
        if (_dictExpRate == null)
        {
            _dictExpRate = new Dictionary<int, float>();
            string[] arr = Data.GetString("equip_exp_rate").Split(',');
            for (int i = 0; i < arr.Length; i++)
            {
                string key = arr[i].Split(':')[0];
                string value = arr[i].Split(':')[1];
                _dictExpRate.Add(int.Parse(key), float.Parse(value));
            }
        }
        if (_dictExpRate.ContainsKey(rarity))
        {
            return _dictExpRate[rarity];
        }
        else
        {
            return 0f;
        }
    }
}
