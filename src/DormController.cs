/*
 * Runs the dorm scene: it loads the current floor's furniture under holder transforms, puts
 * wallpaper and floor textures on instanced background materials, spawns the floor's characters
 * and any furniture-set bonus AIs, and sends layout edits to the server. Static Read* methods fill
 * the GameData lists from JSON before a dorm is shown. Start sets up the materials and the three
 * boards, then Init runs LoadDorm, comfort, LoadTeam, love items, LoadTeamAI and CheckBonusAI in
 * that order, because each step uses what the one before built. The currentMode setter switches
 * between editing and live play, and RequestFurnitureChangeHandle writes a confirmed layout back
 * into the Furniture objects.
 */
using UnityEngine;
using System.Collections.Generic;
using GF.Battle;
using LitJson;
using UnityEngine.UI;

public class DormController : MonoBehaviour
{
	/// <summary>
	/// Singleton cache. Start sets it, OnDestroy clears it, and the instance getter searches the
	/// scene when it is null.
	/// </summary>
	static DormController _inst;
    DormMode _currentMode;

    /// <summary>
    /// interact_type of a dorm AI action besides -1 (furniture): Idle; any other value is a talk.
    /// </summary>
    public enum interactType
    {
        Idle = 0
    }

	#region 公共变量
	public DormBoardHighlightGrid highlightPrefab;
	/// <summary>
	/// Furniture currently used as the floor texture. SwitchFloor sets it, a floor switch clears
	/// it, and RequestFurnitureChange refuses to send without it.
	/// </summary>
	public Furniture furnitureFloorBackground;
	/// <summary>
	/// Furniture currently used as the wallpaper. SwitchWall and the floor switch handle it the
	/// same way as the floor background.
	/// </summary>
	public Furniture furnitureWallBackground;
	public MeshRenderer rendererScene;
	public Material matPrefabFloorBG;
	public Material matPrefabWallBG;
    #endregion

    #region 属性
	Material _matFloorBG;
	Material _matWallBG;
	Transform _spineHolder;
	Transform _furnitureHolder;
	Transform _carpetHolder;
	Transform _wallHolder;
	Transform _highlightHolder;
	Transform _highlightWallGridHolder;
	DormFurnitureBoardController _boardMain;
	DormFurnitureBoardController _boardWall;
	DormFurnitureBoardController _boardCarpet;
	SpriteRenderer _rendererFloor;
	SpriteRenderer _rendererWall;
	#endregion

	#region 属性访问器
	/// <summary>
	/// If the cache is empty, finds the GameObject named "Dorm" and takes its DormController. A
	/// failed lookup returns null and is not cached, so the search repeats on the next access.
	/// </summary>
	public static DormController instance
	{
		get
		{
			if (_inst == null)
			{
				GameObject go = GameObject.Find("Dorm");
				if (go != null)
					_inst = go.GetComponent<DormController>();
			}
			return _inst;
		}
	}

    public DormMode currentMode
    {
        get { return _currentMode; }
        // The heavy work runs only when the mode crosses into or out of Edit. For example, Home to
        // Edit pauses the AI, while Edit to Edit or Home to Home only refreshes love items.
        set
        {
            DormMode origin = _currentMode;
            _currentMode = value;
            if ((origin == DormMode.Edit) != (_currentMode == DormMode.Edit))
            {
                // This uses the static instance's list, not this object's list, when it toggles
                // furniture edit mode.
                foreach (DormFurnitureController furniture in instance.listFurnitureControllerCurrentFloor)
                {
                    furniture.SwitchEditMode(_currentMode == DormMode.Edit);
                }
                // Hiding spineHolder in Edit mode also hides the bonus AI objects, because
                // CheckBonusAI parents them there.
                spineHolder.gameObject.SetActive(!(_currentMode == DormMode.Edit));
                foreach (var character in listCharacterCurrentFloor)
                {
                    if (_currentMode == DormMode.Edit)
                        character.PauseAI();
                    else
                        character.ResumeAI();
                }
            

                // When leaving Edit, bonus AIs are rebuilt from the current furniture sets. When
                // entering Edit, they are removed.
                if (_currentMode != DormMode.Edit)
                {
                    CheckBonusAI();
                }
                else
                {
                    DestroyBonusAI();
                }
            }

            // Runs on every assignment, including one that keeps the same mode.
            foreach (var character in listCharacterCurrentFloor)
            {
                if(character.loveItem!=null)
                    character.loveItem.UpdateState();
            }
        }
    }

