/*
 * Drives the 3x3 formation screen of the simulator. Init rebuilds the tiles and their HUDs, places
 * a spine model for each gun in GameData.listGun on the tile with the same position id, and fills
 * the point texts. Selecting a tile switches its model to the attack animation, refreshes every
 * tile through UpdateData and marks the tiles that the gun's effect grid reaches. Guns carry a
 * working position in tmpPos. Cancel copies pos back into it, while OK commits tmpPos to pos and
 * sends the layout to the server before closing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using GF.Battle;

public class BattleMoniSet : MonoBehaviour
{
	public static BattleMoniSet instance;
	private FormationTileController currentSelectedTile;
	/// <summary>
	/// The value must not be null, because its spine is read after every other tile is set back to
	/// the looping wait animation.
	/// </summary>
	public FormationTileController CurrentSelectedTile
	{
		set
		{
			currentSelectedTile = value;
			
			foreach(FormationTileController tile in listTile.FindAll(t => t != currentSelectedTile))
			{
				if(tile.spine!=null)
				tile.spine.state.SetAnimation(0,"wait",true);
			}
			if(currentSelectedTile.spine!=null)
			currentSelectedTile.spine.state.SetAnimation(0,"attack",true);
		}
		get
		{
			return currentSelectedTile;
		}
	}
	public List<FormationTileController> listTile = new List<FormationTileController>();
	public Canvas canvasTile;
	public Canvas canvasHud;
	public Transform tileHolder;
	public Transform hudHolder;
	public GameObject prefabTile;
	public GameObject prefabHUD;
	
	public Text textTeam;
	public GameObject goRightDescriptionBackground;
	public Text goRightSkillDescription;
	public int teamId;
	public Text textTotalPoint;
	public Text textBasePoint;
	public Text textAddPoint;
	public bool isGuide;
	
	public TilePrefabController tilePrefabController;
	public Button loadButton;
	public Button battleButton;
	public bool autoStart;
	void Awake()
	{
		instance = this;
	}
	void Start()
	{
		// BattleMoniController.instance must already be set here, since its methods are bound to
		// the buttons.
		loadButton.onClick.AddListener(BattleMoniController.instance.Load);
		battleButton.onClick.AddListener(BattleMoniController.instance.InitEnterBattle);
	}
	private readonly int width = 3;
	private readonly int height = 3;

	public void Init()
	{
		canvasTile.worldCamera = Camera.main;
		canvasHud.worldCamera = Camera.main;

		
		// DestroyImmediate is needed here, because a deferred Destroy would leave childCount
		// unchanged and the loop would never end.
		while(tileHolder.transform.childCount!=0)
		{
			DestroyImmediate(tileHolder.transform.GetChild(0).gameObject);
		}
		
		while(hudHolder.transform.childCount!=0)
		{
			DestroyImmediate(hudHolder.transform.GetChild(0).gameObject);
		}
		listTile = new List<FormationTileController>();
		for(int i=0;i<width*height;i++)
		{
			FormationTileController tile = Instantiate (prefabTile).GetComponent<FormationTileController>();
			// Tile i gets position id i+1, so ids run 1 to 9 in sibling order. RequestSetPosition
			// relies on that order.
			tile.pos = new GF.Battle.GridPos(i+1);
			tile.transform.SetParent(tileHolder,false);
			tile.name = tile.pos.ToString();
			listTile.Add(tile);
			
			FormationTileHUDController hud = Instantiate(prefabHUD).GetComponent<FormationTileHUDController>();
			hud.transform.SetParent(hudHolder,false);
			
			tile.effectedHud = hud;
			hud.parentController = tile;
		}
		
		// Each id gets at most one gun, the first match found in listGun. Ids with no gun stay
		// empty.
		for(int i=1;i<=9;i++)
		{
			GF.Battle.Gun gun = GameData.listGun.Find(t=>t.pos.ToId()==i);
			if(gun==null)
				continue;
			int posId = gun.pos.ToId();
			FormationTileController tile = listTile.Find(t=>t.pos.ToId() == posId);
			GameObject obj = CommonController.GetSpinePrefab(gun.info.code,gun.currentSkinId,null);
			SkeletonAnimation spine = Instantiate(obj).GetComponent<SkeletonAnimation>();
	        spine.state.SetAnimation(0,"wait",true);
			spine.transform.SetParent(tile.transform);
			spine.transform.localPosition = new Vector3(0,-120,-100);
			spine.transform.localScale = new Vector3(100,100,1);
			spine.transform.localScale = new Vector3(150,150);
			tile.spine = spine;
			tile.gun = gun;
			tile.ShowRightTopSmallTile();
		}
		
		textBasePoint.text = BattleMoniController.instance.basePoint.ToString();
		textTotalPoint.text = BattleMoniController.instance.AllPoint.ToString ();
		// UpdateData recounts both point texts from listGun and also fills the added-point text.
		UpdateData ();
	}
	
	public void SelectCharacter(FormationTileController tile)
	{
		CurrentSelectedTile = tile;
		UpdateData();
		// UpdateData has already run above, so earlier effect marks are cleared even when the tile
		// is empty and the panel is hidden.
		if(tile.gun==null)
		{
			goRightDescriptionBackground.SetActive(false);
			
			return;
		}
		else
			goRightDescriptionBackground.SetActive(true);
		tilePrefabController.Init(tile.gun.info);
		goRightSkillDescription.text = tile.gun.info.GetEffectGridDescription(tile.gun.GetEffectGridNumberAddition());
		
		tile.imageCurrentSelected.color = Color.white;
		foreach(GridPos eg in tile.gun.info.listEffectGridPos)
		{
			GridPos pos = GridPos.GetEffectedGrid(tile.pos,eg);
			// When GetEffectedGrid returns (-1,-1) there is no target cell, so that offset is
			// skipped.
			if(pos==new GridPos(-1,-1))
				continue;
			FormationTileController tileAffected = listTile.Find (t=>t.pos==pos);

			tileAffected.UpdateEffect(tile.gun);
		}

		tilePrefabController.Init(tile.gun.info);
	}
	
	public void UpdateData()
	{
		// Working positions are taken from the tiles' current positions before the tiles are reset
		// and the points recounted.
		foreach(FormationTileController t in listTile)
		{
			if(t.gun!=null)
				t.gun.tmpPos = t.pos;
		}
		
		foreach(FormationTileController t in listTile)
		{
			t.Reset();
			t.effectedHud.Reset();
		}
		
		int allpoint =0,basepoint=0;
		foreach(GF.Battle.Gun g in GameData.listGun)
		{
			allpoint+=g.GetPoint(true,false);
			basepoint+=g.GetPoint(true,true);
		}
		textTotalPoint.text= allpoint.ToString();
		textBasePoint.text = basepoint.ToString();
		// The added figure is the total minus the base. For example, a total of 12000 and a base
		// of 10000 shows 2000.
		textAddPoint.text = (allpoint - basepoint).ToString();
	}
	
	public void OnClickCancel()
	{
		// Assumes Init has built all nine tiles.
		for(int i=0;i<9;i++)
		{
			if(listTile[i].gun!=null)
				listTile[i].gun.tmpPos = listTile[i].gun.pos;
		}
		
		Destroy(gameObject);
		CommonController.MainCanvas.GetComponent<Canvas>().enabled = true;
	}
	
	public void OnClickOK()
	{
		RequestSetPosition();
	}
	
	private void RequestSetPosition()
	{
		// Each gun's working position is committed before the layout is sent.
		for(int i=0;i<9;i++)
		{
			if(listTile[i].gun!=null)
				listTile[i].gun.pos = listTile[i].gun.tmpPos;
		}
		
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		LitJson.JsonWriter writer = new LitJson.JsonWriter(sb);
		writer.WriteObjectStart();
		for(int i=0;i<9;i++)
		{
			if(listTile[i].gun!=null)
			{
				writer.WritePropertyName(listTile[i].gun.id.ToString());
				// The value is the tile's sibling index plus one, which equals its position id
				// because Init adds tiles in order. For example, a gun with id 57 on the fourth
				// tile is written as "57": 4.
				writer.Write(listTile[i].transform.GetSiblingIndex()+1);
			}
		}
		writer.WriteObjectEnd();
		
		ConnectionController.CreateConnection(RequestUrls.SetPosition,"请求变阵中",sb,RequestSetPositionHandle);
	}
	
	private void RequestSetPositionHandle(WWW www)
	{
		// Only a reply that passes CheckONE closes the screen and refreshes the formation total.
		// Otherwise the screen stays open.
		if(ConnectionController.CheckONE(www.text))
		{
			Destroy(gameObject);
			CommonController.MainCanvas.GetComponent<Canvas>().enabled = true;
			
			FormationController.Instance.UpdateTotalPoint();
		}
	}
}
