/*
 * Builds a map spot from a JSON row. The spot type is settled by checks run in order, each able to
 * override the one before: the type column, then special_eft, then the active cycle, then
 * durability. Route and map-route id strings are turned into SpotInfo lists lazily, against
 * GameData.listSpotInfo, on first access and then cached. The first read should therefore happen
 * only after every spot is loaded. Reading listMapRouteInfo also fills controlPos with one
 * position per resolved map-route spot.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpotInfo
{
	public int id;

	public int missionid;

	public MissionInfo missionInfo;

	public SpotType type;

	public string stringRoute;

	public string mapRoute;

	public int x;

	public int y;

	public Belong belong;

	public int enemyTeamInfoID;

	public EnemyTeamInfo enemyTeamInfo;

	public bool isRandom;

	public int supplyTime;

	public MapType mapType;

	private List<SpotInfo> _listRouteSpotInfo;

	private List<SpotInfo> _listMapRouteInfo;

	public string DTATimeConfig = string.Empty;

	public string grow_enemy_team_pool = string.Empty;

	public string random_get = string.Empty;

	public string random_get_probability = string.Empty;

	public string controlCurve = string.Empty;

	public Dictionary<int, Vector3> controlPos = new Dictionary<int, Vector3>();

	public SpotInfo()
	{
	}

	public SpotInfo(LitJson.JsonData jsonSpotInfo)
	{
		this.id = Convert.ToInt32((string)jsonSpotInfo["id"]);
		// The JSON mission_id is parsed again for each mission the Find predicate checks.
		// missionInfo is null when no mission matches.
		this.missionInfo = GameData.listMissionInfo.Find((MissionInfo mi) => mi.id == Convert.ToInt32((string)jsonSpotInfo["mission_id"]));
		string text = (string)jsonSpotInfo["type"];
		// "1" maps to headQuarter, "2" to CA and "3" to DTA. Any other value leaves type at its
		// default.
		if (text != null)
		{
			if (!(text == "1"))
			{
				if (!(text == "2"))
				{
					if (text == "3")
					{
						this.type = SpotType.DTA;
					}
				}
				else
				{
					this.type = SpotType.CA;
				}
			}
			else
			{
				this.type = SpotType.headQuarter;
			}
		}
		// special_eft "1" replaces whatever the type column chose with Radar.
		text = (string)jsonSpotInfo["special_eft"];
		if (text != null)
		{
			if (!(text == "0"))
			{
				if (text == "1")
				{
					this.type = SpotType.Radar;
				}
			}
		}
		this.DTATimeConfig = (string)jsonSpotInfo["active_cycle"];
		// A valid active cycle overrides every earlier choice with TimeDTA.
		if (SpotMessageEdit.CheckActiveCycle(this.DTATimeConfig))
		{
			this.type = SpotType.TimeDTA;
		}
		// Checked last, so a valid durability wins over all the earlier choices, and its number
		// becomes supplyTime.
		if (SpotMessageEdit.CheckDurability((string)jsonSpotInfo["durability"]))
		{
			this.type = SpotType.LimitedSupply;
			this.supplyTime = Convert.ToInt32((string)jsonSpotInfo["durability"]);
		}
		this.x = Convert.ToInt32((string)jsonSpotInfo["coordinator_x"]);
		this.y = Convert.ToInt32((string)jsonSpotInfo["coordinator_y"]);
		this.stringRoute = (string)jsonSpotInfo["route"];
		this.mapRoute = (string)jsonSpotInfo["map_route"];
		// "1" is friendly, "2" is enemy and "3" is neutral. Anything else leaves belong at its
		// default.
		text = (string)jsonSpotInfo["belong"];
		if (text != null)
		{
			if (!(text == "1"))
			{
				if (!(text == "2"))
				{
					if (text == "3")
					{
						this.belong = Belong.neutral;
					}
				}
				else
				{
					this.belong = Belong.enemy;
				}
			}
			else
			{
				this.belong = Belong.friendly;
			}
		}
		this.enemyTeamInfo = GameData.listEnemyTeamInfo.GetDataById(jsonSpotInfo["enemy_team_id"].Int);
		this.mapType = (MapType)Convert.ToInt32((string)jsonSpotInfo["map_type"]);
		// Read as an int, so any nonzero value means random.
		this.isRandom = Convert.ToBoolean((int)jsonSpotInfo["if_random"]);
		this.controlCurve = (string)jsonSpotInfo["curve_control"];
	}

	public List<SpotInfo> listRouteSpotInfo
	{
		get
		{
			// The list is built once. A null or empty route also caches an empty list, so later
			// changes to stringRoute are not picked up.
			if (this._listRouteSpotInfo == null)
			{
				this._listRouteSpotInfo = new List<SpotInfo>();
				if (this.stringRoute == null)
				{
					return this._listRouteSpotInfo;
				}
				if (this.stringRoute == string.Empty)
				{
					return this._listRouteSpotInfo;
				}
				string[] array = this.stringRoute.Split(new char[]
				{
					','
				});
				for (int i = 0; i < array.Length; i++)
				{
					string routeId = array[i];
					// A segment that fails to parse is skipped silently by the empty catch. Ids
					// that parse but match no spot are logged and skipped.
					try
					{
						SpotInfo spotInfo = GameData.listSpotInfo.Find((SpotInfo s) => s.id == Convert.ToInt32(routeId));
						if (spotInfo != null)
						{
							this._listRouteSpotInfo.Add(spotInfo);
						}
						else
						{
							NDebug.LogError(string.Concat(new object[]
							{
								"spotInfo表id(",
								this.id,
								")stringRoute",
								this.stringRoute,
								"route里不存在点",
								routeId
							}));
						}
					}
					catch
					{
					}
				}
			}
			return this._listRouteSpotInfo;
		}
	}

	public List<SpotInfo> listMapRouteInfo
	{
		get
		{
			if (this._listMapRouteInfo == null)
			{
				this._listMapRouteInfo = new List<SpotInfo>();
				if (this.mapRoute == null)
				{
					return this._listMapRouteInfo;
				}
				if (this.mapRoute == string.Empty)
				{
					return this._listMapRouteInfo;
				}
				// Holds the ids of resolved spots in route order, so the j-th curve pair below
				// lines up with the j-th spot that resolved.
				List<int> list = new List<int>();
				string[] array = this.mapRoute.Split(new char[]
				{
					','
				});
				for (int i = 0; i < array.Length; i++)
				{
					string routeId = array[i];
					try
					{
						SpotInfo spotInfo = GameData.listSpotInfo.Find((SpotInfo s) => s.id == Convert.ToInt32(routeId));
						if (spotInfo != null)
						{
							this._listMapRouteInfo.Add(spotInfo);
							list.Add(Convert.ToInt32(routeId));
							// Every resolved spot starts with a zero control position, and
							// duplicate ids keep the first entry.
							if (!this.controlPos.ContainsKey(Convert.ToInt32(routeId)))
							{
								this.controlPos.Add(Convert.ToInt32(routeId), new Vector3(0f, 0f, 0f));
							}
						}
						else
						{
							NDebug.LogError(string.Concat(new object[]
							{
								"spotInfo表id(",
								this.id,
								")mapRoute",
								this.mapRoute,
								"maproute里不存在点",
								routeId
							}));
						}
					}
					catch
					{
					}
				}
				// controlCurve is a "|"-separated list of "x,y" pairs. With mapRoute "4,7" and
				// curve "10,20|0,5", controlPos[4] becomes (10,20,0) and controlPos[7] becomes
				// (0,5,0).
				if (this.controlCurve != string.Empty)
				{
					try
					{
						string[] array2 = this.controlCurve.Split(new char[]
						{
							'|'
						});
						for (int j = 0; j < array2.Length; j++)
						{
							string[] array3 = array2[j].Split(new char[]
							{
								','
							});
							// If there are more pairs than resolved spots, or a pair does not
							// parse, an exception is thrown and caught below. Pairs already
							// assigned stay in place, and an error is logged.
							this.controlPos[list[j]] = new Vector3((float)int.Parse(array3[0]), (float)int.Parse(array3[1]), 0f);
						}
					}
					catch
					{
						NDebug.LogError("SpotID" + this.id + "Map关联点数据不对！");
					}
				}
			}
			return this._listMapRouteInfo;
		}
	}
}