    /// <summary>
    /// Sets canClick to 1 only for guns whose teamId is between 1 and maxDorm. With maxDorm 3,
    /// teamId 2 gives 1, and teamId 0 or 4 gives 0.
    /// </summary>
    internal static void UpdateGunClickStatus()
    {
        foreach (Gun item in GameData.listGun)
        {
            item.canClick = (item.teamId != 0 && item.teamId <= GameData.userInfo.maxDorm) ? 1 : 0;
        }
    }

    /// <summary>
    /// Lazily clones the prefab material, so texture changes affect only this scene's copy. Render
    /// queue 2000 is Unity's Geometry queue.
    /// </summary>
    public Material matFloorBG
	{
		get
		{
			if (_matFloorBG == null)
			{
				_matFloorBG = Instantiate<Material>(matPrefabFloorBG);
                _matFloorBG.renderQueue = 2000;
			}
			return _matFloorBG;
		}
	}

	/// <summary>
	/// Wall counterpart of matFloorBG, cloned and queued the same way.
	/// </summary>
	public Material matWallBG
	{
		get
		{
			if (_matWallBG == null)
			{
				_matWallBG = Instantiate<Material>(matPrefabWallBG);
                _matWallBG.renderQueue = 2000;
			}
			return _matWallBG;
		}
	}

	/// <summary>
	/// Holder lookups use lazy transform.Find by a fixed child path. A missing path yields null,
	/// and the search repeats on each access.
	/// </summary>
	Transform spineHolder
	{
		get
		{
			if (_spineHolder == null)
			{
				_spineHolder = transform.Find("Holders/SpineHolder");
			}
			return _spineHolder;
		}
	}

	Transform furnitureHolder
	{
		get
		{
			if (_furnitureHolder == null)
			{
				_furnitureHolder = transform.Find("Holders/FurnitureHolder");
			}
			return _furnitureHolder;
		}
	}

	Transform wallHolder
	{
		get
		{
			if (_wallHolder == null)
			{
				_wallHolder = transform.Find("Holders/WallDecoHolder");
			}
			return _wallHolder;
		}
	}

	public Transform highlightHolder
	{
		get
		{
			if (_highlightHolder == null)
			{
				_highlightHolder = transform.Find("Holders/HighlightGridHolder");
			}
			return _highlightHolder;
		}
	}

	public Transform highlightWallGridHolder
	{
		get
		{
			if (_highlightWallGridHolder == null)
			{
				_highlightWallGridHolder = transform.Find("Holders/HighlightWallGridHolder");
			}
			return _highlightWallGridHolder;
		}
	}

	/// <summary>
	/// Board lookups call GetComponent on the Find result, so a missing "Boards/..." child throws
	/// instead of returning null.
	/// </summary>
	public DormFurnitureBoardController boardMain
	{
		get
		{
			if (_boardMain == null)
			{
				_boardMain = transform.Find("Boards/MainBoard").GetComponent<DormFurnitureBoardController>();
			}
			return _boardMain;
		}
	}

	public DormFurnitureBoardController boardWall
	{
		get
		{
			if (_boardWall == null)
			{
				_boardWall = transform.Find("Boards/WallBoard").GetComponent<DormFurnitureBoardController>();
			}
			return _boardWall;
		}
	}

	public DormFurnitureBoardController boardCarpet
	{
		get
		{
			if (_boardCarpet == null)
			{
				_boardCarpet = transform.Find("Boards/CarpetBoard").GetComponent<DormFurnitureBoardController>();
			}
			return _boardCarpet;
		}
	}

	/// <summary>
	/// Lazily finds the floor SpriteRenderer under "Scenery/Floor/Floor". A missing path makes
	/// GetComponent throw.
	/// </summary>
	SpriteRenderer rendererFloor
	{
		get
		{
			if (_rendererFloor == null)
				_rendererFloor = transform.Find("Scenery/Floor/Floor").GetComponent<SpriteRenderer>();
			return _rendererFloor;
		}
	}

	SpriteRenderer rendererWall
	{
		get
		{
			if (_rendererWall == null)
				_rendererWall = transform.Find("Scenery/Wall/WallMain").GetComponent<SpriteRenderer>();
			return _rendererWall;
		}
	}
	#endregion

