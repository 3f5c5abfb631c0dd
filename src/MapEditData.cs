using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;

/// <summary>
/// The map editor's data (MapEdit's lists): read from the static tables (catchdata) as the game
/// reads them, the missions' maps from mission_info and their spots from spot_info; written back
/// in the same tables' form by Save (the editor's save button) to FilePath.
/// </summary>
public class MapEditData : MonoBehaviour
{
    /// <summary>
    /// The client's version, which the server list checks before it gives the data version (the
    /// editor's scene runs on its own, without HotUpdate, which sets it for the game).
    /// </summary>
    public string clientVersion;

    public static string FilePath
    {
        get { return Application.persistentDataPath + "/mapdata.json"; }
    }

    void Start()
    {
        ConfigData.clientVersion = clientVersion;
        CatchDataController.Instance.SearchReadData(true, Read);
    }

    void Read(JsonData data)
    {
        CatchDataController.Release();
        if (data == null)
        {
            return;
        }
        GameData.ReadCatchData(data);
        MapEdit.mapDatas.Clear();
        MapEdit.spots.Clear();
        MapEdit.mapNames.Clear();
        MapEdit.MapOriginalSize.Clear();
        MapEdit.allIDs.Clear();
        foreach (MissionInfo mission in GameData.listMissionInfo)
        {
            MapData map = new MapData();
            map.missionID = mission.id;
            map.mapName = mission.resName;
            map.originalSize = mission.originalSize;
            map.mapsize = mission.mapSize;
            map.offset = mission.offset;
            map.leftTurnRight = mission.leftTurnRight;
            map.upTurnDowm = mission.upTurnDown;
            MapEdit.mapDatas[mission.id] = map;
            if (!MapEdit.mapNames.Contains(map.mapName))
            {
                MapEdit.mapNames.Add(map.mapName);
                MapEdit.MapOriginalSize[map.mapName] = map.originalSize;
            }
        }
        // A spot row names its mission and enemy team; the editor keeps their ids.
        foreach (SpotInfo spot in GameData.listSpotInfo)
        {
            if (spot.missionInfo == null)
            {
                continue;
            }
            spot.missionid = spot.missionInfo.id;
            spot.enemyTeamInfoID = spot.enemyTeamInfo != null ? spot.enemyTeamInfo.id : 0;
            MapEdit.mapDatas[spot.missionid].spotInfos.Add(spot);
            MapEdit.spots.Add(spot);
            MapEdit.allIDs.Add(spot.id);
        }
        MapEdit.idMax = MapEdit.allIDs.Count > 0 ? MapEdit.allIDs.Max() : 0;
        MapEdit.Instance.missionIds.Clear();
        MapEdit.Instance.missionIds.AddRange(MapEdit.mapDatas.Keys);
        MapEdit.readSucceed = true;
    }

    /// <summary>
    /// Writes every map as rows of mission_info (its picture and map_information) and spot_info,
    /// in the codes SpotInfo and MissionInfo read.
    /// </summary>
    public void Save()
    {
        JsonData missions = new JsonData();
        missions.SetJsonType(JsonType.Array);
        JsonData spots = new JsonData();
        spots.SetJsonType(JsonType.Array);
        foreach (MapData map in MapEdit.mapDatas.Values)
        {
            JsonData mission = new JsonData();
            mission["id"] = map.missionID;
            mission["map_res_name"] = map.mapName;
            mission["map_information"] = string.Format("{0},{1}|{2},{3}|{4},{5}", (int)map.originalSize.x, (int)map.originalSize.y,
                (map.upTurnDowm ? -1 : 1) * (int)map.mapsize.x, (map.leftTurnRight ? -1 : 1) * (int)map.mapsize.y, (int)map.offset.x, (int)map.offset.y);
            missions.Add(mission);
            foreach (SpotInfo spot in map.spotInfos)
            {
                JsonData row = new JsonData();
                row["id"] = spot.id.ToString();
                row["mission_id"] = map.missionID.ToString();
                row["type"] = spot.type == SpotType.headQuarter ? "1" : spot.type == SpotType.DTA || spot.type == SpotType.TimeDTA ? "3" : "2";
                row["special_eft"] = spot.type == SpotType.Radar ? "1" : "0";
                row["active_cycle"] = spot.type == SpotType.TimeDTA ? spot.DTATimeConfig : string.Empty;
                row["durability"] = spot.type == SpotType.LimitedSupply ? spot.supplyTime.ToString() : string.Empty;
                row["coordinator_x"] = spot.x.ToString();
                row["coordinator_y"] = spot.y.ToString();
                row["route"] = string.Join(",", spot.listRouteSpotInfo.Select(s => s.id.ToString()).ToArray());
                row["map_route"] = string.Join(",", spot.listMapRouteInfo.Select(s => s.id.ToString()).ToArray());
                row["belong"] = spot.belong == Belong.friendly ? "1" : spot.belong == Belong.enemy ? "2" : "3";
                row["enemy_team_id"] = spot.enemyTeamInfoID;
                row["map_type"] = ((int)spot.mapType).ToString();
                row["if_random"] = spot.isRandom ? 1 : 0;
                row["curve_control"] = string.Join("|", spot.listMapRouteInfo.Select(s => ControlPoint(spot, s)).ToArray());
                row["grow_enemy_team_pool"] = spot.grow_enemy_team_pool;
                row["random_get"] = spot.random_get;
                row["random_get_probability"] = spot.random_get_probability;
                spots.Add(row);
            }
        }
        JsonData tables = new JsonData();
        tables["mission_info"] = missions;
        tables["spot_info"] = spots;
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, tables.ToJson());
        NDebug.Log("saved " + FilePath);
    }

    static string ControlPoint(SpotInfo spot, SpotInfo to)
    {
        Vector3 point;
        spot.controlPos.TryGetValue(to.id, out point);
        return (int)point.x + "," + (int)point.y;
    }
}
