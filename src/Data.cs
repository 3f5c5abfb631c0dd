/*
 * Holds the game's config parameters and answers many small state queries for the UI and game
 * flow, all as static members. ReadInfo fills three typed dictionaries (int, string, double) from
 * a JSON array, and the Get* lookups read them, so ReadInfo has to run before any lookup. Most
 * other methods read or prune the shared lists in GameData, covering mail, carnival, missions,
 * guns, development, defense trial and Kalina. Several results are cached lazily in static fields
 * and rebuilt only when those fields are empty. Localized text is loaded from a CSV asset into
 * GameData.listLanguageInfo on the first GetLang call that finds the dictionary null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GF.Battle;
using LitJson;

public class Data {
	/// <summary>
	/// Filled only by ReadInfo and read by GetInt and GetBool; it is null until ReadInfo has run.
	/// </summary>
	public static Dictionary<string, int> dictionaryIntParamter;
    private static Dictionary<string, string> dictionaryStringParamter;
    private static Dictionary<string, double> dictionaryDoubleParamter;
    /// <summary>
    /// Lazily built caches for the defense trial; see the defenseTrialMissionInfo,
    /// defenseTrialSpotAction and InitCheckPointTrialId members.
    /// </summary>
    private static MissionInfo _defenseTrialMissionInfo;
    private static SpotAction _defenseTrialSpotAction;
    private static List<int> listCheckPointTrialId;

    public static int night_radar_range = 0;
    public static int night_hand_gun_range = 0;
    /// <summary>
    /// Cache for GetFloatFromStringArray, keyed by config key and then by element index; ReadInfo
    /// does not clear it.
    /// </summary>
    private static Dictionary<string, Dictionary<int, float>> dictConfigDataArray = new Dictionary<string, Dictionary<int, float>>();
    /// <summary>
    /// Cache for GetGunBasicAttribute, keyed by gun type and then by attribute name.
    /// </summary>
    private static Dictionary<GunType, Dictionary<string, float>> dictGunBaseAttri = new Dictionary<GunType, Dictionary<string, float>>();
    /// <summary>
    /// NeedsRecoverResource compares this timestamp, in seconds, with the current server time.
    /// </summary>
    public static int lastRecoverTime = 0;

    /// <summary>
    /// Replaces all three dictionaries, so a second call drops every earlier value. Each element
    /// needs parameter_type, parameter_name and parameter_value. Rows with any other type are
    /// skipped, and a repeated name within one type makes Dictionary.Add throw. "float" rows are
    /// stored as double.
    /// </summary>
    public static void ReadInfo(JsonData jsonData){
		dictionaryIntParamter = new Dictionary<string, int> ();
		dictionaryStringParamter = new Dictionary<string, string> ();
		dictionaryDoubleParamter = new Dictionary<string, double> ();
		for (int i = 0; i < jsonData.Count; i++) {
			switch (jsonData [i] ["parameter_type"].String) {
			case "int":
				int intPara = jsonData [i] ["parameter_value"].Int;
				dictionaryIntParamter.Add (jsonData [i] ["parameter_name"].String, intPara);
				break;
			case "string":
				string stringPara = jsonData [i] ["parameter_value"].String;
				dictionaryStringParamter.Add (jsonData [i] ["parameter_name"].String, stringPara);
				break;
			case "float":
				double doublePara = jsonData [i] ["parameter_value"].Double;
				dictionaryDoubleParamter.Add (jsonData [i] ["parameter_name"].String, doublePara);
				break;
			}
		}
	}

	/// <summary>
	/// A missing key is logged and reads as false. Only a stored value of exactly 1 counts as true,
	/// so 2 reads as false.
	/// </summary>
	public static bool GetBool(string key){
		if (!dictionaryIntParamter.ContainsKey (key)) {
			NDebug.LogError ("GameConfig表中缺少" + key, string.Empty);
			return false;
		}
		return dictionaryIntParamter [key] == 1;
	}

	/// <summary>
	/// A missing key returns 0 after logging, so callers cannot tell it apart from a stored 0.
	/// </summary>
	public static int GetInt(string key){
		if (!dictionaryIntParamter.ContainsKey (key)) {
			NDebug.LogError ("GameConfig表中缺少" + key, string.Empty);
			return 0;
		}
		return dictionaryIntParamter [key];
	}

	public static double GetDouble(string key){
		if (!dictionaryDoubleParamter.ContainsKey (key)) {
            NDebug.LogError("GameConfig表中缺少" + key, string.Empty);
			return 0;
		}
		return dictionaryDoubleParamter [key];
	}

	public static string GetString(string key){
		if (!dictionaryStringParamter.ContainsKey (key)) {
            NDebug.LogError("GameConfig表中缺少" + key, string.Empty);
			return string.Empty;
		}
		return dictionaryStringParamter [key];
	}

	public static int GetMaxTeam(){
		return 8;
	}

    /// <summary>
    /// Reads the string parameter for key, splits it on splitChar, converts element id and caches
    /// it. For example, the value "0.5,1.2,3" with id 1 gives 1.2. A cached value is returned even
    /// after ReadInfo reloads the strings. Unlike GetString, a missing key throws here, and so does
    /// an id past the end of the array.
    /// </summary>
    public static float GetFloatFromStringArray(string key, int id, char splitChar = ',')
    {
        if (!dictConfigDataArray.ContainsKey(key))
        {
            dictConfigDataArray.Add(key, new Dictionary<int, float>());
        }
        if (!dictConfigDataArray[key].ContainsKey(id))
        {
            dictConfigDataArray[key].Add(id, (float)Convert.ToDouble(dictionaryStringParamter[key].Split(new char[] { splitChar })[id]));
        }
        return dictConfigDataArray[key][id];
    }

    /// <summary>
    /// GameData.jsonGunType is indexed by (int)type - 1, so the gun type with value 1 reads element
    /// 0. Each type and key pair is read from JSON only once.
    /// </summary>
    public static float GetGunBasicAttribute(GunType type, string key)
    {
        if (!dictGunBaseAttri.ContainsKey(type))
        {
            dictGunBaseAttri.Add(type, new Dictionary<string, float>());
        }
        if (!dictGunBaseAttri[type].ContainsKey(key))
        {
            dictGunBaseAttri[type].Add(key, (float)GameData.jsonGunType[(int)type - 1][key].Double);
        }
        return dictGunBaseAttri[type][key];
    }

    /// <summary>
    /// Keeps a set of values in one PlayerPrefs string as "|a|b|c", with each value prefixed by
    /// '|'. A value already stored as an entry is not added again.
    /// </summary>
    public static void SetPlayerPrefStrings(string key, string value)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string allRecords = PlayerPrefs.GetString(key);
            // Appending "|" lets the last entry match too. With "|3|12", value "12" finds "|12|"
            // and nothing is written, while value "1" is not found and the string becomes
            // "|3|12|1".
            if (!(allRecords + "|").Contains(string.Format("|{0}|", value)))
            {
                allRecords += string.Format("|{0}", value);
                PlayerPrefs.SetString(key, allRecords);
            }
        }
        else
        {
            PlayerPrefs.SetString(key, string.Format("|{0}", value));
        }
    }

    /// <summary>
    /// Checks for a whole entry in the stored "|a|b" string, so "1" is not found in "|12".
    /// </summary>
    public static bool GetPlayerPrefStringsExists(string key, string value)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string allRecords = PlayerPrefs.GetString(key);
            return (allRecords + "|").Contains(string.Format("|{0}|", value));
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Removes every entry equal to value in one go. This relies on the '|' prefix written by
    /// SetPlayerPrefStrings.
    /// </summary>
    public static void DelPlayerPrefStrings(string key, string value)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string allRecords = PlayerPrefs.GetString(key);
            // This is only a substring test that decides whether to rewrite. With "|12" and value
            // "1" it passes, and the rewrite below keeps "12", so the stored text is unchanged.
            if (allRecords.Contains(value))
            {
                // The leading '|' makes Split return an empty first element, and the Length filter
                // drops it. For example, "|3|12|3" with value "3" becomes "|12". Removing the last
                // entry stores an empty string rather than deleting the key.
                allRecords = string.Concat(allRecords.Split('|').Where(s => s.Length > 0 && s != value).Select(s => "|" + s).ToArray());
                PlayerPrefs.SetString(key, allRecords);
            }
        }
    }

    public static void DelKeyFromPlayerPref(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.DeleteKey(key);
        }
    }

    /// <summary>
    /// The dictionary serves only as a set of subIds from carnivalPrize mails. The method returns
    /// true when the running carnival has a reward prize whose key is one of those subIds and is no
    /// greater than the player's current carnival PT. It returns false when no carnival is running.
    /// </summary>
    public static bool ExistsNewCarnivalPrizeRewards()
    {
        var dictPrizeNumber = new Dictionary<long, int>();
        for (int i = 0; i < GameData.listMail.Count; i++)
        {
            Mail mail = GameData.listMail[i];
            if (mail.type == MailType.carnivalPrize && !dictPrizeNumber.ContainsKey(mail.subId))
            {
                dictPrizeNumber.Add(mail.subId, 0);
            }
        }

        CarnivalInfo carnivalInfo = Data.GetCurrentCarnival();
        if (carnivalInfo == null)
        {
            return false;
        }
        foreach (var item in carnivalInfo.dictRewardPrize)
        {
            // For example, a mail with subId 500 gives true at 600 PT and false at 400 PT.
            // GetCarnivalPT looks up the current carnival again on each iteration.
            if (dictPrizeNumber.ContainsKey(item.Key) && item.Key <= Data.GetCarnivalPT())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when any task in this label has a carnivalTask mail whose subId equals the task id. The
    /// overload with no arguments below checks for any carnivalTask mail at all.
    /// </summary>
    public static bool ExistsNewCarnivalTaskRewards(CarnivalLabelInfo labelInfo)
    {
        var dictTaskid = new Dictionary<long, int>();
        for (int i = 0; i < GameData.listMail.Count; i++)
        {
            Mail mail = GameData.listMail[i];
            if (mail.type == MailType.carnivalTask && !dictTaskid.ContainsKey(mail.subId))
            {
                dictTaskid.Add(mail.subId, 0);
            }
        }

        for (int j = 0; j < labelInfo.listCarnivalTasks.Count; j++)
        {
            if (dictTaskid.ContainsKey(labelInfo.listCarnivalTasks.GetDataByIndex(j).id))
            {
                return true;
            }
        }
        return false;
    }

    public static bool ExistsNewCarnivalTaskRewards()
    {
        return GameData.listMail.Exists(m => m.type == MailType.carnivalTask);
    }

    public static bool CanGatSharePrize()
    {
        // The check is strict, so the prize stays unavailable at exactly nextShareTime.
        return GameData.GetCurrentTimeStamp() > GameData.userInfo.nextShareTime;
    }

    public static ShareInfo GetShareInfoByType(ShareController.ShareType type, cn.sharesdk.unity3d.PlatformType platform)
    {
        return GameData.listShareInfo.Find(si => si.type == type && platform == si.platform);
    }

    public static Package GetWeeklySharePrize()
    {
        // The weekly share prize is read from the fixed package id 10000.
        return GameData.listPrize.GetDataById(10000L);
    }

    /// <summary>
    /// Assumes a carnival is running. ExistsNewCarnivalPrizeRewards checks this before it calls
    /// here.
    /// </summary>
    public static int GetCarnivalPT()
    {
        return GameData.GetItem(GetCurrentCarnival().ptItemId);
    }

    /// <summary>
    /// Returns -1 when no draw event is running, which keeps that case apart from holding 0 of the
    /// event item.
    /// </summary>
    public static int GetDrawEventItemAmount()
    {
        if (GetCurrentDrawEvent() == null)
        {
            return -1;
        }
        return GameData.GetItem(GetCurrentDrawEvent().itemId);
    }

    public static bool IsBlackCardOpen()
    {
        // Any non-zero value turns the feature on. A missing key makes GetInt return 0, which
        // reads as off.
        return Data.GetInt("black_card _available") != 0;
    }

    /// <summary>
    /// Both time bounds are strict. If events overlap, the first one in list order wins;
    /// GetCurrentCarnival below works the same way.
    /// </summary>
    internal static DrawEventInfo GetCurrentDrawEvent()
    {
        return GameData.listDrawEventInfo.Find(ci => ci.startTime < GameData.GetCurrentTimeStamp() && ci.endTime > GameData.GetCurrentTimeStamp());
    }

    internal static CarnivalInfo GetCurrentCarnival()
    {
        return GameData.listCarnivalInfo.Find(ci => ci.startTime < GameData.GetCurrentTimeStamp() && ci.endTime > GameData.GetCurrentTimeStamp());
    }

    public static SpotAction GetEngageSpotAction()
    {
        // Picks the first spot that has both an enemy and a friendly team, and logs its ids.
        SpotAction result = GameData.listSpotAction.Find(sa => sa.enemyTeamId != 0 && sa.friendlyTeamId != 0);
        if (result != null)
        {
            NDebug.Log("检测交战SpotID" + result.spotInfo.id + "敌方ID" + result.enemyTeamId + "己方ID" + result.friendlyTeamId, string.Empty);
        }
        return result;
    }

    /// <summary>
    /// Despite the name, this returns the number of the first team, from 1 to maxTeam, that has
    /// guns but none at location 1. Teams with no guns are skipped. It returns -1 when every
    /// staffed team has a gun at location 1.
    /// </summary>
    public static int EveryTeamHasLeader()
    {
        for (int teamInedx = 1; teamInedx <= GameData.userInfo.maxTeam; teamInedx++)
        {
            List<Gun> list = GameData.listGun.FindAll(g => g.teamId == teamInedx);
            if (list.Count == 0)
            {
                continue;
            }
            if (!list.Exists(g => g.location == 1))
            {
                return teamInedx;
            }
        }
        return -1;
    }

    public static bool NeedsPopupEvent()
    {
        int currentTimeStamp = GameData.GetCurrentTimeStamp();
        // True inside the half-open window from updateStartTime up to, but not including,
        // updateEndTime.
        return currentTimeStamp >= ConnectionController.currentServer.updateStartTime && currentTimeStamp < ConnectionController.currentServer.updateEndTime;
    }

    /// <summary>
    /// Returns 0 for an empty list, and also when every id is 0 or below, because max starts at 0.
    /// </summary>
    public static long GetMaxMailId()
    {
        long max = 0L;
        if (GameData.listMail.Count == 0)
        {
            return 0L;
        }
        foreach (var current in GameData.listMail)
        {
            max = ((current.id <= max) ? max : current.id);
        }
        return max;
    }

    public static void RemoveAllExpiredMails()
    {
        // Removes mails whose endTime is at or before now, exactly as CleanExpiredMails does.
        GameData.listMail.RemoveAll( m => m.endTime <= GameData.GetCurrentTimeStamp());
    }

    public static bool NeedsRefreshGoodList()
    {
        
        // A refresh is needed when the list is empty, which is the state UpdateDailyData leaves it
        // in. It is also needed when some good has expired. Goods with endTime -1, and the
        // payToGem and payToMonthly types, never count as expired here.
        return GameData.listMallGood.Count == 0 || GameData.listMallGood.Exists(mg => mg.endTime < GameData.GetCurrentTimeStamp() && mg.endTime != -1 && mg.type != GoodType.payToGem && mg.type != GoodType.payToMonthly);
    }

    public static float GetUserExpFillAmount()
    {
        return GameData.GetExpBarFillAmount(GameData.userInfo.Exp, GameData.userInfo.level, true);
    }

    public static bool NeedsAttendance()
    {
        // True when the next attendance time has passed and at least one of the two guide checks
        // passes.
        return GameData.userRecord.nextAttendanceType1Time <= GameData.GetCurrentTimeStamp() && (CommonGuideController.Instance.CheckGuide(GuideType.isAutoMissionToSub2Campaign1) || CommonGuideController.Instance.CheckGuide(GuideType.isReinforcementStart));
    }

    public static AdjutantInfo GetAdjutantInfo()
    {
        return GameData.userRecord.adjutant;
    }

    /// <summary>
    /// Treats the argument as a length in seconds. With one day or more it shows days and hours,
    /// otherwise hours and minutes, and seconds are dropped. For example, 90061 becomes day 1, hour
    /// 1 (shown as days and hours), and 3700 becomes hour 1, minute 1.
    /// </summary>
    public static string FormatTimeStamp(int timeStamp)
    {
        int timeLeft = timeStamp;
        int day = timeLeft / 86400;
        int hour = timeLeft % 86400 / 3600;
        int minute = timeLeft % 3600 / 60;
        if (day > 0)
        {
            return string.Format("{0}" + GetLang(LanguageConfig.ELANS_TYPE_COMMON.天_122) + "{1}" + GetLang(LanguageConfig.ELANS_TYPE_COMMON.小时_121), day, hour);
        }
        return string.Format("{0}" + GetLang(LanguageConfig.ELANS_TYPE_COMMON.小时_121) + "{1}" + GetLang(LanguageConfig.ELANS_TYPE_COMMON.分钟_120), hour, minute);
    }

    public static void UpdateDailyData()
    {
        // Runs once the server's next midnight has passed. ReCaculServerTomorrowZero returns a
        // count, and serverWeekday is advanced by that count. The mall, attendance and banner
        // lists are emptied so their refresh checks reload them. Kalina's daily click count is
        // reset and expired mail is dropped.
        if (GameData.GetCurrentTimeStamp() > GameData.serverTomorrowZero)
        {
            int num = GameData.ReCaculServerTomorrowZero();
            GameData.listMallGood = new List<MallGood>();
            GameData.listAttendanceInfo = new List<AttendanceInfo>();
            GameData.listEventBannerInfo = new List<EventBannerInfo>();

            for (int i = 0; i < num; i++)
            {
                GameData.serverWeekday++;
            }
            GameData.kalinaFavorInfo.favorClickedNum = 0;
            Data.RemoveAllExpiredMails();
        }
    }

    public static bool NeedsRecoverResource()
    {
        // True once more than 180 seconds have passed since lastRecoverTime.
        return GameData.GetCurrentTimeStamp() - lastRecoverTime > 180;
    }

    /// <summary>
    /// At level 155 or below the limit is 5*(level+28)^1.9/100, floored and then multiplied by 100.
    /// Level 72 gives 5*100^1.9 ≈ 31548, then 315.48, floored to 315, then 31500. Above 155 the
    /// limit is linear, so level 156 gives 500*200 = 100000.
    /// </summary>
    public static int GetRecoverResourceLimit()
    {
        int level = GameData.userInfo.level;
        if (level <= 155)
        {
            return Mathf.FloorToInt(5f * Mathf.Pow((float)(level + 28), 1.9f) / 100f) * 100;
        }
        return (level + 344) * 200;
    }

    public static UserInfo GetUserInfo()
    {
        return GameData.userInfo;
    }

    public static bool ExistsGunToDevelop()
    {
        int currentTimeStamp = GameData.GetCurrentTimeStamp();
        // A gun or special gun development counts as finished once startTime + developDuration is
        // strictly earlier than now. ExistsEquipToDevelop below applies the same rule to
        // equipment.
        return GameData.listDevelopAction.Exists(da => (da.type == DevelopType.Gun || da.type == DevelopType.SpecialGun) && da.gunInfo.developDuration + da.startTime < currentTimeStamp);
    }

    public static bool ExistsEquipToDevelop()
    {
        int currentTimeStamp = GameData.GetCurrentTimeStamp();
        return GameData.listDevelopAction.Exists(da => da.type == DevelopType.Equipment && da.equipInfo.developDuration + da.startTime < currentTimeStamp);
    }

    /// <summary>
    /// Records the id of each gun suggested now in the "LocalGunsIgnoreCombineSuggest" PlayerPrefs
    /// set. GetGunsSuggestedToCombine reads that string to leave these guns out.
    /// </summary>
    public static void AddGunsToLocalCombineIgnoreList()
    {
        foreach (var item in GetGunsSuggestedToCombine())
        {
            Data.SetPlayerPrefStrings("LocalGunsIgnoreCombineSuggest", item.id.ToString());
        }
    }

    public static List<Gun> GetGunsSuggestedToCombine()
    {
        string strListGuns = PlayerPrefs.GetString("LocalGunsIgnoreCombineSuggest");
        // A gun is suggested when its id is not in the ignore string, its level reaches
        // arrLevelLimitNumber[number-1] and its number is not 5. It also needs either enough
        // unlocked copies of the same gun info with teamId 0, not counting itself, or enough core.
        // The copy threshold is numberNeedRate[number-1] and the core threshold is
        // rankNeedCore[rank-2]*numberNeedRate[number-1]. Number 1 reads index 0, and rank 2 reads
        // index 0.
        List<Gun> list = GameData.listGun.FindAll( g => !strListGuns.Contains(g.id + "")  && g.level >= Ratio.arrLevelLimitNumber[g.number - 1] && g.number != 5 && (GameData.listGun.FindAll(gs => !gs.isLocked && gs.teamId == 0 && gs != g && gs.info.id == g.info.id).Count >= Ratio.numberNeedRate[g.number - 1] || GameData.userInfo.core >= Ratio.rankNeedCore[g.info.rank - 2] * Ratio.numberNeedRate[g.number - 1]));
        return list;

    }

    public static bool ExistsNewMail()
    {
        Data.CleanExpiredMails();
        // Removes expired mail first so it is not reported as new; ExistsNewQuest does the same.
        return GameData.listMail.Exists(Mail.predicateCommonMail(true));
    }

    public static void CleanExpiredMails()
    {
        GameData.listMail.RemoveAll(m => m.endTime <= GameData.GetCurrentTimeStamp());
    }

    public static bool ExistsNewQuest()
    {
        Data.CleanExpiredMails();
        return GameData.listMail.Exists(Mail.predicateQuestMail);
    }

    public static bool ExistsGunToFix()
    {
        // Requires a free repair slot and a damaged gun that is not already being repaired.
        return GameData.userInfo.maxFixSlot > GameData.listFixAction.Count && GameData.listGun.Exists(g => g.isDamaged && !GameData.listFixAction.Exists(fa => fa.gunId == g.id));
    }

    public static bool ExistsNewGood()
    {
        // A restNumber of -1 also passes the != 0 test. The result is true only while
        // MallController.isFirstOpened is also set.
        return GameData.listMallGood.Exists(i => i.type == GoodType.gemToGiftbag && i.restNumber != 0) && MallController.isFirstOpened;
    }

    public static string AVGUnlockNumRatio()
    {
        return AVGUnlockMissionCount + "/" + AVGUnlockMissionInfoCount;
    }

    public static string AVGUnlockPercentRatio()
    {
        // The int cast truncates, so 7 unlocked out of 9 gives 77.7, shown as "77%".
        return string.Format("{0}%", ((int)(100f * (float)AVGUnlockMissionCount / (float)AVGUnlockMissionInfoCount)).ToString());
    }

    public static float AVGUnlockPercent()
    {
        return Convert.ToSingle(AVGUnlockMissionCount) / Convert.ToSingle(AVGUnlockMissionInfoCount);
    }

    public static int AVGUnlockMissionCount
    {
        get
        {
            // Counts normal, Emergency and Night missions with campaign 0 or higher, best rank
            // above B and an entry in listAVGPlayBack.
            return GameData.listMission.FindAll(m => 
                (m.missionInfo.missionType == MissionType.normal || m.missionInfo.missionType == MissionType.Emergency || m.missionInfo.missionType == MissionType.Night) 
                && m.missionInfo.campaign >= 0 && m.bestRank > DropRank.B 
                && GameData.listAVGPlayBack.Exists(p => p.missionId == m.missionInfo.id)).Count;
        }
    }

    public static int AVGUnlockMissionInfoCount
    {
        get
        {
            return GameData.listAVGPlayBack.Count;
        }
    }

    /// <summary>
    /// Activity missions return a fixed "SP" and are not localized. Types not listed here give an
    /// empty string.
    /// </summary>
    public static string ExChangeMissionTypeToString(MissionType type)
    {
        switch (type)
        {
            case MissionType.Activity:
                return "SP";
            case MissionType.normal:
                return GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.普通_25);
            case MissionType.Emergency:
                return GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.紧急_27);
            case MissionType.simulation:
                return GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.模拟_69);
            case MissionType.Night:
                return GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.夜战_29);
            default:
                return string.Empty;
        }
    }

    public static int AchievementCompletedCount()
    {
        // Returns 0 when the progress dictionary is null or has no "accomplish_achievement_count"
        // entry.
        if (GameData.dictionaryAchievementProgress != null && GameData.dictionaryAchievementProgress.ContainsKey("accomplish_achievement_count"))
        {
            return GameData.dictionaryAchievementProgress["accomplish_achievement_count"];
        }
        return 0;
    }

    public static string SpecialCampaignName(int campaign)
    {
        // Campaign names come from arrContent of the UICharacter with id 3, so campaign 1 reads
        // element 0.
        return GameData.listUICharacter.Find((UICharacter u) => u.id == 3).arrContent[campaign - 1];
    }

    public static Mission FromMissionInfoSelectMission(MissionInfo info)
    {
        // Matches by comparing missionInfo with ==, not by comparing ids.
        return GameData.listMission.Find(m => m.missionInfo == info);
    }

    public static bool IsExistSpecialMissionAVG(int campaign)
    {
        // Checks every pair of playback entry and mission info with no early exit. The result is
        // true when any playback mission belongs to the campaign.
        bool result = false;
        foreach (AVGPlayBackInfo current in GameData.listAVGPlayBack)
        {
            foreach (MissionInfo current2 in GameData.listMissionInfo)
            {
                if (current2.campaign == campaign && current.missionId == current2.id)
                {
                    result = true;
                }
            }
        }
        return result;
    }

    public static bool CanKalinaFavorLevelUp()
    {
        // Takes the last entry in list order whose minFavor has been reached as the level the
        // player qualifies for. For example, with favor 250 and limits at 0, 100 and 300, the
        // entry for 100 is used. If its level is above the current favorLevel, a level-up is
        // possible.
        List<KalinaFavorLevelLimit> list = GameData.listKalinaFavorLevelLimit.FindAll(f => f.minFavor <= GameData.kalinaFavorInfo.currentFavorValue);
        if (list.Count > 0)
        {
            return list[list.Count - 1].level > GameData.kalinaFavorInfo.favorLevel;
        }
        return false;
    }

    public static bool IsCurrentSkinIsUnLocked(int id, int skinId)
    {
        // A skinId of 0 or below means the default skin, which counts as unlocked.
        if (skinId <= 0)
        {
            return true;
        }
        return GameData.listSkin.Exists(skin => skin.info.fitGun == id && skin.info.id == skinId);
    }

    public static devSpInputLevel[] GetSpecialDevInputValue()
    {
        // Expects "special_develop_input" in the form "contract:core,contract:core", where entry i
        // becomes level i+1. For example, "10:5,20:10" gives level 1 with 10 contracts and 5 core,
        // and level 2 with 20 and 10.
        string[] valueString = Data.GetString("special_develop_input").Split(new char[]
        {
            ','
        });
        devSpInputLevel[] array = new devSpInputLevel[valueString.Length];
        for (int i = 0; i < valueString.Length; i++)
        {
            devSpInputLevel devSpInputLevel = new devSpInputLevel();
            devSpInputLevel.level = i + 1;
            devSpInputLevel.gunContract = Convert.ToInt32(valueString[i].Split(new char[]
            {
                ':'
            })[0]);
            devSpInputLevel.core = Convert.ToInt32(valueString[i].Split(new char[]
            {
                ':'
            })[1]);
            array[i] = devSpInputLevel;
        }
        return array;
    }

    public static bool EquipStrenghthenUnlocked()
    {
        return Data.IsMissionCleared(Data.GetInt("equip_strengthen_unlock_mission"));
    }

    public static string EquipStrenghthenUnlockedMissionName()
    {
        return Data.GetMissionNameById(Data.GetInt("equip_strengthen_unlock_mission"));
    }

    public static bool EquipCalibrationUnlocked()
    {
        return Data.IsMissionCleared(Data.GetInt("rectify_pre_mission"));
    }

    public static string EquipCalibrationUnlockedMissionName()
    {
        return Data.GetMissionNameById(Data.GetInt("rectify_pre_mission"));
    }

    /// <summary>
    /// A mission counts as cleared only when its best rank is above B.
    /// </summary>
    private static bool IsMissionCleared(int unlockMissionId)
    {
        return GameData.listMission.Exists(delegate (Mission m)
        {
            return m.missionInfo.id == unlockMissionId && m.bestRank > DropRank.B;
        });
    }

    private static string GetMissionNameById(int missionId)
    {
        MissionInfo missionInfo = GameData.listMissionInfo.Find((MissionInfo m) => m.id == missionId);
        if (missionInfo != null)
        {
            return missionInfo.localName;
        }
        return string.Empty;
    }

    public static bool DefenseTrialUnlocked()
    {
        return IsMissionCleared(GetInt("trial_unlock_mission"));
    }

    public static string DefenseTrialUnlockedMissionName()
    {
        return GetMissionNameById(GetInt("trial_unlock_mission"));
    }

    /// <summary>
    /// The MissionInfo is created once, and its stamina cost is read at that time. specialType is
    /// refreshed on every get from the current trial, falling back to nextTrialId when the current
    /// id has no entry.
    /// </summary>
    public static MissionInfo defenseTrialMissionInfo
    {
        get
        {
            if (_defenseTrialMissionInfo == null)
            {
                _defenseTrialMissionInfo = new MissionInfo();
                _defenseTrialMissionInfo.id = 0;
                _defenseTrialMissionInfo.duplicateType = 4;
                _defenseTrialMissionInfo.missionType = MissionType.simulation;
                _defenseTrialMissionInfo.costbp = GetInt("trial_stamina_cost");
            }
            DefenseTrialInfo trialInfo = GameData.listDefenseTrialInfo.GetDataById(GameData.defenseTrialAction.currentTrialId);
            if (trialInfo == null)
            {
                trialInfo = GameData.listDefenseTrialInfo.GetDataById(GameData.defenseTrialAction.nextTrialId);
            }
            _defenseTrialMissionInfo.specialType = trialInfo.isNight ? MapSpecialType.night : MapSpecialType.none;
            return _defenseTrialMissionInfo;
        }
    }

    public static SpotAction defenseTrialSpotAction
    {
        get
        {
            // The spot action exists only while a team list is set and battleTeamId is positive.
            // Otherwise it is reset to null, and the next valid call builds a new one.
            if (GameData.defenseTrialAction.teamIds != null && GameData.defenseTrialAction.battleTeamId > 0)
            {
                if (_defenseTrialSpotAction == null)
                {
                    _defenseTrialSpotAction = new SpotAction();
                    _defenseTrialSpotAction.belong = Belong.neutral;
                    _defenseTrialSpotAction.spotInfo = new SpotInfo();
                    _defenseTrialSpotAction.spotInfo.mapType = MapType.sim;
                }
                _defenseTrialSpotAction.friendlyTeamId = GameData.defenseTrialAction.battleTeamId;
                _defenseTrialSpotAction.enemyTeamId = GameData.listDefenseTrialInfo.GetDataById(GameData.defenseTrialAction.currentTrialId).enemyTeamInfoId;
            }
            else
            {
                _defenseTrialSpotAction = null;
            }
            return _defenseTrialSpotAction;
        }
    }

    /// <summary>
    /// Built once, in list order, from the trials marked as checkpoints. Later changes to
    /// listDefenseTrialInfo are not picked up.
    /// </summary>
    private static void InitCheckPointTrialId()
    {
        if (listCheckPointTrialId != null)
        {
            return;
        }
        listCheckPointTrialId = new List<int>();
        for (int i = 0, count = GameData.listDefenseTrialInfo.Count; i < count; i++)
        {
            if (GameData.listDefenseTrialInfo.GetDataByIndex(i).isCheckPoint)
            {
                listCheckPointTrialId.Add(GameData.listDefenseTrialInfo.GetDataByIndex(i).id);
            }
        }
    }

    /// <summary>
    /// Needs at least one checkpoint. With checkpoints [5,10,15], wave 7 gives 10 and wave 10 gives
    /// 15. Wave 15 or higher returns the last checkpoint, 15.
    /// </summary>
    public static int GetDefenseTrialNextCheckPoint(int currentWave)
    {
        InitCheckPointTrialId();
        if (currentWave >= listCheckPointTrialId[listCheckPointTrialId.Count - 1])
        {
            return listCheckPointTrialId[listCheckPointTrialId.Count - 1];
        }

        int wave = 0;
        for (int i = 0, count = listCheckPointTrialId.Count; i < count; i++)
        {
            if (listCheckPointTrialId[i] > currentWave)
            {
                wave = listCheckPointTrialId[i];
                break;
            }
        }
        return wave;
    }

    /// <summary>
    /// With checkpoints [5,10,15], wave 3 gives 0, wave 7 gives 5 and wave 10 gives 10. The
    /// backward scan returns the largest checkpoint at or below the wave.
    /// </summary>
    public static int GetDefenseTrialPreviousCheckPoint(int currentWave)
    {
        InitCheckPointTrialId();
        if (currentWave < listCheckPointTrialId[0])
        {
            return 0;
        }

        int wave = 99999;
        for (int i = listCheckPointTrialId.Count - 1; i >= 0; i--)
        {
            if (listCheckPointTrialId[i] <= currentWave)
            {
                wave = listCheckPointTrialId[i];
                break;
            }
        }
        return wave;
    }

    /// <summary>
    /// Callers pass LanguageConfig enum values, which are unboxed to int here. The text table is
    /// loaded on first use. An id of 0 or below, an unknown id or an empty table is logged and
    /// returns an empty string.
    /// </summary>
    public static string GetLang(System.Object cLanID)
    {
        int intID = (int)cLanID;
        string strReturn = string.Empty;
        if (GameData.listLanguageInfo == null)
        {
            GetLabelLansAwake();
        }
        if (intID <= 0)
        {
            Debug.LogError("Language ID was not exist, Error ID is ======>" + intID);
        }
        else if (GameData.listLanguageInfo.Count > 0)
        {
            if (GameData.listLanguageInfo.ContainsKey(intID))
            {
                strReturn = GameData.listLanguageInfo[intID].content;
            }
            else
            {
                Debug.LogError("Language ID was not exist, Error ID is ======>" + intID);
            }
        }
        else
        {
            Debug.LogError("Language list was empty!");
        }
        return strReturn;
    }

    /// <summary>
    /// 初始化游戏语言文本信息字典
    /// </summary>
    public static void GetLabelLansAwake()
    {
        // Each CSV line is parsed by LanguageAnalysis. Reading stops at the first empty line, so
        // any lines after it are ignored. When an id repeats, the first line wins.
        TextAsset textAsset = ResManager.GetObjectByPath("TextData/LanguageData", ".csv", null) as TextAsset;
        if (textAsset == null)
        {
            Debug.LogError("语言文件不存在！");
            return;
        }
        GameData.listLanguageInfo = new Dictionary<int, GfLanguage>();
        string[] lines = textAsset.text.Split(new char[] { '\n' });
        foreach (var item in lines)
        {
            if (item == string.Empty)
            {
                break;
            }
            GfLanguage info = LanguageAnalysis(item);
            if (!GameData.listLanguageInfo.ContainsKey(info.id))
            {
                GameData.listLanguageInfo.Add(info.id, info);
            }
        }
    }

    /// <summary>
    /// 解析语言文本行
    /// </summary>
    public static GfLanguage LanguageAnalysis(string lineText, bool needReplace = true)
    {
        // Expects five comma-separated fields: belong, id, content, font and size. A line with
        // another field count is logged but still parsed, and an empty id is logged and leaves the
        // id at its default.
        GfLanguage resLang = new GfLanguage();
        string[] txt = lineText.Split(new char[] { ',' });
        if (txt.Length != 5)
        {
            Debug.LogError("有一个语言的填写错误  行信息 =======>" + lineText);
        }
        resLang.belong = txt[0];
        if (txt[1] == string.Empty)
        {
            Debug.LogError("有一个语言的ID为空  行信息 =======>" + lineText);
        }
        else
        {
            resLang.id = int.Parse(txt[1]);
        }
        resLang.content = needReplace ? Data.ReplaceSymbol(txt[2]) : txt[2];
        resLang.font = txt[3];
        if (txt[4] != string.Empty)
        {
            // Cuts a trailing "\r" left by CRLF line endings before parsing the size. An empty
            // size field gives 50.
            resLang.size = int.Parse(txt[4].Substring(0, txt[4].IndexOf("\r") > 0 ? txt[4].IndexOf("\r") : txt[4].Length));
        }
        else
        {
            resLang.size = 50;
        }
        return resLang;
    }

    /// <summary>
    /// Replaces each mBeReplaceSymbol[i] with mToReplaceSymbol[i], in index order. The Contains
    /// test looks at the input text, while each Replace works on the result built so far.
    /// </summary>
    private static string ReplaceSymbol(string linText)
    {
        string resultStr = linText;
        for (int i = 0; i < GFLanguageAss.mBeReplaceSymbol.Length; i++)
        {
            if (linText.Contains(GFLanguageAss.mBeReplaceSymbol[i]))
            {
                resultStr = resultStr.Replace(GFLanguageAss.mBeReplaceSymbol[i], GFLanguageAss.mToReplaceSymbol[i]);
            }
        }
        return resultStr;
    }

    public static void GetLocalGuidePre()
    {
        // Each line has the form prefab|list|list. Reading stops at the first empty line, and for
        // a repeated prefab name the first line wins.
        TextAsset textAsset = ResManager.GetObjectByPath("TextData/Guide-Preformated", ".txt", null) as TextAsset;
        if (textAsset == null)
        {
            Debug.LogError("引导语言文件不存在！");
            return;
        }
        GameData.dicGuideForTxt = new Dictionary<string, GFGuideForTxt>();
        string[] lines = textAsset.text.Split(new char[] { '\n' });
        foreach (var item in lines)
        {
            if (item == string.Empty)
            {
                break;
            }
            GFGuideForTxt info = GuideForTxtAnalysis(item);
            if (!GameData.dicGuideForTxt.ContainsKey(info.mPrefabName))
            {
                GameData.dicGuideForTxt.Add(info.mPrefabName, info);
            }
        }
    }

    private static GFGuideForTxt GuideForTxtAnalysis(string _line)
    {

        // A line that does not split into exactly three fields is logged, then parsing goes on.
        string[] arrTxtLine = _line.Split(new char[] { '|' });
        if (arrTxtLine.Length != 3)
        {
            Debug.LogError("有一条引导文本长度错误  行信息=====>" + _line);
        }
        string prefabName = arrTxtLine[0];

        // The second field's comma list is copied into a new array and passed as the second
        // constructor argument. The third field's list below becomes the third argument.
        string[] strLans = arrTxtLine[1].Split(new char[] { ',' });
        string[] achPos = new string[strLans.Length];
        for (int i = 0; i < strLans.Length; i++)
        {
            achPos[i] = strLans[i];
        }

        string[] strPos = arrTxtLine[2].Split(new char[] { ',' });
        string[] achContent = new string[strPos.Length];
        for (int i = 0; i < strPos.Length; i++)
        {
            achContent[i] = strPos[i];
        }

        GFGuideForTxt info = new GFGuideForTxt(prefabName, achPos, achContent);
        return info;
    }

    public static bool CanSpecialDevelopUnlock()
    {
        // Needs the SpecialDevelop function switch to be on and at least 30 normal or Emergency
        // missions with medal3.
        return GameFunctionSwitch.GetGameFuctionOpen(GameFunctionSwitch.GameFunction.SpecialDevelop) && GameData.listMission.FindAll(m => (m.missionInfo.missionType == MissionType.normal || m.missionInfo.missionType == MissionType.Emergency) && m.medal3).Count >= 30;
    }

    public static void SetTextGunType(GunType type, Text textType)
    {
        textType.text = GetGunTypeString(type);
    }

    /// <summary>
    /// Gun types not listed here return an empty string.
    /// </summary>
    public static string GetGunTypeString(GunType type)
    {
        switch (type)
        {

            case GunType.handgun:
                return GetLang(LanguageConfig.ELANS_TYPE_COMMON.手枪_112);
            case GunType.submachinegun:
                return GetLang(LanguageConfig.ELANS_TYPE_COMMON.冲锋枪_113);
            case GunType.sniperRifle:
                return GetLang(LanguageConfig.ELANS_TYPE_COMMON.步枪_114);
            case GunType.assaultRifle:
                return GetLang(LanguageConfig.ELANS_TYPE_COMMON.突击步枪_115);
            case GunType.machinegun:
                return GetLang(LanguageConfig.ELANS_TYPE_COMMON.机枪_116);
            case GunType.shotgun:
                return GetLang(LanguageConfig.ELANS_TYPE_COMMON.霰弹枪_30);
            case GunType.grenadeLauncher:
                return GetLang(LanguageConfig.ELANS_TYPE_COMMON.火箭筒_195);
            default:
                return string.Empty;
        }
    }
    

    /// <summary>
    /// For the level type, picks a random entry at or below the current favor level. For levelUp,
    /// returns the level entry that matches the exact favor level, which can be null. Any other
    /// type picks randomly among its entries. The random pick needs at least one match.
    /// </summary>
    public static KalinaVoiceContent GetRandomKalinaVoiceAndText(KalinaContentType type)
    {
        List<KalinaVoiceContent> list = new List<KalinaVoiceContent>();
        if (type == KalinaContentType.level)
        {
            list = GameData.listKalinaVoiceContent.FindAll(k => k.type == type && k.level <= GameData.kalinaFavorInfo.favorLevel);
        }
        else
        {
            if (type == KalinaContentType.levelUp)
            {
                KalinaVoiceContent kalinaVoiceContent = GameData.listKalinaVoiceContent.Find(c => c.type == KalinaContentType.level && c.level == GameData.kalinaFavorInfo.favorLevel);
                return kalinaVoiceContent;
            }
            list = GameData.listKalinaVoiceContent.FindAll(k => k.type == type);
        }
        int randomIndex = UnityEngine.Random.Range(0, list.Count);
        return list[randomIndex];
    }

    public static MallGood GetMallGoodInfo(GoodType type, int id, int amount)
    {
        // Matches only goods with unlimited stock and no end time, both stored as -1, whose first
        // package item has the given item id and amount.
        return GameData.listMallGood.Find(g => g.type == type && g.restNumber == -1 && g.endTime == -1 && g.package.listItemPackage.Count > 0 && g.package.listItemPackage[0].amount == amount && g.package.listItemPackage[0].info.itemId == id);
    }

}