    #region 公共变量
    /// <summary>
    /// Per-floor state. LoadDorm, LoadTeam and CheckBonusAI rebuild these lists, and
    /// DoSwitchDormClear empties them.
    /// </summary>
    public List<Furniture> listFurnitureCurrentFloor = new List<Furniture>();
    /// <summary>
    /// Filled by LoadCharacter. The mode setter uses it to pause or resume AI and to update love
    /// items.
    /// </summary>
    public List<DormCharacterController> listCharacterCurrentFloor = new List<DormCharacterController>();
    /// <summary>
    /// Placed furniture controllers on this floor. RequestFurnitureChange serializes their
    /// positions.
    /// </summary>
    public List<DormFurnitureController> listFurnitureControllerCurrentFloor = new List<DormFurnitureController>();
    /// <summary>
    /// Bonus AIs spawned by CheckBonusAI. DestroyBonusAI destroys and clears them.
    /// </summary>
    public List<DormAIController> listBonusAICurrentFloor = new List<DormAIController>();
    #endregion

    #region 静态方法
    /// <summary>
    /// Each Read* method replaces its GameData list with a new one holding one parsed entry per
    /// JSON array element. An empty array leaves an empty list.
    /// </summary>
    public static void ReadFurnitureClassData(JsonData jsonData)
    {
        GameData.listFurnitureClassInfo = new List<FurnitureClassInfo>();
        for (int i = 0, imax = jsonData.Count; i < imax; i++)
        {
            FurnitureClassInfo furnitureClassInfo = new FurnitureClassInfo(jsonData[i]);
            GameData.listFurnitureClassInfo.Add(furnitureClassInfo);
        }
    }

    public static void ReadFurnitureData(JsonData jsonData)
    {
        GameData.listFurnitureInfo = new List<FurnitureInfo>();
        for (int i = 0, imax = jsonData.Count; i < imax; i++)
        {
            FurnitureInfo furnitureInfo = new FurnitureInfo(jsonData[i]);
            GameData.listFurnitureInfo.Add(furnitureInfo);
        }
    }

    public static void ReadDormAIActionData(JsonData jsonData)
    {
        GameData.listDormAIActionInfo = new List<DormAIActionInfo>();
        for (int i = 0, imax = jsonData.Count; i < imax; i++)
        {
            DormAIActionInfo info = new DormAIActionInfo(jsonData[i]);
            GameData.listDormAIActionInfo.Add(info);
        }
    }

    public static void ReadDormAIData(JsonData jsonData)
    {
        GameData.listDormAIInfo = new List<DormAIInfo>();
        for (int i = 0,imax=jsonData.Count; i < imax; i++)
        {
            DormAIInfo info = new DormAIInfo(jsonData[i]);
            GameData.listDormAIInfo.Add(info);
        }
    }

    /// <summary>
    /// Replaces GameData.listFurniture with one Furniture per element of the player's furniture
    /// array.
    /// </summary>
    public static void ReadUserFurniture(JsonData jsonData)
    {
        GameData.listFurniture = new List<Furniture>();
        for (int i = 0; i < jsonData.Count; i++)
        {
            GameData.listFurniture.Add(new Furniture(jsonData[i]));
        }
    }

    public static List<DormAI> listDormAI = new List<DormAI>();

    /// <summary>
    /// 结算好感度
    /// </summary>
    /// <param name="jsonData"></param>
    public static void SettleDormFavor(JsonData jsonData)
    {
        // Accepts either a response object holding "all_favorup_gun" or the favor array itself.
        JsonData jsonAllFavor = jsonData;
        if (jsonData.Contains("all_favorup_gun"))
        {
            jsonAllFavor = jsonData["all_favorup_gun"];
        }
        // Returns early when there is nothing to settle: a null value, no elements, or an empty
        // JSON array.
        if (jsonAllFavor == null || jsonAllFavor.Count == 0||jsonAllFavor.ToJson()=="[]")
            return;

        for (int i = 0; i < jsonAllFavor.Count; i++)
        {
            // Each gun_with_user_id must match a gun in GameData.listGun. Otherwise Find returns
            // null and the assignment throws.
            GameData.listGun.Find(g => g.id == jsonAllFavor[i]["gun_with_user_id"].Long).favor = jsonAllFavor[i]["favor_afteradd"].Int;
        }
    }
	#endregion

	//  计算总面积
	public int GetTotalArea()
	{
		// Counts the main board's cells twice and adds the wall board's once. With a 10x10 floor
		// and a 10x5 wall, the result is 200 + 50 = 250.
		return boardMain.gridWidth * boardMain.gridHeight * 2 + boardWall.gridWidth * boardWall.gridHeight;
	}

