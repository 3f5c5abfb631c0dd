/*
 * Shows one gun's detail panel. Initdata fills in the large picture, the spine model, graded
 * stats, tile effect text, introduction and credits from a GunInfo. Clicking the picture switches
 * between the status view and an enlarged, rotated picture, using mirrored tween settings and
 * isPRPR to track the current view. SpineClick alternates between playing the next available
 * action from a fixed cycle and returning to "wait". state_Event switches victory to victoryloop
 * when a "loop" event fires.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public class IllustratedBookCharacterInfoController : MonoBehaviour 
{
	public CommonPicController picController;
	public IllustratedBookPicController illustratedBookPicController;
	public Button buttonBack;
	public Text textGunNember;
	public Text textIllustrator;
	public Text textCVJP;
	public Text textCVCN;
	public Transform transformPicMask;
	public Image imageGunType;
	public Text textGunname;
	public Text textGunType;
	public TilePrefabController tilePrefabsController;
	public Text textInfo;
	public Text textDmg;
	public Text textHrt;
	public Text textDex;
	public Text textHp;
	public Text textAsp;
	public Text textEat;
	public Transform SpineTran ;
	SkeletonAnimation SpineAnime;
	public TweenScale tweenPicScale;
	public TweenPosition tweenPicPosition;
	public TweenRotate tweenPicRotate;
	public TweenFade tweenPicFade;
	public TweenFade tweenFadeStatus;
	public GameObject ObjStatus;
	public GameObject ObjLeft;
	public GameObject goPic;
	private bool isPRPR = false;
	//人性数值等级
	private int[] arrLevelRange = {140, 125, 110, 95, 80, 65};
	private string[] arrLevelLetter = new string[]{"SS", "S", "A", "B", "C", "D", "E"};
	public Text textTileType;
	//攻击动画
	private int animeCunt = 0;
	string[] SpineAnimeName = {"move","attack","skill","reload","die","victory"};
	/// <summary>
	/// True while the model idles, so the next SpineClick plays an action instead of returning to
	/// idle.
	/// </summary>
	private bool animewait =true;
	public void Initdata(GunInfo gunInfo)
	{
		picController = CommonController.LoadBigPic(gunInfo, transformPicMask, 0);
		picController.SwitchDamaged(false, null);
		textGunname.text = gunInfo.name;
		textGunNember.text = gunInfo.id.ToString(); 
		Data.SetTextGunType(gunInfo.type, textGunType);

		GameObject go = CommonController.GetSpinePrefab(gunInfo.code);
		SpineAnime = ((GameObject)Instantiate(go)).GetComponent<SkeletonAnimation>();
		SpineAnime.GetComponent<MeshRenderer>().sortingOrder = 1;
		SpineAnime.transform.SetParent(SpineTran,false);
		SpineAnime.state.SetAnimation(0, "wait", true);
		//委托监听动画Event
		SpineAnime.state.Event += state_Event;

		// Each ratio becomes a letter grade through Conversion: 112 gives "A".
		textDmg.text = Conversion(gunInfo.ratioPow);
		textHrt.text = Conversion(gunInfo.ratioHit);
		textDex.text = Conversion(gunInfo.ratioDodge);
		textAsp.text = Conversion(gunInfo.ratioRate);
		textEat.text = Conversion(gunInfo.eatRatio);
		textHp.text = Conversion(gunInfo.ratioLife);
		textTileType.text = gunInfo.GetEffectGridDescription(1);
		// Literal backslash-n sequences in the dialogue text become real line breaks.
		textInfo.text = CommonAudioController.Instance.characterDialogs[gunInfo.code]["Introduce"].Replace("\\n","\n");
		tilePrefabsController.Init(gunInfo);
		// extra needs at least three comma-separated fields (illustrator, Japanese voice, Chinese
		// voice); each empty field is shown as a dash.
		var extras = gunInfo.extra.Split(',');
		for (int i = 0; i < 3; i++)
		{
			if (extras[i] == string.Empty)
				extras[i] = "——";
		}
		textIllustrator.text = extras[0];
		textCVJP.text = extras[1];
		textCVCN.text = extras[2];
	}
	public void OnClickPic()
	{
		// A second click while enlarged restores the status view.
		if (isPRPR)
		{
			OnClickReturn();
			return;
		}
		// Enlarging moves from (-327, -50) to (0, 235), scales from 1 to 1.4 and rotates from 0 to
		// 90 degrees; OnClickReturn reverses the position and scale.
		tweenPicPosition.from = new Vector3(-327f, -50f, 0f);
		tweenPicPosition.to = new Vector3(0, 235f, 0);
		tweenPicPosition.Play();
		tweenPicScale.from = new Vector3(1, 1, 1);
		tweenPicScale.to = new Vector3(1.4f, 1.4f, 1.4f);
		tweenPicScale.Play();
		tweenPicRotate.from = new Vector3(0, 0,0);
		tweenPicRotate.to = new Vector3(0, 0,90);
		tweenPicRotate.Play();
		ObjStatus.SetActive(false);
		goPic.SetActive(true);
		illustratedBookPicController.canTransform = true;
		isPRPR = true;
	}

	public void OnClickReturn()
	{
		tweenPicPosition.from = new Vector3(0, 235f, 0);
		tweenPicPosition.to = new Vector3(-327f, -50f, 0f);
		tweenPicPosition.Play();
		tweenPicScale.from = new Vector3(1.4f, 1.4f, 1.4f);
		tweenPicScale.to = new Vector3(1f, 1f, 1f);
		tweenPicScale.Play();
		// Rotation runs from 90 to -90 rather than back to 0.
		tweenPicRotate.from = new Vector3(0,0,90);
		tweenPicRotate.to = new Vector3(0, 0, -90);
		tweenPicRotate.Play();
		ObjStatus.SetActive(true);
		goPic.SetActive(false);
		tweenFadeStatus.Play();
		isPRPR = false;
	}

	public void OnClickBack()
	{
		Utility.Destroy(gameObject);
	}

	/// <summary>
	/// A value below 65 returns "E" at once; otherwise the first threshold reached from the top
	/// wins. For example, 96 passes 95 and gives "B", and 140 or more gives "SS".
	/// </summary>
	private string Conversion(int coefficient)
	{
		string result = string.Empty;
		if (coefficient < arrLevelRange[arrLevelRange.Length-1])
			return arrLevelLetter[arrLevelLetter.Length-1];
		for (int i = 0; i < arrLevelRange.Length; i++)
		{
			if (coefficient >= arrLevelRange[i])
				return result = arrLevelLetter[i];
		}
		return result;
	}

	/// <summary>
	/// Same grading for float ratios, so 109.9 stays below 110 and gives "B".
	/// </summary>
	private string Conversion(float coefficient)
	{
		string result = string.Empty;
		if (coefficient < arrLevelRange[arrLevelRange.Length-1])
			return arrLevelLetter[arrLevelLetter.Length-1];
		for (int i = 0; i < arrLevelRange.Length; i++)
		{
			if (coefficient >= arrLevelRange[i])
				return result = arrLevelLetter[i];
		}
		return result;
	}
	/// <summary>
	/// Tracks which picture is shown; false matches the undamaged picture set in Initdata.
	/// </summary>
	private bool DmgPic = false;
	public void SwichPic()
	{
		DmgPic = !DmgPic;
		picController.SwitchDamaged(DmgPic, null);
		tweenPicFade.Play();
	}

  	/// <summary>
	/// 执行播放spine
	/// </summary>
	public void SpineClick()
	{
		if(animewait)
		{
			string SApne;
			// Names the skeleton lacks are skipped. Ending the loop needs at least one of the six
			// names to exist.
			do {
				SApne = SpineAnimeName[animeCunt];
				animeCunt++;
				if(animeCunt>=SpineAnimeName.Length)
				{
					animeCunt = 0;
				}		
			}while(SpineAnime.state.Data.SkeletonData.FindAnimation(SApne)==null);

			// "die" plays once instead of looping.
			if(SApne=="die")
			{
				SpineAnime.state.SetAnimation(0, SApne, false);
			}
			else if(SApne=="victory")
			{
				//判断是否是领袖，领袖不一样
				if(SpineAnime.state.Data.SkeletonData.FindAnimation("victoryloop")==null)
				{
					// Without a victoryloop animation, victory loops by itself. With one, victory
					// plays once and state_Event moves to victoryloop on the "loop" event.
					SpineAnime.state.SetAnimation(0, SApne, true);
				}
				else
				{
					SpineAnime.state.SetAnimation(0, SApne, false);
				}
			}
			else
			{
				SpineAnime.state.SetAnimation(0, SApne, true);
			}
			animewait = false;
		}
		else
		{
			// Any click during an action returns to the looping idle.
			SpineAnime.state.SetAnimation(0, "wait", true);
			animewait =true;
		}
	}
	//createEvent的监听
	void state_Event (Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		// Only the "loop" event is handled; all other events are ignored.
		switch(e.Data.Name) {
		case "loop":
			//播放victoryloop动画
			state.SetAnimation(0, "victoryloop", true);
			break;
		}
	}
}
