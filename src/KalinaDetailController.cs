/*
 * Builds an outfit picker for one NPC. Init fills a linked list with that NPC's skins plus a
 * leading no-skin entry, adds their names to the slider, moves the slider to the equipped skin and
 * loads the large picture. Left and right slider clicks walk the list one node at a time and
 * reload the picture only for unlocked skins. Confirm sends a change-skin request only when an
 * unlocked skin differs from the one that was equipped at Init. The reply handler then stores the
 * new id, refreshes the favor screen's picture if that screen exists, and closes.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class KalinaDetailController : _tBaseUIInstanceDynamic<KalinaDetailController>
{
	private int currentSkinId;
	/// <summary>
	/// This is the skin id that was equipped when Init ran; Confirm compares against it to decide
	/// whether a request is needed.
	/// </summary>
	private int InitSkinId;

	private NpcInfo npcInfo;

	/// <summary>
	/// Ordered list of selectable skins; each node's Previous and Next drive the slider arrows, and
	/// both are null at the ends of the list.
	/// </summary>
	private LinkedList<GunSkinInfo> linkedListGunSkinInfo = new LinkedList<GunSkinInfo>();
	private LinkedListNode<GunSkinInfo> currentSkinNode;

	private CommonPicController picController;

	/// <summary>
	/// Each of these properties looks its element up by name on every access rather than caching
	/// it.
	/// </summary>
	private SliderText sliderText{
		get {
			return uiHolder.GetUIElement<SliderText> ("SliderText");
		}
	}
	private ExButton btnSwichPic{
		get{
			return uiHolder.GetUIElement<ExButton> ("ButtonSwichPic");
		}
	}
	private ExButton btnConfirm{
		get{
			return uiHolder.GetUIElement<ExButton> ("ButtonOK");
		}
	}
	private ExButton btnCancel{
		get{
			return uiHolder.GetUIElement<ExButton> ("ButtonCancel");
		}
	}

	private Transform transformPicMask{
		get{
			return uiHolder.GetUIElement<GameObject>("PicHolder").transform;
		}
	}
	private TweenScale tweenPicScale{
		
		get{
			return uiHolder.GetUIElement<TweenScale>("PicHolder");
		}
	}
	private TweenPosition tweenPicPosition{
		get{
			return uiHolder.GetUIElement<TweenPosition>("PicHolder");
		}
	}
	private TweenFade tweenFadeImage{
		get{
			return uiHolder.GetUIElement<TweenFade>("PicHolder");
		}
	}


	private KalinaDetailController aaa {
		get {
			return uiHolder.GetUIElement<KalinaDetailController> (string.Empty);
		}
	}
	
	protected override void InitUIElements()
	{
		sliderText.SetChangeCallBack(OnClickChangeCloth);

		btnConfirm.onClick.AddListener(()=>
		{
			// A locked skin can be browsed but not confirmed.
			if(Data.IsCurrentSkinIsUnLocked(npcInfo.id, currentSkinNode.Value.id))
			{
				// An unchanged choice closes at once; a changed choice closes only in
				// RequestChangeSkinHandler, after the server replies.
				if(InitSkinId != currentSkinId)
				{
					ConnectionController.CreateConnection<RequestChangeSkin>(new RequestChangeSkin(npcInfo.id, currentSkinId), RequestChangeSkinHandler);
					return;
				}
				Close();
			}
			else
			{
				CommonController.MessageBox(Data.GetLang(100094));
			}
		});

		btnCancel.AddOnClick(()=>Close(), AudioUI.UI_default);
	}

	public void Init(NpcInfo info)
	{
		npcInfo = info;
		//Init Down Bar
		Vector3 v3 = btnCancel.gameObject.transform.localPosition;
		// Each bar element is pushed 2000 units to the right and then tweened back to a fixed
		// anchor X. Delays of 0.2, 0.4 and 0.6 s stagger the cancel button, the confirm button and
		// the slider.
		btnCancel.gameObject.transform.localPosition = new Vector3(v3.x+2000,v3.y,v3.z);
		btnCancel.GetComponent<RectTransform>().DOAnchorPosX(-223, 0.4f,false).SetDelay(0.2f).SetEase(Ease.OutCubic).Play ();

		v3 = btnConfirm.gameObject.transform.localPosition;
		btnConfirm.gameObject.transform.localPosition = new Vector3(v3.x+2000,v3.y,v3.z);
		btnConfirm.GetComponent<RectTransform>().DOAnchorPosX(-282, 0.4f,false).SetDelay(0.4f).SetEase(Ease.OutCubic).Play ();

		v3 = sliderText.gameObject.transform.localPosition;
		sliderText.gameObject.transform.localPosition = new Vector3(v3.x+2000,v3.y,v3.z);
		sliderText.GetComponent<RectTransform>().DOAnchorPosX(-497.5f, 0.4f,false).SetDelay(0.6f).SetEase(Ease.OutCubic).Play ();


		//Init Cloth
		foreach(GunSkinInfo gunSkinInfo in GameData.listSkinInfo.FindAll((GunSkinInfo s)=> { return s.fitGun == info.id; }))
		{
			linkedListGunSkinInfo.AddLast(gunSkinInfo);
		}

		// This entry has id 0 and language string 1235 as its name. It is added first, so the list
		// always has at least one node even when no skin fits this NPC.
		var nullSkinInfo = new GunSkinInfo(null);
		nullSkinInfo.id = 0;
		nullSkinInfo.name = Data.GetLang(1235);
		nullSkinInfo.fitGun = info.id;
		linkedListGunSkinInfo.AddFirst(nullSkinInfo);

		currentSkinNode = linkedListGunSkinInfo.First;

		LinkedListNode<GunSkinInfo> equippedNode = linkedListGunSkinInfo.First;
		// Every node is visited once and gets one slider name. When the node at index i matches
		// the stored skin, the slider is stepped i times to reach it; for example, a match at the
		// third entry (i = 2) moves it twice.
		for(int i=0; i < linkedListGunSkinInfo.Count;i++)
		{
			sliderText.InstantiateClothName(currentSkinNode.Value.name, Data.IsCurrentSkinIsUnLocked(npcInfo.id, currentSkinNode.Value.id));
			if(currentSkinNode.Value.id == GameData.kalinaFavorInfo.currentSkinId)
			{
				equippedNode = currentSkinNode;
				for(int j=0; j<i;j++)
				{
					sliderText.MoveClothNameText(false);
				}
			}
			currentSkinNode = currentSkinNode.Next;
		}

		// The node and ids are set to the equipped outfit, matching the slider, or to the first
		// entry when none matched.
		currentSkinNode = equippedNode;
		currentSkinId = currentSkinNode.Value.id;
		InitSkinId = currentSkinId;
		
		ChangePic();
		SetLeftAndRightButtonActive();
	}

	public void OnClickChangeCloth(bool leftRight)
	{
		// A value of true steps to Previous and false steps to Next; the arrows are enabled only
		// while that neighbour exists.
		currentSkinNode = leftRight ? currentSkinNode.Previous : currentSkinNode.Next;
		SetLeftAndRightButtonActive();
		if(Data.IsCurrentSkinIsUnLocked(npcInfo.id, currentSkinNode.Value.id))
		{
			ChangePic();
		}else{
			CommonController.MessageBox(Data.GetLang(100094));
		}

		// The id follows the node even for a locked skin. Confirm then rejects it through the
		// unlock check and shows message 100094.
		currentSkinId = currentSkinNode.Value.id;
		sliderText.MoveClothNameText(leftRight);
	}

	private void SetLeftAndRightButtonActive()
	{
		sliderText.SetLeftButtonActive(currentSkinNode.Previous!=null);
		sliderText.SetRightButtonActive(currentSkinNode.Next!=null);
	}

	private void ChangePic()
	{
		// The old Image child is destroyed before the new picture is loaded under the same holder.
		if(transformPicMask.childCount!=0)
		{
			var oldPic = transformPicMask.GetComponentInChildren<Image>();
			Destroy(oldPic.gameObject);
		}
		
		picController = CommonController.LoadBigPic(npcInfo.code,tweenPicScale.transform,currentSkinNode.Value.id);

		if(picController.imagePic != null)
		{
			// The new picture starts fully transparent, and the holder's fade tween is played
			// afterwards.
			picController.imagePic.color = new Color(1, 1, 1, 0);
			picController.SwitchDamaged(false);
		}

		tweenFadeImage.Play();
	}

	private void RequestChangeSkinHandler(RequestChangeSkin www)
	{
		// The chosen id is saved locally before the favor screen is asked to reload its picture.
		GameData.kalinaFavorInfo.currentSkinId=currentSkinId;
		if(_tBaseUIInstance<MallKalinaFavorController>.Instance)
		{
			_tBaseUIInstance<MallKalinaFavorController>.Instance.LoadNPCPic();
		}

		Close();
	}
}