	#region 生命周期方法
	/// <summary>
	/// The floor number is static, so it outlives this component. LoadDorm, LoadTeam and the server
	/// request all read it.
	/// </summary>
	public static int currentFloor = 1;
	void Start()
	{
		// Assigned directly so the instance getter need not search the scene.
		_inst = this;

		//	为背景图设置两个Material
		rendererScene.materials = new Material[] { matFloorBG, matWallBG };

		//	读取地板数据
		string[] floorSize = Data.GetString("dorm_floor_size").Split(new char[] { ',' });
		// Board sizes come from comma-separated config strings. The boards are initialized before
		// Init, so LoadDorm's UpdateBarrier has grids to work on.
		boardMain.Init(floorSize);

		//	读取墙壁数据
		string[] wallSize = Data.GetString("dorm_wall_size").Split(new char[] { ',' });
		boardWall.Init(wallSize);

		//  读取地毯数据
		string[] carpetSize = Data.GetString("dorm_carpet_size").Split(new char[] { ',' });
		boardCarpet.Init(carpetSize);

		//	根据客户端数据加载家具
		Init();
	}

	/// <summary>
	/// 初始化
	/// </summary>
	void Init()
	{
        //  装修加载当前楼层的家具
        LoadDorm(currentFloor);
        //  计算舒适度
        _tBaseUIInstance<DormUIController>.Instance.CaculateComfort();
		//  加载少女
		LoadTeam(currentFloor);
    
        //  加载好感度物品
        _tBaseUIInstance<DormUIController>.Instance.ShowLoveItems();
        //  加载少女AI
        LoadTeamAI();
        // 检测套装AI
        CheckBonusAI();
    }

    /// <summary>
    /// Only forwards to Init, giving callers a handler-shaped entry point.
    /// </summary>
    void InitDormCallbackHandler()
    {
        Init();
    }
	#endregion

	#region 切换宿舍楼层
	/// <summary>
	/// Floor switches are staged with delays: after 0.5 s the old floor is cleared, after another
	/// 0.5 s the new floor loads, and after a further 0.5 s the loading overlay closes.
	/// </summary>
	public void SwitchDorm(int floor)
	{
		currentFloor = floor;

        GameObject obj = Instantiate(Resources.Load("CanvasLoadController")) as GameObject;
        this.loadController = obj.GetComponentInChildren<CommonLoadController>();
        this.loadController.type = 1;
        CommonLoadController.allow = true;
		CommonController.Invoke(DoSwitchDormClear, 0.5f, this, false);
    }
	/// <summary>
	/// Overlay created by SwitchDorm and closed after DoSwitchDormLoad.
	/// </summary>
	CommonLoadController loadController;
	/// <summary>
	/// Destroy takes effect at the end of the frame. The half-second delay before DoSwitchDormLoad
	/// lets the old children go before new ones are created. Iterating a transform while calling
	/// Destroy on its children works because removal is deferred.
	/// </summary>
	void DoSwitchDormClear()
	{
		foreach (Transform t in spineHolder)
		{
			Destroy(t.gameObject);
		}

		foreach (Transform t in furnitureHolder)
		{
			Destroy(t.gameObject);
		}

		foreach (Transform t in wallHolder)
		{
			Destroy(t.gameObject);
		}

		// Bonus AIs are destroyed through their list before the lists are cleared, since
		// destroying spineHolder's children does not empty listBonusAICurrentFloor.
		DestroyBonusAI();
		this.listCharacterCurrentFloor.Clear();
		this.listFurnitureCurrentFloor.Clear();
		this.listFurnitureControllerCurrentFloor.Clear();
		// With no backgrounds set, RequestFurnitureChange refuses to send until the new floor's
		// LoadDorm applies fresh backgrounds.
		this.furnitureFloorBackground = null;
		this.furnitureWallBackground = null;

		CommonController.Invoke(DoSwitchDormLoad, 0.5f, this, false);
	}

	void DoSwitchDormLoad()
	{
		Init();
		CommonController.Invoke(loadController.CloseTipsCircle, 0.5f, this, false);
	}
	#endregion

	#region 加载家具

	/// <summary>
	/// The floor number is used as the team id. For example, guns with teamId 2 are spawned on
	/// floor 2.
	/// </summary>
	void LoadTeam(int teamId)
	{
		listCharacterCurrentFloor.Clear();
		List<Gun> teamMemebers = GameData.listGun.FindAll(g => g.teamId == teamId);
		foreach (var member in teamMemebers)
		{
            LoadCharacter(member);
		}
	}

    /// <summary>
    /// Must run after LoadTeam, because it starts AI only for characters already in
    /// listCharacterCurrentFloor.
    /// </summary>
    void LoadTeamAI()
    {
        foreach (var character in listCharacterCurrentFloor)
        {
            character.StartAI();
        }
    }

