/*
 * AdjutantInfo wraps either an NPC definition or a gun definition, and its accessors forward the
 * id, name and code to whichever one is set. UserRecord parses the player's record JSON:
 * attendance progress, a battle-point purchase count that resets each server day, spend points,
 * gem mall ids, login days and the chosen adjutant. The adjutant getter returns the stored choice,
 * and when there is none it falls back to DefaultAdjutant. That method builds the default from the
 * gun at location 1 of team 1, or from the first NPC when no such gun exists.
 */
using System;
using System.Collections.Generic;
using LitJson;
using GF.Battle;
using UnityEngine;

public class AdjutantInfo
{
    /// <summary>
    /// Each constructor sets one of these two fields and leaves the other null.
    /// </summary>
    private NpcInfo npcInfo = null;
    private GunInfo gunInfo = null;
    public int skinid = 0;
    public bool isDamage = false;

    public AdjutantInfo(NpcInfo info)
    {
        npcInfo = info;
        gunInfo = null;
        skinid = 0;
        isDamage = false;
    }

    public AdjutantInfo(GunInfo info, int skin = 0, bool damage = false)
    {
        npcInfo = null;
        gunInfo = info;
        skinid = skin;
        isDamage = damage;
    }

    public bool IsNpc()
    {
        return npcInfo != null;
    }

    public long GetID()
    {
        if (npcInfo != null)
        {
            return npcInfo.GetID();
        }
        else if (gunInfo != null)
        {
            return gunInfo.id;
        }
        
        // Reached only when the constructor was given null.
        return -1;
    }

    public string GetName()
    {
        if (npcInfo != null)
        {
            return npcInfo.name;
        }
        else if (gunInfo != null)
        {
            return gunInfo.name;
        }

        return string.Empty;
    }

    public string GetCode()
    {
        if (npcInfo != null)
        {
            return npcInfo.code;
        }
        else if (gunInfo != null)
        {
            return gunInfo.code;
        }

        return string.Empty;
    }
}

public class UserRecord
{
    public int attendanceType1Progress;
    public int nextAttendanceType1Time;

    public int attendanceType2Progress;
    public int nextAttendanceType2Time;

    public int bpBuyCount
    {
        get
        {
            Data.UpdateDailyData();

            // serverTomorrowZero minus 86400 seconds is the start of the current server day; with
            // tomorrowZero at 1,000,000 the limit is 913,600, and a last purchase before that
            // belongs to an earlier day.
            if (lastBpBuyTime >= GameData.serverTomorrowZero - 86400)
            {
                return _bpBuyCount;
            }
            else
            {
                // The reset is written back, so later reads stay at zero until a new purchase is
                // set.
                _bpBuyCount = 0;
                return 0;
            }
        }
        // The setter stores the raw value; the daily reset happens only when the count is read.
        set { _bpBuyCount = value; }
    }
    public double spendPoint;
    
    public int lastBpBuyTime;
    private int _bpBuyCount = 0;

	//存储在DefaultTeam
    private AdjutantInfo _adjutant = null;
    private AdjutantInfo _defAdjutant = null;
    public AdjutantInfo DefaultAdjutant()
    {
		// The default comes from the gun at location 1 in team 1.
		Gun gun = GameData.listGun.Find(g => g.location == 1 && g.teamId == 1);
        if (gun == null)
        {
            // Without that gun, the first NPC is cached as the default and an error is logged; if
            // there are no NPCs, whatever was cached before is returned, which may be null.
            if (GameData.listNpcInfo.Count > 0)
            {
                _defAdjutant = new AdjutantInfo(GameData.listNpcInfo.GetDataByIndex(0));
            }
            Debug.LogError("没找到第一队队长！");
        }
        else
        {
            // When a gun is found, a fresh AdjutantInfo is built from it unless the cached default
            // already has the same id; this branch never updates the cache.
            if (_defAdjutant == null || _defAdjutant.GetID() != gun.info.id)
            {
                return new AdjutantInfo(gun.info, gun.currentSkinId, gun.isDamaged);
            }
        }

        return _defAdjutant;
    }
    public AdjutantInfo adjutant
    {
        get
        {
            // With no explicit choice, the default is recomputed on every read and not saved into
            // _adjutant.
            if(_adjutant == null)
            {
                return DefaultAdjutant();
            }
            return _adjutant;
        }
        set
        {
            _adjutant = value;
        }
    }

    
    public List<string> listGemMallIds;

	//连续登陆天数
    public List<int> listLoginDays;

    public UserRecord(JsonData jsonUserRecord)
    {
        attendanceType1Progress = jsonUserRecord["attendance_type1_day"].Int;
        nextAttendanceType1Time = jsonUserRecord["attendance_type1_time"].Int;
        attendanceType2Progress = jsonUserRecord["attendance_type2_day"].Int;
        nextAttendanceType2Time = jsonUserRecord["attendance_type2_time"].Int;
        lastBpBuyTime = jsonUserRecord["last_bp_buy_time"].Int;
        // Set through the property, which stores the raw count; the daily reset is checked later
        // on read against lastBpBuyTime.
        bpBuyCount = jsonUserRecord["bp_buy_count"].Int;

        if (jsonUserRecord.Contains("spend_point"))
            spendPoint = jsonUserRecord["spend_point"].Double;

        listGemMallIds = new List<string>();
        if (jsonUserRecord.Contains("gem_mall_ids"))
        {
            // Comma-separated ids kept as strings, so "12,40" gives the two entries "12" and "40".
            string tmpIds = jsonUserRecord["gem_mall_ids"].String;
            if (tmpIds != string.Empty)
            {
                string[] arrIds = tmpIds.Split(',');
                foreach (string strId in arrIds)
                {
                    listGemMallIds.Add(strId);
                }
            }
        }

        listLoginDays = new List<int>() { };
        if (jsonUserRecord.Contains("seven_attendance_days"))
        {
            string strDays = jsonUserRecord["seven_attendance_days"].String;
            if (strDays != null && strDays != string.Empty)
            {
                string[] days = strDays.Split(',');
                // Convert.ToInt32 throws FormatException on any entry that is not a number.
                foreach (string day in days)
                    listLoginDays.Add(Convert.ToInt32(day));
            }
        }

        if (jsonUserRecord.Contains("adjutant"))
        {
            // Expected in the form "id,skin,damage", for example "105,2,1"; with fewer than three
            // parts or a part that is not an integer, _adjutant stays null and the default is
            // used.
            string pickStr = jsonUserRecord["adjutant"].String;
            if (pickStr != null && pickStr.Length > 0)
            {
                string[] arrStr = pickStr.Split(',');
                if (arrStr.Length >= 3)
                {
                    int id = 0;
                    int skin = 0;
                    int isdamage = 0;
                    if (int.TryParse(arrStr[0], out id) &&
                        int.TryParse(arrStr[1], out skin) &&
                        int.TryParse(arrStr[2], out isdamage))
                    {
                        // A negative id selects an NPC, and then skin and damage are ignored.
                        if (id < 0)
                        {
                            NpcInfo info = GameData.listNpcInfo.GetDataById(id);
                            if (info != null)
                            {
                                _adjutant = new AdjutantInfo(info);
                            }
                        }
                        else
                        {
                            GunInfo info = GameData.listGunInfo.GetDataById(id);
                            // An id missing from the gun list leaves _adjutant null.
                            if (info != null)
                            {
                                // Any nonzero third value marks the gun as damaged.
                                _adjutant = new AdjutantInfo(info, skin, isdamage != 0);
                            }
                        }
                    }
                }
            }
        }
        
    }
}
