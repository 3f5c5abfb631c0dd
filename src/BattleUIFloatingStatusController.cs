/*
 * Shows a floating status panel for one selected battle character. Switch binds the character's
 * gun, replaces the small picture and fills the life and ammo text. Update keeps a frame and one
 * line-renderer point over that character on screen. Awake and OnDestroy keep a single static
 * Instance. Reset hides the panel and drops the picture.
 */
using UnityEngine;
using UnityEngine.UI;

using GF.Battle;

public class BattleUIFloatingStatusController : MonoBehaviour {
	public static BattleUIFloatingStatusController Instance;
	public Texture2D texMask;
	public Text textLife;
	public Text textAmmo;
	public Transform		source;

	public Vector3			pointOffset;
	public LineRenderer		lineRenderer;
	public Transform		sourceFrame;

	public CommonPicController pic;
	public Gun gun;
	public Transform picHolder;

	public BattleCharacterController character;

	void Awake(){
		Instance = this;
	}

	void OnDestroy(){
		Instance = null;
	}

	public void Reset(){
		gameObject.SetActive(false);
		source = null;
		gun = null;

		if (pic != null){
			Destroy(pic.gameObject);
			pic = null;
		}
	}

	Vector3 sourcePosition;
	Vector3 lastCameraPosition;

	/// <summary>
	/// Only acts when given the gun currently shown, so callers can pass any gun's change without
	/// checking.
	/// </summary>
	public void RefreshUI(Gun gun){
		if (gun == this.gun){
			textLife.text = gun.life.ToString();
			textAmmo.text = gun.fakeAmmo.ToString();
		}
	}

	public void OnClickWithdraw(){
		(character as BattleFriendlyCharacterController).Withdraw();
        Reset();
	}

	/// <summary>
	/// Switch does nothing while a guide is present or when duplicateType is 3. For duplicateType 4
	/// it hides the withdraw button but still shows the panel.
	/// </summary>
	public void Switch(BattleCharacterController character){
		if (GuideManagerController.Instance)
			return;

		if (GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.duplicateType == 3)
			return;

		//模拟战斗中不提供撤退功能
		if (GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.duplicateType == 4)
			transform.Find ("ButtonWithdraw").gameObject.SetActive (false);

		this.character = character;
		gameObject.SetActive(true);
		source = character.transform;
		gun = character.gun;

		if (pic != null){
			Destroy(pic.gameObject);
			pic = null;
		}

		// The previous picture is destroyed first, so the holder only ever has one.
		pic = CommonController.LoadSmallPic(gun, picHolder, new Vector2(0, 82), null);
		pic.ShowTuJian(texMask, 0.32f, 0.64f);
		pic.transform.localPosition = new Vector3(0, 82);
		pic.transform.localScale = new Vector3(1, 0.32f, 1);

		RefreshUI(character.gun);
	}

	void Update () {
		if (source == null){
			gameObject.SetActive(false);
			return;
		}

		// Repositions only when the source's local position or the main camera has moved since the
		// last frame.
		if (sourcePosition != source.localPosition || lastCameraPosition != Camera.main.transform.position){
			UpdatePosition();
			sourcePosition = source.localPosition;
			lastCameraPosition = Camera.main.transform.position;
		}
	}

	void UpdatePosition(){
		Vector2 vec2Point = Camera.main.WorldToViewportPoint(source.position + new Vector3(0, 1));
		// Maps the viewport point one unit above the source onto a 2048-wide canvas centred at x =
		// 0, with y measured from the bottom, relative to this panel. A viewport x of 0.75 gives
		// (0.25 × 2048) = 512.
		Vector3 vec3ScreenPoint = new Vector3((vec2Point.x - 0.5f) * 2048f, vec2Point.y * MyMonoBehaviour.ScreenHeight, 0f) - transform.localPosition;
		sourceFrame.localPosition = vec3ScreenPoint + new Vector3(-120, -MyMonoBehaviour.ScreenHeight / 2f);
		// Line point index 4 tracks the frame, so the line renderer needs at least five positions.
		lineRenderer.SetPosition(4, sourceFrame.localPosition - new Vector3(5, -5, 0));
	}
}