    /// <summary>
    /// Each character gets its own GameObject, named by gun.info.code and parented to spineHolder,
    /// so floor clearing and edit-mode hiding reach it.
    /// </summary>
    void LoadCharacter(Gun gun)
    {
        GameObject go = new GameObject(gun.info.code);
        go.transform.SetParent(spineHolder);
        DormCharacterController dcc = go.AddComponent<DormCharacterController>();
        dcc.LoadCharacter(gun);
        this.listCharacterCurrentFloor.Add(dcc);
    }

    /// <summary>
    /// 创建家具
    /// </summary>
    /// <param name="furniture"></param>
    /// <returns></returns>
    public DormFurnitureController CreateFurniture(Furniture furniture)
    {
        // Returns null for background types and any type not listed. PutInCurrentFloor handles
        // backgrounds before it calls this.
        DormFurnitureController furnitureController = null;
        switch (furniture.info.type)
        {
            case FurnitureType.FloorDeco:
                {
                    furnitureController = CreateFloorDeco(furniture);
                    break;
                }
            case FurnitureType.StandDeco:
            case FurnitureType.StandSeat:
            case FurnitureType.StandBed:
                {
                    furnitureController = CreateStandFurniture(furniture);
                    break;
                }
            case FurnitureType.WallDeco:
                {
                    furnitureController = CreateWallDeco(furniture);
                    break;
                }
            default:
                {
                    furnitureController = null;
                    break;
                }
        }
        return furnitureController;
    }

    /// <summary>
    /// 创建整体家具
    /// </summary>
    /// <param name="furniture"></param>
    /// <returns></returns>
    public DormFurnitureController CreateStandFurniture(Furniture furniture)
    {
        // SetParent without the second argument keeps the world position. Wall deco passes false
        // instead, so it keeps its template local transform under wallHolder.
        GameObject objFurniture = Instantiate(ResManager.GetObjectByPath("FurnitureTemplate", ".prefab", null)) as GameObject;
        objFurniture.transform.SetParent(furnitureHolder);
        DormFurnitureController furnitureController = objFurniture.GetComponent<DormFurnitureController>();
        furnitureController.Init(furniture);
        return furnitureController;
    }

    /// <summary>
    /// 创建地面装饰物
    /// </summary>
    /// <param name="furniture"></param>
    /// <returns></returns>
    public DormFurnitureController CreateFloorDeco(Furniture furniture)
    {
        GameObject objFurniture = Instantiate(ResManager.GetObjectByPath("FloorDecoTemplate", ".prefab", null)) as GameObject;
        objFurniture.transform.SetParent(furnitureHolder);
        DormFurnitureController furnitureController = objFurniture.GetComponent<DormFurnitureController>();
        furnitureController.Init(furniture);
        return furnitureController;
    }

    /// <summary>
    /// 创建墙面装饰物
    /// </summary>
    /// <param name="furniture"></param>
    /// <returns></returns>
    public DormFurnitureController CreateWallDeco(Furniture furniture)
    {
        GameObject objFurniture = Instantiate(ResManager.GetObjectByPath("WallDecoTemplate", ".prefab", null)) as GameObject;
        objFurniture.transform.SetParent(wallHolder, false);
        DormFurnitureController furnitureController = objFurniture.GetComponent<DormFurnitureController>();
        furnitureController.Init(furniture);
        return furnitureController;
    }
    #endregion

