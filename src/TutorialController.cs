/*
 * Runs the opening tutorial scene. Start spawns twelve Spine characters from parallel tables,
 * collects the spot objects and picks an Animator state from the static currentAnimatorId. The
 * public methods take small ints or digit-coded strings to set dialogue, character animations,
 * spot popups, turn banners and the guide mask. GotoBattle stores the stage in static fields
 * before loading the Battle scene, so returning to this scene resumes at the matching state.
 * GoHome clears those statics and loads Home.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Spine;
using System;

public class TutorialController : MonoBehaviour
{
	/// <summary>
	/// Index of the next script that Play loads; it is post-incremented, so the loads go Start0,
	/// Start1 and so on until GoHome resets it.
	/// </summary>
	public static int id = 0;
	public GameObject spotHolder;
	public GameObject spineHolder;

	public GameObject[] goSpineHolder;
	/// <summary>
	/// This and the four tables below are read in parallel by the same index in Start, so all five
	/// must keep twelve entries.
	/// </summary>
	private string[] arrSpineCode =  new string[]
	{
		"M4A1",
		"Ripper",
		"Ripper",
		"Ripper",
		"Ripper",
		"Ripper",
		"Scarecrow",
		"Scarecrow",
		"Scarecrow",
		"VZ61",
		"PPsh41",
		"STG44"
	};
	/// <summary>
	/// Local positions, applied after parenting, so each is relative to its chosen holder.
	/// </summary>
	private Vector3[] arrVector3LocalPosition =  new Vector3[]
	{
		new Vector3(9, -309,0),
		new Vector3(27, 890, 0),
		new Vector3(-14, -314,0),
		new Vector3(1088, 25,0),
		new Vector3(-655, 501,0),
		new Vector3(641, 457,0),
		new Vector3(24, 856,0),
		new Vector3(1086, -2,0),
		new Vector3(-1029, -102,0),
		new Vector3(542, -127, 0),
		new Vector3(-438, -188,0),
		new Vector3(-8, 254,0),
	};
	/// <summary>
	/// A negative x scale mirrors that character horizontally.
	/// </summary>
	private Vector3[] arrVector3LocalScale =  new Vector3[]
	{
		new Vector3(100,100, 1),
		new Vector3(100,100, 1),
		new Vector3(-100,100, 1),
		new Vector3(100,100, 1),
		new Vector3(-100,100, 1),
		new Vector3(100,100, 1),
		new Vector3(100,100, 1),
		new Vector3(100,100, 1),
		new Vector3(-100,100, 1),
		new Vector3(-100,100, 1),
		new Vector3(100,100, 1),
		new Vector3(100,100, 1),
	};
	/// <summary>
	/// True parents the character under the next goSpineHolder slot, and false parents it directly
	/// under spineHolder. Seven entries are true, so goSpineHolder needs at least seven slots.
	/// </summary>
	private bool[] arrHaveGameObject =  new bool[]
	{
		true,
		true,
		true,
		true,
		false,
		false,
		true,
		true,
		true,
		false,
		false,
        false
    };
	/// <summary>
	/// Becomes each character's renderer sortingOrder.
	/// </summary>
	private int[] arrOrder      =  new int[]
	{
		0,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		0,
		0,
        0
	};
	void Awake()
	{
	}
	void Start ()
	{
		System.GC.Collect ();
		int GameObjectIndex = 0;
		// Entries 6 to 8 are spawned inactive; ShowBoss turns them on later.
		for(int i = 0;i < 12;i++){
			bool active = true;
			if(i == 6 || i == 7 || i == 8)
				active = false;
			// GameObjectIndex counts only entries with a holder. Entries 0 to 3 get 0 to 3,
			// entries 4 and 5 both get 4, entries 6 to 8 get 4 to 6, and entries 9 to 11 get 7.
			InstantiateSpine (arrSpineCode [i],arrHaveGameObject[i],active, arrVector3LocalPosition [i], arrVector3LocalScale [i],GameObjectIndex,arrOrder[i]);
			if (arrHaveGameObject [i]) {
				GameObjectIndex++;
			}

		}
		// Must run after spawning, because Init gathers the SkeletonAnimation components now under
		// spineHolder. GetComponentsInChildren without an argument skips inactive objects.
		Init ();
		animator = GetComponent<Animator> ();


		// Spot indices follow the child order of spotHolder; the branches below and
		// SetSpotBlingBling index into this array.
		arrSpot = new GameObject[spotHolder.transform.childCount];
		for (int i = 0; i < arrSpot.Length; i++)
		{
			arrSpot [i] = spotHolder.transform.GetChild (i).gameObject;
		}

		// Stage 0 is a fresh start. Stages 1 and 2 are set by GotoBattle: they recolor the spots
		// already taken, and stage 2 also hides skeletons 1 to 3 and shows the boss before the
		// next script plays.
		if (currentAnimatorId == 0) {
			animator.Play ("Start");
		} else if (currentAnimatorId == 1) {
			animator.Play ("AVG04");
			arrSpot [10].GetComponent<Image> ().color = ColorData.blue;
			Play ();
		} else if (currentAnimatorId == 2) {
			animator.Play ("AVG08");
			arrSpot [10].GetComponent<Image> ().color = ColorData.blue;
			arrSpot [13].GetComponent<Image> ().color = ColorData.blue;
			for (int i = 1; i < 4; i++) {
				arrSkeletonAnimation [i].gameObject.SetActive (false);
			}
			ShowBoss ();

			Play ();
		}
	}

	public static int currentAnimatorId = 0;
	public static List<SkeletonAnimation> listSkeletonAnimation = new List<SkeletonAnimation>();

	private SkeletonAnimation[] arrSkeletonAnimation;

	private void Init()
	{
		NDebug.Log ("初始化Spine", string.Empty);
		arrSkeletonAnimation = spineHolder.GetComponentsInChildren<SkeletonAnimation> ();
		foreach(SkeletonAnimation obj in arrSkeletonAnimation)
		{
			// Skeletons that DeadSpine recorded in the static list are neither re-enabled nor
			// restarted.
			if(listSkeletonAnimation.Contains(obj))
			{
				continue;
			}
			obj.gameObject.SetActive (true);
			obj.state.SetAnimation (0, "wait", true);
		}
	}

	public void InstantiateSpine(string code, bool haveGameObject, bool active, Vector3 localPosition, Vector3 localScale, int index, int order){
		// The prefab root must carry a Renderer.
		GameObject go = GameObject.Instantiate (CommonController.GetSpinePrefab (code));
		if (haveGameObject) {
			go.transform.SetParent (goSpineHolder [index].transform, false);
		} else {
			go.transform.SetParent (spineHolder.transform, false);
			//防止被遮挡关闭
			if(index == 4 || index == 5)
			{
				// Only entries 4 and 5 reach this with index 4, so both get sibling index 4.
				go.transform.SetSiblingIndex (index);
			}
		}
		go.GetComponent<Renderer> ().sortingOrder = order;
		go.gameObject.SetActive (active);
		go.transform.localPosition = localPosition;
		go.transform.localScale = localScale;
	}

	public void Play()
	{
		AVGController.Instance.transform.SetParent (CommonController.MainCanvas.transform, false);
		// For example, with id at 0 this loads AVGTxt/StartAvg/Start0 and leaves id at 1.
		AVGController.Instance.InitializeData(ResManager.GetObjectByPath("AVGTxt/StartAvg/Start" + (id++).ToString(), ".txt") as TextAsset);
	}

	private Animator animator;

	public RectTransform top;
	public RectTransform left;
	public RectTransform bottom;
	public RectTransform right;
	public RectTransform target;
	/// <summary>
	/// Fits target over arrRectTransform[id] and sizes four panels around it to form a frame with a
	/// hole. Id 0 copies the local position and raw size; other ids use the world position and
	/// scale the size by rectMap's local scale. For a screen height of 1536, a target width of 200,
	/// a height of 200 and a position of (100, 100), top is 568 high and bottom 768 (568 + 200 +
	/// 768 = 1536), while left is 1024 wide and right 824 (1024 + 200 + 824 = 2048).
	/// </summary>
	private void GuideMask(int id)
	{
		RectTransform rectTM = arrRectTransform [id];
		if (id != 0) {
			target.position = new Vector3(rectTM.position.x, rectTM.position.y, rectTM.position.z);
			target.sizeDelta = new Vector2 (rectTM.rect.width * rectMap.localScale.x, rectTM.rect.height * rectMap.localScale.y);
		} else {
			target.localPosition = rectTM.localPosition;
			target.sizeDelta = new Vector2 (rectTM.rect.width, rectTM.rect.height);
		}
		top.sizeDelta = new Vector2 (2048, (MyMonoBehaviour.ScreenHeight - target.rect.height)/2 - target.localPosition.y);
		left.localPosition = new Vector3 (left.localPosition.x, target.localPosition.y, 0);
		left.sizeDelta = new Vector2 ((top.rect.size.x - target.rect.width) / 2 + target.localPosition.x, target.rect.height);
		bottom.sizeDelta = new Vector2 (2048, (MyMonoBehaviour.ScreenHeight - target.rect.height)/2 + target.localPosition.y);
		right.localPosition = new Vector3 (right.localPosition.x, target.localPosition.y, 0);
		right.sizeDelta = new Vector2 ((top.rect.size.x - target.rect.width) / 2 - target.localPosition.x, target.rect.height);
	}

	public GameObject guideManager;
	public void OnClick()
	{
		// Fires the PlayNext trigger so the Animator moves on, then closes the guide, hides the
		// turn-end button and shows the second guide rect.
		animator.SetTrigger ("PlayNext");
		guideManager.SetActive (false);
		goOverTurn.SetActive (false);
		arrRectTransform [1].gameObject.SetActive (true);
	}
	public Text textDialogue;
	public void ShowDialogue(int id)
	{
		guideManager.SetActive (true);
		// Ids 0 to 4 pick text 10025 to 10029; any other id opens the guide with its previous
		// text.
		switch (id) {
		case 0:
			textDialogue.text = Data.GetLang (10025);
		break;
		case 1:
			textDialogue.text = Data.GetLang (10026);
			break;
		case 2:
			textDialogue.text = Data.GetLang (10027);
			break;
		case 3:
			textDialogue.text = Data.GetLang (10028);
			break;
		case 4:
			textDialogue.text = Data.GetLang (10029);
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// The first character is the skeleton index and the second the state (0 loops "wait", 1 loops
	/// "move"), so "31" makes skeleton 3 loop "move". Only single-digit indices can be given.
	/// </summary>
	public void SetSpainState(string spineState){
		int spineId = Convert.ToInt32 (spineState[0].ToString());
		int state = Convert.ToInt32 (spineState[1].ToString());
		switch (state) {
		case 0:
			arrSkeletonAnimation [spineId].state.SetAnimation (0, "wait", true);
			break;
		case 1:
			arrSkeletonAnimation [spineId].state.SetAnimation (0, "move", true);
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Reads the code as [0] side, [1] kind and [2..3] a two-digit spot index. For example, "1007"
	/// is kind 0 on spot 7: it shows an enemy popup with text 10022 and tweens the spot to red.
	/// Kind 1 shows only friendly text 10023. Kind 2 shows friendly text 10024 but still picks the
	/// color from [0]. The popup sits 100 units below the spot.
	/// </summary>
	public void SetSpotBlingBling(string BlingType)
	{
		string id = BlingType [2].ToString () + BlingType [3].ToString ();
		int spotId = Convert.ToInt32 (id);

		DeploymentFloatingSpotInfo deployment = GameObject.Instantiate (ResManager.GetObjectByPath ("UGUIPrefabs/Deployment/DeploymentSpotInfo") as GameObject).GetComponent<DeploymentFloatingSpotInfo>();
		Transform goSpotTransform = arrSpot [spotId].transform;
		deployment.transform.SetParent (goSpotTransform.transform, false);
		deployment.gameObject.SetActive (true);
		deployment.GetComponent<RectTransform> ().localPosition = new Vector3 (0, -100, 0);
		if (Convert.ToInt32 (BlingType [1].ToString ()) == 0) {
			deployment.SetText (BlingType [0].ToString()=="0"?Belong.friendly:Belong.enemy, Data.GetLang (10022));
			// The tween starts from the spot's current color, so the change runs from whatever
			// color the spot had before.
			arrSpot [spotId].GetComponent<TweenColor> ().from = goSpotTransform.GetComponent<Image> ().color;
			arrSpot [spotId].GetComponent<TweenColor> ().to = Convert.ToInt32 (BlingType [0].ToString ()) == 0 ? ColorData.blue : Color.red;
			arrSpot [spotId].GetComponent<TweenColor> ().Play ();
		}else if (Convert.ToInt32 (BlingType [1].ToString ()) == 1) {
			deployment.SetText (Belong.friendly, Data.GetLang (10023));
		}else if (Convert.ToInt32 (BlingType [1].ToString ()) == 2) {
			deployment.SetText (Belong.friendly, Data.GetLang (10024));
			arrSpot [spotId].GetComponent<TweenColor> ().from = goSpotTransform.GetComponent<Image> ().color;
			arrSpot [spotId].GetComponent<TweenColor> ().to = Convert.ToInt32 (BlingType [0].ToString ()) == 0 ? ColorData.blue : Color.red;
			arrSpot [spotId].GetComponent<TweenColor> ().Play ();
		}
	}

	public void CloseSpotInfo(int id)
	{
		// Removes child 0, which is the popup only while the spot has no earlier child.
		Destroy( arrSpot [id].transform.GetChild (0).gameObject);
	}

	public GameObject goOverTurn;
	public void SetOverTurnButton()
	{
		goOverTurn.SetActive (true);
		goOverTurn.GetComponentInChildren<Animator>().Play("ButtonBling");
	}


	public DeploymentTurnAnimationController deploymentTurnAnimationController;
	GameObject[] arrSpot;
	public RectTransform rectMap;
	public Transform transDeploymentSpotInfo;
	public void TurnChangeAnimator(int Num)
	{
		// 1 and 2 pick the two turn banners; other values do nothing.
		if(Num == 1)
		{
			deploymentTurnAnimationController.ToGKTurn ();
		}else if(Num == 2)
		{
			deploymentTurnAnimationController.ToSFTurn ();
		}
	}

	public void GotoBattle(int currentPlayId)
	{
		// The stage is kept in static fields so that this scene's Start and the battle simulator
		// can read it after the scene change.
		currentAnimatorId = currentPlayId;
		BattleSimulatorController.tutorialBattleId = currentPlayId;
		foreach(string key in ResManager.path_ResData.Keys)
		{
			// Drops every cached resource reference before the forced collection and the scene
			// load.
			if (ResManager.path_ResData [key].obj != null) {
				ResManager.path_ResData [key].obj = null;
			}
		}
		System.GC.Collect ();

		CommonController.GotoScene ("Battle");
	}

	public RectTransform[] arrRectTransform;

	public void DeadSpine(int id)
	{
		// Recording the skeleton makes Init skip it.
		arrSkeletonAnimation [id].gameObject.SetActive (false);
		listSkeletonAnimation.Add (arrSkeletonAnimation [id]);
	}

	public void ShowBoss(){
		for (int i = 6; i < 9; i++) {
			// Needs at least nine children under spineHolder, each with a SkeletonAnimation on its
			// own first child.
			GameObject go = spineHolder.transform.GetChild (i).GetChild (0).gameObject;
			go.SetActive (true);
			go.GetComponent<SkeletonAnimation> ().state.SetAnimation (0, "wait", true);
		}
	}

	public void GoHome()
	{
		// Resets all three statics, so the next tutorial run starts at stage 0 with script Start0.
		listSkeletonAnimation = new List<SkeletonAnimation> ();
		currentAnimatorId = 0;
		id = 0;
		CommonGuideController.Instance.SetGuideFinish (GuideType.isFirstLogin);
		//转场
		CommonLoadController commonLoadController = ((GameObject)GameObject.Instantiate(Resources.Load("CanvasLoadController"))).GetComponentInChildren<CommonLoadController> ();
		// The loader object is configured here but receives no explicit start call; type 1 and the
		// scene name are its settings.
		CommonLoadController.allow = true;
		commonLoadController.type = 1;
		commonLoadController.sceneName = "Home";
		CommonAudioController.PlayBGM (AudioBGM.BGM_Home);
	} 
}
