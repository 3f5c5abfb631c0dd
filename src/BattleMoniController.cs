/*
 * Sets up a persistent simulator that turns the guns placed under this object into the battle
 * roster and then launches the Battle scene. On first start, Awake loads resource data by the path
 * ResCenter reports. CollectData then fetches and parses cached data and calls Load, and the
 * static load flag lets later callbacks go straight to Load. Load rebuilds GameData.listGun, moves
 * guns off clashing grid cells, refills life, sums points and hands off to BattleMoniSet.Init,
 * which can start the battle at once through InitEnterBattle.
 */
using UnityEngine;
using GF.Battle;

public class BattleMoniController : MonoBehaviour
{
	public static BattleMoniController instance = null;
	public int enemyTeamId;
	public bool isNight;
	public static bool load = false;
	public int playSpeed = 1;
	public MapType mapType = MapType.road;
	public int AllPoint;
	public int basePoint;
	public static bool CloseRandomDamage;
	public bool closeRandomDamage;
	public bool usecdn = true;
	void Awake()
	{
		CloseRandomDamage = closeRandomDamage;
		Time.timeScale = 1;
		// A later copy is removed at once and the existing instance reloads its roster, so a
		// single controller persists across scenes.
		if(instance != null)
		{
			DestroyImmediate(gameObject);
			instance.Load();
			return;
		}
		else
		{
			instance = this;
		}

		DontDestroyOnLoad(this.gameObject);
		Application.targetFrameRate = 30;
		if(ResCenter.instance.currentUsePath == HotUpdateController.UsePath.None)
		{
			ResCenter.instance.LoadOldData(delegate(){
				if(!load)
					CollectData();
				else
				{
					Load();
					ConnectionController.CloseConsole();
				}
			});
		}
		else if(ResCenter.instance.currentUsePath == HotUpdateController.UsePath.UseResourcesPath)
		{
			if(!load)
				CollectData();
			else
			{
				Load();
				ConnectionController.CloseConsole();
			}
		}
		else if(ResCenter.instance.currentUsePath == HotUpdateController.UsePath.UseStreamingAssetsPath)
		{
			ResCenter.instance.LoadSteamResData(delegate{
				if(!load)
				CollectData();
				else
				{
					Load();
					ConnectionController.CloseConsole();
				}
			});
		}
	}

	public void Load()
	{
		NDebug.Log("载入枪数据","");
		GameData.listGun.Clear();
		Debug.Log("数据"+GameData.listGun.Count);
		BattleSimulatorGun []gs=GetComponentsInChildren<BattleSimulatorGun>();
		foreach(BattleSimulatorGun g in gs)
		{
			BattleSimulatorGun simGun=g;
			// A gun whose cell is taken moves to the next cell of the 3x3 grid until the cell is
			// free: y steps 0 to 2, then wraps to the next x, and x past 2 wraps to 0. For
			// example, a clash at (1,2) tries (2,0), and a clash at (2,2) tries (0,0).
			while(GameData.listGun.Find(delegate(GF.Battle.Gun t) {
				return t.pos==simGun.gunuse.pos;
			})!=null)
			{
				int x=simGun.gunuse.pos.x,y=simGun.gunuse.pos.y;
				++y;
				if (y>2) {
					++x;
					y=0;
					if(x>2)
					{
						x=0;
					}
				}
				simGun.gunuse.pos=new GF.Battle.GridPos(x,y);
			}
			GameData.listGun.Add (simGun.gunuse);
		}
		foreach(GF.Battle.Gun g in GameData.listGun)
		{
			// Every listed gun starts the simulation at full life.
			g.life = g.maxLife;
		}
		CaculatePoint();
		BattleMoniSet.instance.Init();
		if(BattleMoniSet.instance.autoStart)
			InitEnterBattle();
	}

	void CaculatePoint()
	{
		AllPoint = 0;
		basePoint = 0;
		foreach(GF.Battle.Gun g in GameData.listGun)
		{
			AllPoint += g.GetPoint(true,false);
			basePoint += g.GetPoint(true,true);
		}
	}

	// 程序内进入战斗
	public void InitEnterBattle()
	{
		GameData.missionAction = new MissionAction ();
		GameData.listSpotAction.Clear ();

		SpotAction spotAction = GameData.engagedSpot;
		spotAction = new SpotAction ();
		spotAction.enemyTeamId = enemyTeamId;
		spotAction.friendlyTeamId = 10;
		spotAction.spotInfo = new SpotInfo ();
		spotAction.spotInfo.mapType = mapType;
		GameData.listSpotAction.Add (spotAction);

		GameData.missionAction.missionInfo = new MissionInfo ();
		if (isNight)
			GameData.missionAction.missionInfo.specialType = MapSpecialType.Night;
		else
			GameData.missionAction.missionInfo.specialType = MapSpecialType.Normal;

		// Night missions start at turn 4, others at turn 1.
		GameData.missionAction.turn = isNight ? 4 : 1;

		// Speed is set just before the scene load. A later Awake, even one on a copy that is then
		// destroyed, sets it back to 1.
		Time.timeScale = playSpeed;
        Application.LoadLevel ("Battle");
	}
	public void CollectData(){
		CatchDataController.Instance.SearchReadData (usecdn, (jsonData) => {
			CatchDataController.Release();
			GameData.ReadCatchData (jsonData);
			Debug.Log ("解析数据完毕");
			// Once set, the static flag makes the data callbacks in Awake call Load instead of
			// fetching again.
			load = true;
			CommonConnectionLogController.Instance.gameObject.SetActive(false);
			Load();
		});
	}
}