    #region 动态添加家具
    /// <summary>
    /// Any placement puts every existing controller into edit mode first.
    /// </summary>
    public void PutInCurrentFloor(Furniture furniture)
	{
		//  实例化到 currentFurnitures 中
		foreach (DormFurnitureController ctrl in listFurnitureControllerCurrentFloor)
		{
			ctrl.SwitchEditMode(true);
		}
		//	根据furntierDataInfo创建背景或furniture
		if (furniture.info.type == FurnitureType.WallBackground)
		{
			NDebug.Log("替换墙纸", string.Empty);
			// Tracks the wallpaper swap in the UI's pending lists. The new wallpaper is marked as
			// coming out of the box. The old one, unless it is already going to the box, is taken
			// off the placed list and marked for the box. Example: A is on the wall and B is
			// chosen; B joins BoxToFuPrepare, and A leaves it and joins fuToBoxPrepare.
			if (!_tBaseUIInstance<DormUIController>.Instance.BoxToFuPrepare.Contains(furniture))
				_tBaseUIInstance<DormUIController>.Instance.BoxToFuPrepare.Add(furniture);
			if (!_tBaseUIInstance<DormUIController>.Instance.fuToBoxPrepare.Contains(furnitureWallBackground))
			{
				if (_tBaseUIInstance<DormUIController>.Instance.BoxToFuPrepare.Contains(furnitureWallBackground))
					_tBaseUIInstance<DormUIController>.Instance.BoxToFuPrepare.Remove(furnitureWallBackground);
				if (furnitureWallBackground != null)
					_tBaseUIInstance<DormUIController>.Instance.fuToBoxPrepare.Add(furnitureWallBackground);
			}

			SwitchWall(furniture);
		}
		else if (furniture.info.type == FurnitureType.FloorBackground)
		{
			NDebug.Log("替换地板", string.Empty);
			// Floor counterpart of the wallpaper bookkeeping above.
			if (!_tBaseUIInstance<DormUIController>.Instance.BoxToFuPrepare.Contains(furniture))
				_tBaseUIInstance<DormUIController>.Instance.BoxToFuPrepare.Add(furniture);
			if (!_tBaseUIInstance<DormUIController>.Instance.fuToBoxPrepare.Contains(furnitureFloorBackground))
			{
				if (_tBaseUIInstance<DormUIController>.Instance.BoxToFuPrepare.Contains(furnitureFloorBackground))
					_tBaseUIInstance<DormUIController>.Instance.BoxToFuPrepare.Remove(furnitureFloorBackground);
				if (furnitureFloorBackground != null)
					_tBaseUIInstance<DormUIController>.Instance.fuToBoxPrepare.Add(furnitureFloorBackground);
			}

			SwitchFloor(furniture);
		}
		else
		{
			// Regular furniture is created in edit mode. It is recorded both as a new placement
			// and as a floor controller, so it will be serialized by RequestFurnitureChange.
			DormFurnitureController furnitureController = CreateFurniture(furniture);
			furnitureController.SwitchEditMode(true);
			currentFurnitureControllers.Add(furnitureController);
            _tBaseUIInstance<DormUIController>.Instance.BoxToFuPrepare.Add(furnitureController.furniture);
            listFurnitureControllerCurrentFloor.Add(furnitureController);
		}
	}

	//	家具预生成方法
	public List<DormFurnitureController> currentFurnitureControllers = new List<DormFurnitureController>();
    public void ClearTeample()
    {
        currentFurnitureControllers.Clear();
    }
	#endregion

	#region 加载宿舍
	/// <summary>
	/// 进入宿舍楼层加载家具
	/// </summary>
	public void LoadDorm(int floor)
	{
		// Textures are cleared first, so a floor with no background furniture shows none instead
		// of the previous floor's.
		matWallBG.mainTexture = null;
		matFloorBG.mainTexture = null;

		// Only the list is cleared. Existing controller objects must be destroyed by the caller,
		// as DoSwitchDormClear and ResetFurniturePos do.
		this.listFurnitureControllerCurrentFloor.Clear();

		// Selects GameData furniture whose level equals the floor. Items returned to the box get
		// level 0, so they are skipped on any nonzero floor.
		this.listFurnitureCurrentFloor = GameData.listFurniture.FindAll(f => f.level == floor);
		NDebug.Log("当前家具数目" + listFurnitureCurrentFloor.Count);
		for (int i = 0, imax = this.listFurnitureCurrentFloor.Count; i < imax; i++)
		{
			switch (listFurnitureCurrentFloor[i].info.type)
			{
				case FurnitureType.StandDeco:
				case FurnitureType.StandSeat:
				case FurnitureType.StandBed:
					{
						this.listFurnitureControllerCurrentFloor.Add(CreateStandFurniture(listFurnitureCurrentFloor[i]));
						break;
					}
				case FurnitureType.FloorDeco:
					{
						this.listFurnitureControllerCurrentFloor.Add(CreateFloorDeco(listFurnitureCurrentFloor[i]));
						break;
					}
				case FurnitureType.WallDeco:
					{
						this.listFurnitureControllerCurrentFloor.Add(CreateWallDeco(listFurnitureCurrentFloor[i]));
						break;
					}
				case FurnitureType.WallBackground:
					{
						SwitchWall(listFurnitureCurrentFloor[i]);
						break;
					}
				case FurnitureType.FloorBackground:
					{
						SwitchFloor(listFurnitureCurrentFloor[i]);
						break;
					}
				default:
					{
						break;
					}
			}
		}

		// Runs after every piece is created, so the main board's barriers reflect the whole
		// layout.
		boardMain.UpdateBarrier();
	}
	#endregion

	#region 更换背景
	/// <summary>
	/// A null argument logs an error. A non-wallpaper type is ignored silently. Otherwise the
	/// Furniture is recorded and its texture is loaded by info.code.
	/// </summary>
	public void SwitchWall(Furniture furniture)
	{
		if (furniture == null)
		{
			NDebug.LogError("无墙纸数据");
			return;
		}

		if (furniture.info.type != FurnitureType.WallBackground)
			return;

		this.furnitureWallBackground = furniture;

		Texture2D tex = ResManager.GetObjectByPath("DaBao/Pics/Furniture/" + furniture.info.code, ".png", null) as Texture2D;
		matWallBG.mainTexture = tex;
	}

