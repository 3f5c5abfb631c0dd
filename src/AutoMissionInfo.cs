/*
 * Builds the automatic-mission settings for one mission from a JSON row. It copies the resource
 * costs, team requirements and reward counts, then builds the gun and equipment pools from three
 * comma-separated id lists each. Entries from the limit lists are flagged, duplicates are dropped,
 * and each pool is sorted. The new record then adds itself to GameData.listAutoMissionInfo and
 * attaches to the MissionInfo with the same id. Because the constructor resolves ids through
 * GameData.listGunInfo, listEquipInfo and listMissionInfo, those lists must already be loaded when
 * it runs.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AutoMissionInfo
{
	public int missionId;

	public int teamCount;

	/// <summary>
	/// Read from the "team_effect" column, not from a column named after the field.
	/// </summary>
	public int minPoint;

	public int duration;

	public int mp;

	public int ammo;

	public int mre;

	public int part;

	public int experience;

	public int getGunCount;

	public int getEquipCount;

	public List<GunInfo> gunPool = new List<GunInfo>();

	public List<EquipInfo> equipPool = new List<EquipInfo>();

	public AutoMissionInfo(LitJson.JsonData jsonAutoMissionInfo)
	{
		this.missionId = jsonAutoMissionInfo["mission_id"].Int;
		this.mre = jsonAutoMissionInfo["mre"].Int;
		this.ammo = jsonAutoMissionInfo["ammo"].Int;
		this.mp = jsonAutoMissionInfo["mp"].Int;
		this.part = jsonAutoMissionInfo["part"].Int;
		this.minPoint = jsonAutoMissionInfo["team_effect"].Int;
		this.teamCount = jsonAutoMissionInfo["team_count"].Int;
		this.duration = jsonAutoMissionInfo["duration"].Int;
		this.experience = jsonAutoMissionInfo["experience"].Int;
		this.getGunCount = jsonAutoMissionInfo["get_gun_num"].Int;
		this.getEquipCount = jsonAutoMissionInfo["get_equip_num"].Int;
		// The limit list is read first, and only its entries get isLimit set. The later pools only
		// add guns that are not already present, so a gun listed in both keeps its flag.
		if (!string.IsNullOrEmpty(jsonAutoMissionInfo["limit_guns"].String))
		{
			string[] array = jsonAutoMissionInfo["limit_guns"].String.Split(new char[]
			{
				','
			});
			for (int i = 0; i < array.Length; i++)
			{
				string text = array[i];
				// "0" entries are skipped. Any other segment goes to Convert.ToInt32, which throws
				// on an empty or non-numeric piece such as the middle of "1,,2".
				if (!(text == "0"))
				{
					GunInfo dataById = GameData.listGunInfo.GetDataById(Convert.ToInt32(text));
					dataById.isLimit = true;
					// Contains keeps each gun once even when it appears in several of the lists.
					if (!this.gunPool.Contains(dataById))
					{
						this.gunPool.Add(dataById);
					}
				}
			}
		}
		if (!string.IsNullOrEmpty(jsonAutoMissionInfo["gun_n_pool"].String))
		{
			string[] array = jsonAutoMissionInfo["gun_n_pool"].String.Split(new char[]
			{
				','
			});
			for (int i = 0; i < array.Length; i++)
			{
				string text2 = array[i];
				if (!(text2 == "0"))
				{
					GunInfo dataById = GameData.listGunInfo.GetDataById(Convert.ToInt32(text2));
					if (!this.gunPool.Contains(dataById))
					{
						this.gunPool.Add(dataById);
					}
				}
			}
		}
		if (!string.IsNullOrEmpty(jsonAutoMissionInfo["gun_1_pool"].String))
		{
			string[] array = jsonAutoMissionInfo["gun_1_pool"].String.Split(new char[]
			{
				','
			});
			for (int i = 0; i < array.Length; i++)
			{
				string text3 = array[i];
				if (!(text3 == "0"))
				{
					GunInfo dataById = GameData.listGunInfo.GetDataById(Convert.ToInt32(text3));
					if (!this.gunPool.Contains(dataById))
					{
						this.gunPool.Add(dataById);
					}
				}
			}
		}
		// Limit-flagged guns come first, then higher rank first. For example, a limit gun of rank
		// 3 sorts ahead of an unflagged rank 5. List.Sort is not stable, so guns with equal flag
		// and rank can end up in any order.
		this.gunPool.Sort(delegate(GunInfo left, GunInfo right)
		{
			if (left.isLimit != right.isLimit)
			{
				return left.isLimit ? -1 : 1;
			}
			return (left.rank > right.rank) ? -1 : ((left.rank < right.rank) ? 1 : 0);
		});
		if (!string.IsNullOrEmpty(jsonAutoMissionInfo["limit_equips"].String))
		{
			string[] array = jsonAutoMissionInfo["limit_equips"].String.Split(new char[]
			{
				','
			});
			for (int i = 0; i < array.Length; i++)
			{
				string strEquipInfoId = array[i];
				if (!(strEquipInfoId == "0"))
				{
					// The Find predicate converts the string again for every element it checks. If
					// no id matches, Find returns the type's default.
					EquipInfo equipInfo = GameData.listEquipInfo.Find((EquipInfo ei) => ei.id == Convert.ToInt32(strEquipInfoId));
					equipInfo.isLimit = true;
					if (!this.equipPool.Contains(equipInfo))
					{
						this.equipPool.Add(equipInfo);
					}
				}
			}
		}
		if (!string.IsNullOrEmpty(jsonAutoMissionInfo["equip_n_pool"].String))
		{
			string[] array = jsonAutoMissionInfo["equip_n_pool"].String.Split(new char[]
			{
				','
			});
			for (int i = 0; i < array.Length; i++)
			{
				string strEquipInfoId = array[i];
				if (!(strEquipInfoId == "0"))
				{
					EquipInfo equipInfo = GameData.listEquipInfo.Find((EquipInfo ei) => ei.id == Convert.ToInt32(strEquipInfoId));
					if (!this.equipPool.Contains(equipInfo))
					{
						this.equipPool.Add(equipInfo);
					}
				}
			}
		}
		if (!string.IsNullOrEmpty(jsonAutoMissionInfo["equip_1_pool"].String))
		{
			string[] array = jsonAutoMissionInfo["equip_1_pool"].String.Split(new char[]
			{
				','
			});
			for (int i = 0; i < array.Length; i++)
			{
				string strEquipInfoId = array[i];
				if (!(strEquipInfoId == "0"))
				{
					EquipInfo equipInfo = GameData.listEquipInfo.Find((EquipInfo ei) => ei.id == Convert.ToInt32(strEquipInfoId));
					if (!this.equipPool.Contains(equipInfo))
					{
						this.equipPool.Add(equipInfo);
					}
				}
			}
		}
		// Uses the same ordering as the gun pool: limit entries first, then descending rank.
		this.equipPool.Sort(delegate(EquipInfo left, EquipInfo right)
		{
			if (left.isLimit != right.isLimit)
			{
				return left.isLimit ? -1 : 1;
			}
			return (left.rank > right.rank) ? -1 : ((left.rank < right.rank) ? 1 : 0);
		});
		// The record is registered even when the matching mission is missing below.
		GameData.listAutoMissionInfo.Add(this);
		// Links both ways: the mission gets this record as its autoMissionInfo. If no mission
		// matches, only an error is logged and the missionId field is kept as it is.
		MissionInfo missionInfo = GameData.listMissionInfo.Find((MissionInfo MI) => MI.id == this.missionId);
		if (missionInfo == null)
		{
			NDebug.LogError(string.Format("初始化自律作战时，任务ID{0}未找到", this.missionId));
		}
		else
		{
			missionInfo.autoMissionInfo = this;
		}
	}

	public bool isResourceEnough()
	{
		UserInfo userInfo = GameData.userInfo;
		// All four costs must be covered, and equality counts as enough. Ammo cost 100 with 100
		// held passes, while 101 against 100 fails the whole check.
		return this.ammo <= userInfo.ammo && this.mre <= userInfo.mre && this.mp <= userInfo.mp && this.part <= userInfo.part;
	}
}
