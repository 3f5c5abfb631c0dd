// The map editor's scene MapEdit as the editor saved it, and the prefabs it makes: spots, routes, the spot's and
// the route's panels.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The camera; the view CanvasMap/Map holding the background (nine tiles of the picture and the playable area), the
    // spots, the routes and the cursor; root "MapEdit" with the editor and its data.
    static void Scene_MapEdit()
    {
        Camera();
        // A canvas the camera renders: one of its units is a pixel of the screen (the camera sees 10 world units high).
        GameObject canvas = Root("CanvasMap", typeof(Canvas)).gameObject;
        canvas.transform.localScale = Vector3.one * 10f / Screen.height;
        GameObject view = Child(canvas, "Map");
        GameObject background = Child(view, "Background");
        // The editor's references are all set here (the others are empty in the scene): the tiles each in its field (map,
        // leftMap, ...), the background, spots, routes and data.
        MapEdit edit = new GameObject("MapEdit").AddComponent<MapEdit>();
        foreach (string tile in new[] { "Map", "LeftMap", "RightMap", "UpMap", "DownMap", "LeftDownMap", "LeftUpMap", "RightUpMap", "RightDownMap" })
        {
            typeof(MapEdit).GetField(char.ToLower(tile[0]) + tile.Substring(1), BindingFlags.NonPublic | BindingFlags.Instance).SetValue(edit, Child<Image>(background, tile));
        }
        Child<MapBackgroundEdit>(background, "MapBackground");
        CursorEdit cursor = Child<CursorEdit>(view, "Cursor");
        cursor.LineTex = Resources.Load<Texture2D>("Cursor/Line");
        cursor.HQTex = Resources.Load<Texture2D>("Cursor/HQ");
        cursor.CATex = Resources.Load<Texture2D>("Cursor/CA");
        cursor.DTATex = Resources.Load<Texture2D>("Cursor/DTA");
        cursor.RadarTex = Resources.Load<Texture2D>("Cursor/Radar");
        cursor.RendomTex = Resources.Load<Texture2D>("Cursor/Random");
        cursor.DELETETex = Resources.Load<Texture2D>("Cursor/Delete");
        cursor.TimeDtaTex = Resources.Load<Texture2D>("Cursor/TimeDTA");
        cursor.OneSupplyTex = Resources.Load<Texture2D>("Cursor/OneSupply");
        edit.Background = background.transform;
        edit.SpotTransform = Child(view, "Spots").transform;
        edit.CurveTransform = Child(view, "Curves").transform;
        edit.gameObject.AddComponent<MapEditData>().clientVersion = "1";
    }

    // A spot: its picture (child 0, the handle that drags and links it) and its id and enemy team labels. A route: its
    // curve, the two lines to its handles, the handles and the holder of its arrows. The spot's panel: one row per field
    // that its type shows or hides.
    static void Prefabs_MapEdit()
    {
        EngineHost.RegisterPrefab("UGUIPrefabs/Deployment/MapEditSpot", go =>
        {
            go.AddComponent<SpotEdit>().routLines = new CurveController[0];
            EngineHost.KeepEmpty(Child<PointDrag>(go, "Image"));
            Child<Text>(go, "Id");
            Child<Text>(go, "EnemyId");
        });
        EngineHost.RegisterPrefab("UGUIPrefabs/Deployment/Curve", go =>
        {
            CurveController curve = go.AddComponent<CurveController>();
            curve.BezierRenderer = Child<LineRenderer>(go, "Bezier");
            curve.Ctrol_Line0 = Child<LineRenderer>(go, "Ctrol_Line0");
            curve.Ctrol_Line1 = Child<LineRenderer>(go, "Ctrol_Line1");
            curve.Ctrol_Point0 = Child(go, "Ctrol_Point0").transform;
            curve.Ctrol_Point1 = Child(go, "Ctrol_Point1").transform;
            EngineHost.KeepEmpty(curve.Ctrol_Point0.gameObject.AddComponent<PointDrag>());
            EngineHost.KeepEmpty(curve.Ctrol_Point1.gameObject.AddComponent<PointDrag>());
            Child(go, "Paths");
            EngineHost.KeepEmpty(curve, "Point0", "Point1", "spotEdit0", "spotEdit1");
        });
        EngineHost.RegisterPrefab("UGUIPrefabs/Deployment/SpotMessage", go =>
        {
            SpotMessageEdit message = go.AddComponent<SpotMessageEdit>();
            message.grow_enemy_team_pool = Part<InputField>(go, "GrowEnemyTeamPool/Input");
            message.random_get = Part<InputField>(go, "RandomGet/Input");
            message.random_get_probability = Part<InputField>(go, "RandomGetProbability/Input");
            message.active_cycle = Part<InputField>(go, "ActiveCycle/Input");
            message.durability = Part<InputField>(go, "Durability/Input");
            EngineHost.KeepEmpty(message, "spotedit");
        });
        EngineHost.RegisterPrefab("UGUIPrefabs/Deployment/PathMessage", go => EngineHost.KeepEmpty(go.AddComponent<PathMessageEdit>(), "currentCurve"));
    }
}