	Furniture m_furnitureWall;
	/// <summary>
	/// Reapplies m_furnitureWall through SwitchWall. With that field null, it only logs an error.
	/// </summary>
	public void SwitchWallCallbackHandler()
	{
		SwitchWall(m_furnitureWall);
	}

	/// <summary>
	/// Same checks and texture loading as SwitchWall, applied to the floor background and material.
	/// </summary>
	public void SwitchFloor(Furniture furniture)
	{
		if (furniture == null)
		{
			NDebug.LogError("无地板数据");
			return;
		}

		if (furniture.info.type != FurnitureType.FloorBackground)
			return;

		this.furnitureFloorBackground = furniture;

		Texture2D tex = ResManager.GetObjectByPath("DaBao/Pics/Furniture/" + furniture.info.code, ".png", null) as Texture2D;
		matFloorBG.mainTexture = tex;
	}

	Furniture m_furnitureFloor;

	/// <summary>
	/// Reapplies m_furnitureFloor through SwitchFloor. With that field null, it only logs an error.
	/// </summary>
	public void SwitchFloorCallbackHandler()
	{
		SwitchFloor(m_furnitureFloor);
	}
	#endregion

	#region 套装AI处理方法
	/// <summary>
	/// 移除场景有的所有套装AI
	/// </summary>
	void DestroyBonusAI()
	{
		// Destroying the GameObjects is deferred, but the list is cleared at once, so a following
		// CheckBonusAI starts from an empty list.
		foreach (DormAIController AIctrl in listBonusAICurrentFloor)
		{
			Destroy(AIctrl.gameObject);
		}
		listBonusAICurrentFloor.Clear();
	}

	/// <summary>
	/// 重新检测当前场景有无符合的套装AI
	/// </summary>
	void CheckBonusAI()
	{
		// Clears existing bonus AIs first, so repeated calls do not duplicate them.
		DestroyBonusAI();

		List<FurnitureClassInfo> listBonusAIData = new List<FurnitureClassInfo>();
		//  检测所有所需套装数据
		foreach (var KV in _tBaseUIInstance<DormUIController>.Instance.classid_classInfo)
		{
			// A set qualifies once its placed count reaches the class maximum. With maxNumber 5,
			// four pieces do not qualify and five do.
			if (KV.Value.typeNum >= KV.Value.classinfo.maxNumber)
			{
				//  若满足,则检测套装内有无AI,将所需AI加载
				if (KV.Value.classinfo.bonusSpine.Length > 1)
				{
					// Only sets whose bonusSpine string is longer than one character spawn an AI.
					listBonusAIData.Add(KV.Value.classinfo);
				}
			}
		}
		foreach (var data in listBonusAIData)
		{
			//  创建AI实例
			GameObject go = new GameObject(data.bonusSpine);
			go.transform.SetParent(spineHolder);
			DormAIController AICtrl = go.AddComponent<DormAIController>();
			// A missing bonusAI is logged, but construction still goes ahead with it.
			if (data.bonusAI == null)
                NDebug.LogError("item");
			DormAI ai = new DormAI(data.bonusAI);
			AICtrl.LoadAI(ai, data.bonusSpine);
			AICtrl.StartAI();

			listBonusAICurrentFloor.Add(AICtrl);
		}
	}
	#endregion

	/// <summary>
	/// Clears the singleton so the instance getter does not return a destroyed controller.
	/// </summary>
	void OnDestroy()
	{
		_inst = null;
	}

	/// <summary>
	/// DestroyImmediate removes the objects before LoadDorm recreates them in the same frame. The
	/// new objects are built from the stored Furniture data, which only
	/// RequestFurnitureChangeHandle updates, so unsaved moves are discarded.
	/// </summary>
	internal void ResetFurniturePos()
	{
		foreach (var furniture in listFurnitureControllerCurrentFloor)
		{
			DestroyImmediate(furniture.gameObject);
		}

		LoadDorm(currentFloor);
	}

