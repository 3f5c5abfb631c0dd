/*
 * Positions and scales a draggable campaign map so that it starts centred on a chosen mission
 * marker and never scrolls past its edges. Init resets the shared static scale, sizes the map
 * image, picks a start target from the controller's mission list, clamps and applies that target,
 * and then loads the map picture and a weather material from the campaign config. Dragging
 * recomputes the target from the drag's start point and passes it through the same clamp in
 * UpdateScalePos, the only place the transform's scale and position are written.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class SpecialOPSMapBackground : _tBaseUIInstance<SpecialOPSMapBackground>,IBeginDragHandler,IDragHandler,IScrollHandler {

	/// <summary>
	/// Holds the desired map position before clamping; FindMission and OnDrag write it, and
	/// UpdateScalePos corrects and applies it.
	/// </summary>
	Vector3 targetPosition = new Vector3(0,0);
	Vector3 startPointerPos = new Vector3(0,0);
	Vector3 startMapPos =  new Vector3(0,0);
	/// <summary>
	/// 地图的原始大小
	/// </summary>
	public Vector2 MapOriginalSize;
	/// <summary>
	/// 选择地图的大小
	/// </summary>
	public Vector2 SelectMapSize;
	/// <summary>
	/// 偏差
	/// </summary>
	public Vector2 OffsetSize;
	
	Image mapImage
	{
		get
		{
			return uiHolder.GetUIElement<Image>("Map");
		}
	}

	/// <summary>
	/// The field is static, so every instance shares it, and Init resets it to 1 before clamping.
	/// </summary>
	public static float scale = 1;

	public override void Awake()
	{
		Instance = this;
	}

	protected override void InitUIElements() {

	}
	
	void Start () {


	}

	/// <summary>
	/// 外部调用初始化
	/// </summary>
	public void Init()
	{
		scale = 1.0f;
		mapImage.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Abs(MapOriginalSize.x),Mathf.Abs(MapOriginalSize.y));
		FindMission ();
		//缩放设置
		UpdateScalePos ();

		Texture2D mapTexture = ResManager.GetObjectByPath("Pics/ActivityMap/" + OPSConfig.Instance.campaion_mainConfig [SpecialOPSController.currentCampaign].prefabUrl, ".png") as Texture2D;
		if(mapTexture!=null)
		{
			mapImage.sprite = Sprite.Create(mapTexture, new Rect(0, 0, mapTexture.width, mapTexture.height), new Vector2(mapTexture.width/2, mapTexture.height/2));
		}

		// A weather value other than these four leaves the material as it was.
		if (OPSConfig.Instance.campaion_mainConfig [SpecialOPSController.currentCampaign].weather == "Day") 
		{
						mapImage.material = null;
		} 
		else if (OPSConfig.Instance.campaion_mainConfig [SpecialOPSController.currentCampaign].weather == "Night") 
		{
						mapImage.material = _tBaseUIInstance<SpecialOPSController>.Instance.NightMaterial;
		} 
		else if (OPSConfig.Instance.campaion_mainConfig [SpecialOPSController.currentCampaign].weather == "Rain") 
		{
						mapImage.material = _tBaseUIInstance<SpecialOPSController>.Instance.RainMaterial;
		} 
		else if (OPSConfig.Instance.campaion_mainConfig [SpecialOPSController.currentCampaign].weather == "Snow") 
		{
						mapImage.material = _tBaseUIInstance<SpecialOPSController>.Instance.SnowMaterial;
		}
	}

	/// <summary>
	/// Sorts the controller's shared missionUse list in place, so other readers see the new order.
	/// Items with a mission record come first; among them, items with medal1 false precede items
	/// with medal1 true, and each group runs by descending sub. Items without a record go last, by
	/// ascending sub. The start target is the negated local position of the current action's item,
	/// or else of the first item after sorting: an item at (300, -200) gives (-300, 200) before
	/// clamping.
	/// </summary>
	void FindMission() {
		_tBaseUIInstance<SpecialOPSController> .Instance.missionUse.Sort ((left,right)=>{
			
			if (left.mission == null && right.mission != null) {
				return 1;
			} else if (left.mission != null && right.mission == null) {
				return -1;
			} else if (left.mission == null && right.mission == null) {
				if (left.missioninfo.sub < right.missioninfo.sub) {
						return -1;
				} else if (left.missioninfo.sub > right.missioninfo.sub) {
						return 1;
				} else {
						return 0;
				}
		    } else {
				if (left.mission.medal1 == true && right.mission.medal1 == false) {
						return 1;
				} else if (left.mission.medal1 == false && right.mission.medal1 == true) {
						return -1;
				} else {
						if (left.missioninfo.sub < right.missioninfo.sub) {
								return 1;
						} else if (left.missioninfo.sub > right.missioninfo.sub) {
								return -1;
						} else {
								return 0;
						}
				}
		    }
		} );//收集任务牌子

		if(GameData.missionAction!=null)
		{
			SpecialOPSMissionItem missionItem = _tBaseUIInstance<SpecialOPSController> .Instance.missionUse.Find(m=>m.missioninfo.id == GameData.missionAction.missionInfo.id);
			if (missionItem != null) {
				targetPosition = -missionItem.transform.localPosition;
			}
			else
			{
				NDebug.Log((_tBaseUIInstance<SpecialOPSController> .Instance.missionUse[0]).name + "设置位置" + (_tBaseUIInstance<SpecialOPSController> .Instance.missionUse[0]).transform.localPosition, "");
				targetPosition = -_tBaseUIInstance<SpecialOPSController> .Instance.missionUse[0].transform.localPosition;
			}
		}
		else
		{
			NDebug.Log((_tBaseUIInstance<SpecialOPSController> .Instance.missionUse[0]).name + "设置位置" + (_tBaseUIInstance<SpecialOPSController> .Instance.missionUse[0]).transform.localPosition, "");
			targetPosition = -_tBaseUIInstance<SpecialOPSController> .Instance.missionUse[0].transform.localPosition;
		}
	}

	void Update () {
	}


	public void OnBeginDrag(PointerEventData eventData)
	{
		startPointerPos = eventData.pressPosition;
		startMapPos = this.transform.localPosition;
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		if (Input.touchCount < 2) {
				
				// The offset is measured from the drag's start rather than accumulated per event,
				// and it is scaled by 2048/Screen.width, so on a 1024-pixel-wide screen a 10-pixel
				// drag moves the map 20 units. Drags with two or more touches are ignored.
				targetPosition = startMapPos + new Vector3(eventData.position.x - startPointerPos.x, eventData.position.y - startPointerPos.y)*2048/Screen.width;
				
				UpdateScalePos ();
		
		}
	}
	
	public void OnScroll(PointerEventData eventData)
	{
		
	}

	public static float ratio
	{
		get{
			return  (float)Screen.height/(float)Screen.width;
		}
	}

	public void UpdateScalePos() {
		// Example: SelectMapSize (4096, 3072) on a 1920x1080 screen gives a ratio of 0.5625, so
		// minScale is max(0.5, 0.375) = 0.5. Scale is then raised to at least that value and
		// capped at 1.5.
		var minScale = Mathf.Max(2048.0f/SelectMapSize.x,2048.0f*ratio/SelectMapSize.y);
		scale = Mathf.Max(scale,minScale);
		scale = scale>1.5f?1.5f:scale;
		this.transform.localScale = new Vector3(scale,scale, 1);
		
		float targetPosX = targetPosition.x;
		float targetPosY = targetPosition.y;
		
		// With scale 1 and that size, x is clamped to ±(4096 - 2048)/2 = ±1024, shifted by
		// -OffsetSize.x. Likewise, y is clamped to ±(3072 - 1152)/2 = ±960, shifted by
		// -OffsetSize.y.
		if (targetPosX > (SelectMapSize.x * scale - 2048.0f) / 2.0f - OffsetSize.x * scale) {
			targetPosX = (SelectMapSize.x * scale - 2048.0f) / 2.0f - OffsetSize.x * scale;
		}
		if (targetPosX < - (SelectMapSize.x * scale - 2048.0f) / 2.0f  - OffsetSize.x * scale) {
				targetPosX = - (SelectMapSize.x * scale - 2048.0f) / 2.0f  - OffsetSize.x * scale;
		}
		
		if (targetPosY > (SelectMapSize.y * scale - 2048.0f*ratio) / 2.0f  - OffsetSize.y * scale) {
			targetPosY = (SelectMapSize.y * scale - 2048.0f*ratio) / 2.0f  - OffsetSize.y * scale;
		}
		if (targetPosY < - (SelectMapSize.y * scale- 2048.0f*ratio) / 2.0f - OffsetSize.y * scale) {
			targetPosY = - (SelectMapSize.y * scale- 2048.0f*ratio) / 2.0f  - OffsetSize.y * scale;
		}
		
		targetPosition = new Vector2 (targetPosX, targetPosY);
		this.transform.localPosition = targetPosition;
	}
}
