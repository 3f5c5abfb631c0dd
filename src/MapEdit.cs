/*
 * Edits mission maps in the scene. Static tables hold map data by mission id. Loading a map
 * destroys the current spot and curve objects, sets the background texture and sizes, spawns a
 * spot prefab for each stored spot, and rebuilds one curve per linked pair. User actions add a
 * spot at a screen point, link the pending start and end spots, or delete a spot or a link,
 * keeping the SpotInfo lists and SpotEdit lists in step on both ends. All loads go through
 * InitializeMapData, which runs ClearMapData before currentMapData changes. A green GL rectangle
 * outlines the area given by mapsize and offset.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MapEdit : MonoBehaviour
{

    public Sprite fogSprite;
    public Sprite fogSpriteCorner;
    public MapData currentMapData;


    public Transform Background;
    public Transform SpotTransform;
    public Transform CurveTransform;

    /// <summary>
    /// The centre map image and eight copies around it; RefreshMap places each copy one
    /// originalSize away in x, y or both, and ChangeMapTex gives all nine the same sprite.
    /// </summary>
    Image map;
    Image leftMap;
    Image rightMap;
    Image upMap;
    Image downMap;
    Image leftDownMap;
    Image leftUpMap;
    Image rightUpMap;
    Image rightDownMap;

    /// <summary>
    /// Set in Awake, so the most recently awakened MapEdit is the one reached through this field.
    /// </summary>
    public static MapEdit Instance;

    /// <summary>
    /// Every map known to the editor, keyed by mission id; CreateNewMission adds to it and ReadData
    /// only loads ids already present.
    /// </summary>
    public static Dictionary<int, MapData> mapDatas = new Dictionary<int, MapData>();
    /// <summary>
    /// Flat list of SpotInfo across maps; CreateSpot appends to it and DeleteSpot removes from it.
    /// </summary>
    public static List<SpotInfo> spots = new List<SpotInfo>();
    public static List<string> mapNames = new List<string>();
    /// <summary>
    /// Native image size per map name; ChangeMapTex indexes it with currentMapData.mapName, so that
    /// name must be a key here or the lookup throws.
    /// </summary>
    public static Dictionary<string, Vector2> MapOriginalSize = new Dictionary<string, Vector2>();

    public List<SpotEdit> SpotEdits = new List<SpotEdit>();

    /// <summary>
    /// Mission ids in the order ReadDataNext and ReadDataBefore step through them; Converte
    /// rebuilds it from mapDatas, and currentOrder indexes into it.
    /// </summary>
    public List<int> missionIds = new List<int>();

    /// <summary>
    /// Pending ends of a link being drawn; ShowBrigeLine needs the start, and CreateSpotBrige needs
    /// both and resets both to null once it finishes or rejects the pair.
    /// </summary>
    public SpotEdit startSpotLine;
    public SpotEdit endSpotLine;

    /// <summary>
    /// Spot ids in use, with idMax as the next candidate. CreateSpot counts idMax up past taken
    /// ids, and DeleteSpot points idMax at the freed id so it is reused first.
    /// </summary>
    public static List<int> allIDs = new List<int>();
    public static int idMax;

    public static int currentOrder = 0;

    public static bool readSucceed = false;

    void Awake()
    {
        Instance = this;
    }

    public void ClearMapData()
    {
        // Only the scene objects are destroyed here; the SpotEdits list still holds the destroyed
        // entries until InitializeMapData clears it. DestroyImmediate removes them at once rather
        // than at the end of the frame.
        foreach (var spot in SpotEdits)
        {
            for (int i = 0; i < spot.routLines.Length; i++)
            {
                if (spot.routLines[i] != null)
                {
                    DestroyImmediate(spot.routLines[i].gameObject);
                }
            }
            DestroyImmediate(spot.gameObject);
        }
    }

    //读取关卡数据文件
    public void ReadData(string order)
    {
        // The catch covers the whole load, so an exception thrown inside InitializeMapData is also
        // reported as a bad input format.
        try
        {
            int id = int.Parse(order);
            if (!mapDatas.ContainsKey(id))
            {
                NDebug.LogError("未找到MissionID为" + order + "的地图数据");
                return;
            }
            currentOrder = missionIds.IndexOf(id);
            InitializeMapData(mapDatas[id]);
        }
        catch
        {
            NDebug.LogError("输入格式有误！");
        }
    }

    public void ReadDataNext()
    {
        currentOrder++;
        // Clamped at the last index, so stepping past the end reloads the last map. With three
        // maps and currentOrder at 2, it goes to 3 and back to 2.
        currentOrder = Mathf.Min(currentOrder, mapDatas.Keys.Count - 1);

        InitializeMapData(mapDatas[missionIds[currentOrder]]);
    }

    /// <summary>
    /// Copies the keys of mapDatas into missionIds in the dictionary's enumeration order, which is
    /// the order of Next and Before navigation.
    /// </summary>
    void Converte()
    {
        missionIds.Clear();
        foreach (var key in mapDatas.Keys)
        {
            missionIds.Add(key);
        }
    }
    public void ReadDataBefore()
    {
        currentOrder--;
        // Clamped at 0, so stepping back from the first map reloads it.
        currentOrder = Mathf.Max(currentOrder, 0);

        InitializeMapData(mapDatas[missionIds[currentOrder]]);
    }

    //创建新的地图数据
    public void CreateNewMission(string id)
    {
        try
        {
            int missionID = int.Parse(id);
            if (mapDatas.ContainsKey(missionID))
            {
                NDebug.LogError("Mission表已经含有此" + id);
                return;
            }
            // A new mission starts with no spots, the map name "Chapter1_Y" and a mapsize of 2048
            // by 1351. It is then added to the navigation order and loaded.
            mapDatas.Add(missionID, new MapData());
            mapDatas[missionID].missionID = missionID;
            mapDatas[missionID].mapName = "Chapter1_Y";
            mapDatas[missionID].mapsize = new Vector2(2048, 1351);
            Converte();

            InitializeMapData(mapDatas[missionID]);
        }
        catch
        {
            NDebug.LogError("输入格式有误！");
        }
    }


    public void CreateSpot(Vector2 point)
    {
        SpotInfo spotInfo = new SpotInfo();
        // Each cursor tool picks a spot type. RENDOM only sets isRandom and leaves type at its
        // default. Any other state returns before an id is taken or an object is made.
        switch (CursorEdit.currentState)
        {
            case CursorEdit.State.DTA:
                spotInfo.type = SpotType.DTA;
                break;
            case CursorEdit.State.CA:
                spotInfo.type = SpotType.CA;
                break;
            case CursorEdit.State.HQ:
                spotInfo.type = SpotType.headQuarter;
                break;
            case CursorEdit.State.RADAR:
                spotInfo.type = SpotType.Radar;
                break;
            case CursorEdit.State.RENDOM:
                spotInfo.isRandom = true;
                break;
            case CursorEdit.State.TimeDTA:
                spotInfo.type = SpotType.TimeDTA;
                break;
            case CursorEdit.State.OneSupply:
                spotInfo.type = SpotType.LimitedSupply;
                break;
            default:
                return;
        }
        // Finds the first free id at or above idMax. With allIDs {1, 2, 3} and idMax 1, it stops
        // at 4.
        while (allIDs.Contains(idMax))
        {
            idMax++;
        }
        allIDs.Add(idMax);
        spotInfo.id = idMax;
        spotInfo.belong = Belong.neutral;
        spotInfo.mapType = MapType.road;
        spotInfo.missionid = currentMapData.missionID;

        // The screen point is turned into world space, applied as the spot's world position, and
        // then read back as a local position under SpotTransform. The stored x and y are that
        // local position cast to int, which truncates toward zero: 12.7 becomes 12 and -3.6
        // becomes -3.
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(point.x, point.y));

        SpotEdit spotEdit = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Deployment/MapEditSpot", ".prefab") as GameObject).GetComponent<SpotEdit>();
        spotEdit.spotInfo = spotInfo;
        spotEdit.transform.SetParent(SpotTransform);
        spotEdit.transform.localScale = new Vector3(1, 1, 1);
        spotEdit.transform.position = new Vector3(mousePos.x, mousePos.y, 90);
        spotInfo.x = (int)spotEdit.transform.localPosition.x;
        spotInfo.y = (int)spotEdit.transform.localPosition.y;
        spotEdit.type = spotInfo.type;
        spotEdit.belong = spotInfo.belong;
        // The draggable first child needs a link back to its SpotEdit.
        spotEdit.transform.GetChild(0).GetComponent<PointDrag>().spotUse = spotEdit;
        SpotEdits.Add(spotEdit);
        // The new spot goes into three lists: the scene list, the current map's data and the
        // static spots list. Then every curve is rebuilt.
        currentMapData.spotInfos.Add(spotEdit.spotInfo);
        spots.Add(spotEdit.spotInfo);
        CaculateRouteLines();
    }

    GameObject pos0;
    GameObject pos1;
    GameObject pos2;
    GameObject pos3;
    /// <summary>
    /// Corner markers for the outline, each made on first read as an empty object under Background
    /// with zero scale. SetOutLine positions them, and OnRenderObject reads their world positions,
    /// so reading any POS property can create its object.
    /// </summary>
    public GameObject POS0
    {
        get
        {
            if (pos0 == null)
            {
                pos0 = new GameObject();
                pos0.transform.SetParent(Background);
                pos0.transform.localScale = Vector3.zero;
            }
            return pos0;
        }
    }

    public GameObject POS1
    {
        get
        {
            if (pos1 == null)
            {
                pos1 = new GameObject();
                pos1.transform.SetParent(Background);
                pos1.transform.localScale = Vector3.zero;
            }
            return pos1;
        }
    }

    public GameObject POS2
    {
        get
        {
            if (pos2 == null)
            {
                pos2 = new GameObject();
                pos2.transform.SetParent(Background);
                pos2.transform.localScale = Vector3.zero;
            }
            return pos2;
        }
    }

    public GameObject POS3
    {
        get
        {
            if (pos3 == null)
            {
                pos3 = new GameObject();
                pos3.transform.SetParent(Background);
                pos3.transform.localScale = Vector3.zero;
            }
            return pos3;
        }
    }

    public void RefreshMap()
    {
        // A scale of -1 mirrors the centre image horizontally when leftTurnRight is set and
        // vertically when upTurnDowm is set. The eight copies are not mirrored.
        map.transform.localScale = new Vector3((currentMapData.leftTurnRight ? -1 : 1), (currentMapData.upTurnDowm ? -1 : 1), 1);

        // Each copy is offset by whole multiples of originalSize. With originalSize (2048, 1351),
        // rightUpMap sits at (2048, 1351) and leftDownMap at (-2048, -1351).
        leftMap.transform.localPosition = new Vector3(-currentMapData.originalSize.x, 0, 0);
        rightMap.transform.localPosition = new Vector3(currentMapData.originalSize.x, 0, 0);
        upMap.transform.localPosition = new Vector3(0, currentMapData.originalSize.y, 0);
        downMap.transform.localPosition = new Vector3(0, -currentMapData.originalSize.y, 0);
        leftDownMap.transform.localPosition = new Vector3(-currentMapData.originalSize.x, -currentMapData.originalSize.y, 0);
        leftUpMap.transform.localPosition = new Vector3(-currentMapData.originalSize.x, currentMapData.originalSize.y, 0);
        rightDownMap.transform.localPosition = new Vector3(currentMapData.originalSize.x, -currentMapData.originalSize.y, 0);
        rightUpMap.transform.localPosition = new Vector3(currentMapData.originalSize.x, currentMapData.originalSize.y, 0);

        map.GetComponent<RectTransform>().sizeDelta = currentMapData.originalSize;
        leftMap.GetComponent<RectTransform>().sizeDelta = currentMapData.originalSize;
        rightMap.GetComponent<RectTransform>().sizeDelta = currentMapData.originalSize;
        upMap.GetComponent<RectTransform>().sizeDelta = currentMapData.originalSize;
        downMap.GetComponent<RectTransform>().sizeDelta = currentMapData.originalSize;
        leftDownMap.GetComponent<RectTransform>().sizeDelta = currentMapData.originalSize;
        leftUpMap.GetComponent<RectTransform>().sizeDelta = currentMapData.originalSize;
        rightDownMap.GetComponent<RectTransform>().sizeDelta = currentMapData.originalSize;
        rightUpMap.GetComponent<RectTransform>().sizeDelta = currentMapData.originalSize;

        // The background rect takes mapsize, which is separate from originalSize, the image size
        // used above.
        MapBackgroundEdit.instance.mapSize = currentMapData.mapsize;
        MapBackgroundEdit.instance.GetComponent<RectTransform>().sizeDelta = MapBackgroundEdit.instance.mapSize;
        SetOutLine(currentMapData.mapsize, currentMapData.offset);
    }

    public void ChangeMapTex(bool usedefult = false)
    {
        Texture2D tex = ResManager.GetObjectByPath("Maps/" + currentMapData.mapName, ".png") as Texture2D;
        // If the texture is missing, mapName is set back to the name of the sprite already shown,
        // and the method returns without changing any size.
        if (tex != null)
        {
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(tex.width / 2, tex.height / 2));

            map.sprite = sprite;

            leftMap.sprite = sprite;
            rightMap.sprite = sprite;
            upMap.sprite = sprite;
            downMap.sprite = sprite;
            leftDownMap.sprite = sprite;
            leftUpMap.sprite = sprite;
            rightDownMap.sprite = sprite;
            rightUpMap.sprite = sprite;
        }
        else
        {
            NDebug.LogError("未找到" + currentMapData.mapName + "相关资源图片");
            currentMapData.mapName = map.sprite.name;
            return;
        }

        // Sizes every image to the native size recorded for this map. InitializeMapData then calls
        // RefreshMap, which replaces these sizes with the map's stored originalSize.
        map.GetComponent<RectTransform>().sizeDelta = MapOriginalSize[currentMapData.mapName];
        leftMap.GetComponent<RectTransform>().sizeDelta = MapOriginalSize[currentMapData.mapName];
        rightMap.GetComponent<RectTransform>().sizeDelta = MapOriginalSize[currentMapData.mapName];
        upMap.GetComponent<RectTransform>().sizeDelta = MapOriginalSize[currentMapData.mapName];
        downMap.GetComponent<RectTransform>().sizeDelta = MapOriginalSize[currentMapData.mapName];
        leftDownMap.GetComponent<RectTransform>().sizeDelta = MapOriginalSize[currentMapData.mapName];
        leftUpMap.GetComponent<RectTransform>().sizeDelta = MapOriginalSize[currentMapData.mapName];
        rightDownMap.GetComponent<RectTransform>().sizeDelta = MapOriginalSize[currentMapData.mapName];
        rightUpMap.GetComponent<RectTransform>().sizeDelta = MapOriginalSize[currentMapData.mapName];
        NDebug.Log("切换背景");
        if (usedefult)
        {
            // Only when usedefult is true does the native size become the map's stored
            // originalSize.
            currentMapData.originalSize = MapOriginalSize[currentMapData.mapName];
        }
    }

    private void InitializeMapData(MapData mapData)
    {
        // Order matters here. Old objects are destroyed before currentMapData is replaced, and the
        // images are set up before spots are spawned onto them.
        SpotMessageEdit.Instance.Close();
        ClearMapData();
        currentMapData = mapData;

        ChangeMapTex(false);
        RefreshMap();

        SpotEdits.Clear();
        foreach (SpotInfo s in mapData.spotInfos)
        {
            SpotEdit obj = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Deployment/MapEditSpot", ".prefab") as GameObject).GetComponent<SpotEdit>();
            obj.spotInfo = s;
            obj.transform.SetParent(SpotTransform);
            obj.transform.localScale = new Vector3(1, 1, 1);
            // Loaded spots are placed at their stored local x and y with z 0, unlike CreateSpot,
            // which sets a world z of 90.
            obj.transform.localPosition = new Vector3(s.x, s.y, 0);
            obj.type = s.type;
            obj.belong = s.belong;
            // The PointDrag here is looked up by the child name "Image", while CreateSpot takes
            // child 0.
            obj.transform.Find("Image").GetComponent<PointDrag>().spotUse = obj;
            SpotEdits.Add(obj);
        }
        // Every spot must exist before curves are built, because links are resolved by searching
        // SpotEdits for matching ids.
        CaculateRouteLines();
        SetOutLine(mapData.mapsize, mapData.offset);
        MapBackgroundEdit.instance.UpdateScalePos();
    }

    /// <summary>
    /// Rebuilds every curve in two passes. The first pass resolves each spot's linked SpotInfo ids
    /// to SpotEdit objects and destroys the old curves. The second pass creates one curve for each
    /// link that has no curve yet and stores it on both ends.
    /// </summary>
    public void CaculateRouteLines()
    {
        foreach (var spot in SpotEdits)
        {
            foreach (var routeSpotInfo in spot.spotInfo.listMapRouteInfo)
            {
                // Find returns null when no SpotEdit has that id, and that null is still added to
                // routMapSpots.
                var one = SpotEdits.Find(s => s.spotInfo.id == routeSpotInfo.id);
                if (!spot.routMapSpots.Contains(one))
                {
                    spot.routMapSpots.Add(one);
                }
            }

            for (int i = 0; i < spot.routLines.Length; i++)
            {
                if (spot.routLines[i] != null)
                {
                    DestroyImmediate(spot.routLines[i].gameObject);
                }
            }

            // When the count is unchanged, the array keeps references to the curves just
            // destroyed. Unity makes a destroyed object compare equal to null, so the second pass
            // still treats those slots as empty and rebuilds them.
            if (spot.routLines.Length != spot.routMapSpots.Count)
            {
                spot.routLines = new CurveController[spot.routMapSpots.Count];
            }

            spot.transform.GetChild(0).GetComponent<PointDrag>().curveControllers.Clear();
        }

        foreach (var spotEdit in SpotEdits)
        {
            MapBackgroundEdit.instance.AnarysicsSpot(spotEdit);

            for (int i = 0; i < spotEdit.routLines.Length; i++)
            {
                if (spotEdit.routLines[i] == null)
                {
                    CurveController curveController =
                        Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Deployment/Curve", ".prefab") as GameObject)
                            .GetComponent<CurveController>();
                    // A control point of zero means it was never set. The controlPos indexer
                    // throws if the neighbour's id has no entry, so each link needs a key on both
                    // spots, as CreateSpotBrige adds.
                    Vector3 cPoint0 = spotEdit.spotInfo.controlPos[spotEdit.routMapSpots[i].spotInfo.id];
                    if (cPoint0 == Vector3.zero)
                    {
                        // The default control point is 40% of the way toward the neighbour. With
                        // this spot at (0,0) and the neighbour at (100,50), cPoint0 is (40,20) and
                        // cPoint1 is (60,30).
                        cPoint0 = Vector3.Lerp(spotEdit.transform.localPosition, spotEdit.routMapSpots[i].transform.localPosition, 0.4f);
                    }
                    Vector3 cPoint1 = spotEdit.routMapSpots[i].spotInfo.controlPos[spotEdit.spotInfo.id];
                    if (cPoint1 == Vector3.zero)
                    {
                        cPoint1 = Vector3.Lerp(spotEdit.routMapSpots[i].transform.localPosition, spotEdit.transform.localPosition, 0.4f);
                    }
                    curveController.Init(spotEdit.transform, spotEdit.routMapSpots[i].transform, cPoint0, cPoint1);
                    curveController.transform.SetParent(CurveTransform);
                    curveController.transform.localPosition = Vector3.zero;
                    curveController.transform.localScale = Vector3.one;
                    curveController.name = spotEdit.spotInfo.id + "-" + spotEdit.routMapSpots[i].spotInfo.id;

                    spotEdit.routLines[i] = curveController;
                    // The same curve is stored in the neighbour's slot for this spot, found by
                    // this spot's index in the neighbour's routMapSpots. When the loop reaches the
                    // neighbour, that slot is not null, so no second curve is made.
                    int order = spotEdit.routMapSpots[i].routMapSpots.IndexOf(spotEdit.routMapSpots[i].routMapSpots.Find(s => s.spotInfo.id == spotEdit.spotInfo.id));
                    // The neighbour's array can be empty if its length was never set; it is then
                    // sized to its own link count before the store.
                    if (spotEdit.routMapSpots[i].routLines.Length == 0)
                    {
                        spotEdit.routMapSpots[i].routLines = new CurveController[spotEdit.routMapSpots[i].routMapSpots.Count];
                    }
                    spotEdit.routMapSpots[i].routLines[order] = curveController;
                }
            }
        }
    }

    public void CreateSpotBrige()
    {
        if (startSpotLine == null || endSpotLine == null)
            return;

        if (startSpotLine == endSpotLine)
        {
            NDebug.LogError("不能创建自身的链接");
            return;
        }

        // A link counts as existing if either the SpotEdit list or either spot's controlPos
        // already holds the other end.
        if (startSpotLine.routMapSpots.Contains(endSpotLine) || startSpotLine.spotInfo.controlPos.ContainsKey(endSpotLine.spotInfo.id) || endSpotLine.spotInfo.controlPos.ContainsKey(startSpotLine.spotInfo.id))
        {
            NDebug.LogError("两点之间已存在链接");
            BrigeLine.enabled = false;
            startSpotLine = null;
            endSpotLine = null;
            return;
        }

        NDebug.Log("创建桥接" + startSpotLine.name + "-" + endSpotLine.name);

        // A link is kept in four places on both ends: routMapSpots, listMapRouteInfo,
        // listRouteSpotInfo and controlPos. DeleteSpot and DeleteLine remove it from the same four
        // places.
        startSpotLine.routMapSpots.Add(endSpotLine);
        endSpotLine.routMapSpots.Add(startSpotLine);

        startSpotLine.spotInfo.listMapRouteInfo.Add(endSpotLine.spotInfo);
        endSpotLine.spotInfo.listMapRouteInfo.Add(startSpotLine.spotInfo);

        startSpotLine.spotInfo.listRouteSpotInfo.Add(endSpotLine.spotInfo);
        endSpotLine.spotInfo.listRouteSpotInfo.Add(startSpotLine.spotInfo);

        // Dictionary.Add would throw if the pair were already linked; such a pair is rejected
        // above before any list is changed.
        startSpotLine.spotInfo.controlPos.Add(endSpotLine.spotInfo.id, Vector3.zero);
        endSpotLine.spotInfo.controlPos.Add(startSpotLine.spotInfo.id, Vector3.zero);

        // The preview line is hidden and the pending pair reset before the rebuild.
        BrigeLine.enabled = false;
        startSpotLine = null;
        endSpotLine = null;

        CaculateRouteLines();
    }

    public void DeleteSpot(SpotEdit spot)
    {
        currentMapData.spotInfos.Remove(spot.spotInfo);
        allIDs.Remove(spot.spotInfo.id);
        // The freed id becomes the next candidate. After deleting id 2, the next CreateSpot gets 2
        // without searching.
        idMax = spot.spotInfo.id;
        SpotEdits.Remove(spot);
        spots.Remove(spot.spotInfo);
        // The spot is removed from each neighbour's lists and controlPos through its own
        // listRouteSpotInfo. A neighbour reached only through listMapRouteInfo would keep its
        // entry.
        foreach (var item in spot.spotInfo.listRouteSpotInfo)
        {
            item.listMapRouteInfo.Remove(spot.spotInfo);
            item.listRouteSpotInfo.Remove(spot.spotInfo);
            item.controlPos.Remove(spot.spotInfo.id);
        }
        foreach (var item in spot.routMapSpots)
        {
            item.routMapSpots.Remove(spot);
        }
        // The curves this spot shared with its neighbours are still held in the neighbours'
        // routLines, so the rebuild's first pass destroys them.
        DestroyImmediate(spot.gameObject);
        CaculateRouteLines();
    }

    /// <summary>
    /// Removes the link between the two spots from all four structures on both ends. Only the link
    /// data changes here; no curve object is destroyed or rebuilt in this method.
    /// </summary>
    public void DeleteLine(SpotEdit spot0, SpotEdit spot1, CurveController curve)
    {
        NDebug.Log("删除连线");
        spot0.spotInfo.listRouteSpotInfo.Remove(spot1.spotInfo);
        spot1.spotInfo.listRouteSpotInfo.Remove(spot0.spotInfo);
        spot0.spotInfo.controlPos.Remove(spot1.spotInfo.id);
        spot1.spotInfo.controlPos.Remove(spot0.spotInfo.id);

        spot0.spotInfo.listMapRouteInfo.Remove(spot1.spotInfo);
        spot1.spotInfo.listMapRouteInfo.Remove(spot0.spotInfo);

        spot0.routMapSpots.Remove(spot1);
        spot1.routMapSpots.Remove(spot0);
    }

    LineRenderer line;
    /// <summary>
    /// Preview line for a link being drawn, added to this object on first use as a two-point blue
    /// LineRenderer drawn above most sprites by sortingOrder 10.
    /// </summary>
    public LineRenderer BrigeLine
    {
        get
        {
            if (line == null)
            {
                line = gameObject.AddComponent<LineRenderer>();
                line.SetColors(Color.blue, Color.blue);
                line.SetWidth(0.1f, 0.1f);
                line.SetVertexCount(2);

                line.material = new Material(Shader.Find("Sprites/Default"));
                line.sortingOrder = 10;
            }
            return line;
        }
    }

    public Material linematerial;

    /// <summary>
    /// Material for the GL outline, made once. HideAndDontSave keeps it out of the hierarchy and
    /// out of saved scenes.
    /// </summary>
    Material LineMaterial
    {
        get
        {
            if (linematerial == null)
            {
                linematerial = new Material(Shader.Find("Particles/Additive"));
                linematerial.hideFlags = HideFlags.HideAndDontSave;
            }
            return linematerial;
        }
    }

    /// <summary>
    /// Unity calls this after a camera renders. GL.LINES takes vertices in pairs, so the eight
    /// vertices draw four segments, POS0-POS1, POS1-POS2, POS2-POS3 and POS3-POS0, which close the
    /// rectangle.
    /// </summary>
    public void OnRenderObject()
    {
        LineMaterial.SetPass(0);

        GL.PushMatrix();
        GL.Begin(GL.LINES);
        GL.Color(Color.green);
        GL.Vertex3(POS0.transform.position.x, POS0.transform.position.y, POS0.transform.position.z);
        GL.Vertex3(POS1.transform.position.x, POS1.transform.position.y, POS1.transform.position.z);
        GL.Vertex3(POS1.transform.position.x, POS1.transform.position.y, POS1.transform.position.z);
        GL.Vertex3(POS2.transform.position.x, POS2.transform.position.y, POS2.transform.position.z);
        GL.Vertex3(POS2.transform.position.x, POS2.transform.position.y, POS2.transform.position.z);
        GL.Vertex3(POS3.transform.position.x, POS3.transform.position.y, POS3.transform.position.z);
        GL.Vertex3(POS3.transform.position.x, POS3.transform.position.y, POS3.transform.position.z);
        GL.Vertex3(POS0.transform.position.x, POS0.transform.position.y, POS0.transform.position.z);
        GL.End();
        GL.PopMatrix();
    }

    /// <summary>
    /// Moves the background to center and puts the four corners at center plus or minus half of
    /// size, with one-unit insets on some sides. For size (2048, 1351) at (0,0), the corners are
    /// (-1023,-675.5), (1024,-675.5), (1024,674.5) and (-1023,674.5).
    /// </summary>
    public void SetOutLine(Vector2 size, Vector2 center)
    {
        MapBackgroundEdit.instance.transform.localPosition = new Vector3(center.x, center.y, 0);
        POS0.transform.localPosition = new Vector3(center.x - size.x * 0.5f + 1, center.y - size.y * 0.5f);
        POS1.transform.localPosition = new Vector3(center.x + size.x * 0.5f, center.y - size.y * 0.5f);
        POS2.transform.localPosition = new Vector3(center.x + size.x * 0.5f, center.y + size.y * 0.5f - 1);
        POS3.transform.localPosition = new Vector3(center.x - size.x * 0.5f + 1, center.y + size.y * 0.5f - 1);
    }

    public void ShowBrigeLine(Vector3 pos)
    {
        if (startSpotLine == null)
            return;
        BrigeLine.enabled = true;
        // The line runs from the start spot's world position to pos, which is expected in world
        // space.
        BrigeLine.SetPosition(0, startSpotLine.transform.position);
        BrigeLine.SetPosition(1, pos);
    }

    void OnApplicationQuit()
    {
    }
}