	#region 宿舍接口
	/// <summary>
	/// 请求宿舍列表
	/// </summary>
	public static void RequestDormList()
	{
		// Fetches the player's furniture list. The handler replaces GameData.listFurniture with
		// the response.
		ConnectionController.CreateConnection(RequestUrls.DormList, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.正在等待指挥官搬家具_22), RequestDormListHandle);
	}

	static void RequestDormListHandle(WWW www)
	{
        // Empties the existing list before ReadUserFurniture assigns a new one.
        GameData.listFurniture.Clear();

        JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
        ReadUserFurniture(jsonData["furniture_with_user_info"]);
	}

	/// <summary>
	/// 请求宿舍家具排列,Edit模式下点击OK,结束编辑状态
	/// </summary>
	public void RequestFurnitureChange()
	{
		NDebug.Log("发送当前家具数量实例" + listFurnitureControllerCurrentFloor.Count);
		// Builds a body such as
		// {"dorm_id":1,"furn_pos":[[id,x,y],...,[floorId,0,0],[wallId,0,0]]}. Placed furniture
		// comes first, then the floor background and wallpaper with zero positions.
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		JsonWriter jw = new JsonWriter(sb);

		jw.WriteObjectStart();
		jw.WritePropertyName("dorm_id");
		jw.Write((int)currentFloor);

		//  家具数据格式  <id>,<pos_x>,<pos_y>
		jw.WritePropertyName("furn_pos");
		jw.WriteArrayStart();
		foreach (DormFurnitureController furniture in listFurnitureControllerCurrentFloor)
		{
			jw.WriteArrayStart();
			jw.Write((long)furniture.furniture.id);
			jw.Write(furniture.posCurrent.x);
			jw.Write(furniture.posCurrent.y);
			jw.WriteArrayEnd();
		}

		if (furnitureFloorBackground != null)
		{
			jw.WriteArrayStart();
			jw.Write((long)furnitureFloorBackground.id);
			jw.Write(0);
			jw.Write(0);
			jw.WriteArrayEnd();
		}
		else
		{
			// Without a floor background, the player is told one is required, and the method
			// returns before sending. The partly written JSON is discarded.
			CommonMessageBoxController.Instance.Show(Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.必须铺设地板_68), 100, null);
			NDebug.LogError("无初始地板数据");
			return;
		}

		if (furnitureWallBackground != null)
		{
			jw.WriteArrayStart();
			jw.Write((long)furnitureWallBackground.id);
			jw.Write(0);
			jw.Write(0);
			jw.WriteArrayEnd();
		}
		else
		{
			// Same check for the wallpaper. It runs after the floor check, so at most one message
			// is shown.
			CommonMessageBoxController.Instance.Show(Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.必须铺设墙纸_69), 100, null);
			NDebug.LogError("无初始墙纸数据");
			return;
		}

		jw.WriteArrayEnd();

		jw.WriteObjectEnd();

		// The request goes to the server. Local state changes only in
		// RequestFurnitureChangeHandle, after the response arrives.
		ConnectionController.CreateConnection(RequestUrls.ChangeFurniture, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.正在等待指挥官搬家具_22), sb, RequestFurnitureChangeHandle);
	}

	public void RequestFurnitureChangeHandle(WWW www)
	{
        // Favor changes are applied from the response, then each controller's current position and
        // the floor are committed into its Furniture, and the floor list is rebuilt from them.
        JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
		SettleDormFavor(jsonData);
		listFurnitureCurrentFloor.Clear();
		foreach (DormFurnitureController furnitureController in listFurnitureControllerCurrentFloor)
		{
			furnitureController.furniture.pos = furnitureController.posCurrent;
			furnitureController.furniture.level = currentFloor;
			listFurnitureCurrentFloor.Add(furnitureController.furniture);
		}
		// Backgrounds are added last. The request was sent only when both were set.
		furnitureFloorBackground.level =currentFloor;
		listFurnitureCurrentFloor.Add(this.furnitureFloorBackground);
		furnitureWallBackground.level = currentFloor;
        listFurnitureCurrentFloor.Add(this.furnitureWallBackground);

		// Items sent back to the box get level 0, so LoadDorm no longer selects them for a floor.
		foreach (var f in _tBaseUIInstance<DormUIController>.Instance.fuToBoxPrepare)
		{
			if (f != null)
				f.level = 0;
		}

        DormFuRecycle.instance.ClearData();
        _tBaseUIInstance<DormUIController>.Instance.fuToBoxPrepare.Clear();
        _tBaseUIInstance<DormUIController>.Instance.BoxToFuPrepare.Clear();
		_tBaseUIInstance<DormUIController>.Instance.CaculateComfort();
        // Assigning Home through the setter leaves Edit mode: it resumes character AI, shows
        // spines again and rebuilds bonus AIs.
        currentMode = DormMode.Home;

        DormFuRecycle.instance.Hide();
        _tBaseUIInstance<DormUIController>.Instance.ReturnHome();
    }
    #endregion
}
