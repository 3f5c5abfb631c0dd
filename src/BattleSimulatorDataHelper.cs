/*
 * Lazy singleton for simulator battle state: which guns are on the simulator team, and whether
 * each simulator type is open. InitTeamData marks guns from server JSON as simulator guns and
 * places them on the 3x3 grid. InitOpenData fills OpenedDic from event times, and DayOpened checks
 * those windows before the weekday schedule.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleSimulatorDataHelper {
	private static BattleSimulatorDataHelper instance;
	public Dictionary<int,BattleOpenTime> OpenedDic = new Dictionary<int, BattleOpenTime>();
	public Dictionary<int, int> CoinBattleTime = new Dictionary<int, int>();
	public static BattleSimulatorDataHelper Instance
	{
		get {
			if(instance == null)
			{
				instance = new BattleSimulatorDataHelper();
			}
			return instance;
		}
	}


	public SimulatorType simulatorType
	{
		get {
			if(GameData.currentSelectedMissionInfo != null)
				return (SimulatorType)GameData.currentSelectedMissionInfo.duplicateType;
			return SimulatorType.None;
		}
	}

	public List<GF.Battle.Gun> listGun{
		get{
			// A gun counts as a simulator gun when its simulator team id is 99; each entry in
			// GameData.listGun is cast to ExGun, so every entry must be one.
			return GameData.listGun.FindAll(g => ((GF.Battle.ExGun)g).GetTeamId(GF.Battle.SubGunType.Simultor) == 99);
		}
	}

	public void ClearGunList()
	{
		// listGun builds a new list on each access, so resetting team ids here does not change the
		// list being walked.
		foreach(var gun in listGun)
		{
			((GF.Battle.ExGun)gun).SetTeamId(GF.Battle.SubGunType.None);
		}
	}



	public void InitTeamData(LitJson.JsonData jsonData)
	{
		List<string> keys = new List<string>(jsonData.Keys);

		foreach(string key in keys)
		{
			LitJson.JsonData teaminfo = jsonData[key];
			// Guns whose id is not found are skipped; the 25-cell position goes through map25to9
			// into the 3x3 grid and is set as both pos and tmp pos.
			GF.Battle.ExGun curGun = (GF.Battle.ExGun)GameData.listGun.Find (i => i.id == teaminfo["gun_with_user_id"].Int);
			if(curGun != null)
			{
				curGun.SetTeamId(GF.Battle.SubGunType.Simultor);
				curGun.SetLocation(teaminfo["location"].Int,GF.Battle.SubGunType.Simultor);
				curGun.SetPos(new GF.Battle.GridPos(GF.Battle.GridPos.map25to9[teaminfo["position"].Int], GF.Battle.GridPos.GridType.grid3x3), GF.Battle.SubGunType.Simultor);
				curGun.SetTmpPos(new GF.Battle.GridPos(GF.Battle.GridPos.map25to9[teaminfo["position"].Int], GF.Battle.GridPos.GridType.grid3x3), GF.Battle.SubGunType.Simultor);
			}
			
		}
		// Grid buffs are updated only after the loop above, so each update sees the final
		// positions of all simulator guns.
		for (int i = 0, count = listGun.Count; i < count; ++i)
			listGun[i].UpdateEffectGridBuff(GF.Battle.SubGunType.Simultor);
	}

	public void InitOpenData()
	{
		OpenedDic.Clear();
		List<EventInfo> list = GameData.listEventInfo;
		// Looks up events openDuplicate1 to openDuplicate3 and stores them under keys 1 to 3; Find
		// takes the first match for each code.
		for (int loop = 1; loop < 4; loop++ )
		{
			EventInfo info =  list.Find( t => t.code.Equals("openDuplicate" + loop)  );
			if (info != null)
			{
					OpenedDic.Add(loop,new BattleOpenTime(loop, info.start_time, info.end_time));
			}
		}
	}

	public bool DayOpened(SimulatorType type)
	{

		// On weekday 0 every type is open.
		if(GameData.serverWeekday == 0) return true;
		// An event window that contains the current time opens the type on any day, ahead of the
		// weekday table below.
		if(OpenedDic.ContainsKey((int)type) && OpenedDic[(int)type].inTime) return true;
		switch(type)
		{
		case SimulatorType.Jingyan:
			return (GameData.serverWeekday == 1 || GameData.serverWeekday == 4);
		case SimulatorType.Qianghua:
			return (GameData.serverWeekday == 2 || GameData.serverWeekday == 5);
		case SimulatorType.Ziliao:
			return (GameData.serverWeekday == 3 || GameData.serverWeekday == 6);
		case SimulatorType.Trial:
			return true;
		default:
			return false;
		}
	}

}
