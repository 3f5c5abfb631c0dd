/*
 * Runs the furniture prize reveal after the base performance ends. Show resolves prize ids to
 * prizes, sorts them by ascending Rank, picks the opening sound and hooks PerformanceEndEvent onto
 * PlayEndEvent, so Show must run before the base performance finishes. On that event, a single
 * prize bounces in at the centre. Several prizes are dealt face down into rows of slots and
 * flipped in a staggered order. After either path, the skip button or a background click calls the
 * stored close callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class FurniturePerformanceController : CommonPerformanceController {
	private List<GashaPrize> GashaPrizeList;
	private Action ClosePerformance;
	public static FurniturePerformanceController Instance;
	/// <summary>
	/// One entry per row, each row's Y position comes from the matching entry's local position, so
	/// this needs at least as many entries as ranks.
	/// </summary>
	public Transform[] yPos;
	/// <summary>
	/// Number of slots in each row, top to bottom, which fixes the total slot count.
	/// </summary>
	public List<int> ranks;
	public float xWidth, xSpacing;
	public Ease ease;
	public float itemScale=0.8f;
	/// <summary>
	/// For each slot, the index of the prize placed there. Its values also set the flip delay and
	/// the draw order, so they must be distinct.
	/// </summary>
	public List<int> mapping;
	public float delayMoveTimeDiff=0.2f,duration=0.4f;
	public Ease scaleEase=Ease.OutQuad;
	public ParticleSystem backLight,backParticle;

	void OnDestroy(){
		CommonAudioController.StopAllSound ();
	}

	public void Show(Action closePerformance,List<int> prizeIdList){
		Instance=this;
		//コントローラーが呼ばれたタイミングでgetPrizeIdするんだー
		GashaPrizeList = new List<GashaPrize>();

		for (int i = 0, count = prizeIdList.Count; i < count; i++) {
			// Find gives null when no prize matches the id.
			GashaPrize f = GameData.listGashaPrizeInfo.Find (j => j.id == prizeIdList [i]);
			GashaPrizeList.Add (f);
		}

		GashaPrizeList.Sort (delegate(GashaPrize left, GashaPrize right) {
			if (left.Rank > right.Rank)
				return 1;
			if (left.Rank == right.Rank)
				return 0;
			return -1;
		});

		// A single prize above rank 4 gets the rare sound. Any multi-prize draw shares one sound,
		// and an empty list plays none.
		if (GashaPrizeList.Count == 1) {
			if (GashaPrizeList [0].Rank > 4) {
				CommonAudioController.PlayUI (AudioUI.UI_FurniturePerformance_r);
			} else {
				CommonAudioController.PlayUI (AudioUI.UI_FurniturePerformance_n);
			}
		} else if (GashaPrizeList.Count > 1) {
			CommonAudioController.PlayUI (AudioUI.UI_FurniturePerformance_11);
		}
		ClosePerformance=closePerformance;
		PlayEndEvent+=PerformanceEndEvent;
		EventTriggerListener.Get(transform.FindChild("Main Camera/Canvas/Skip").gameObject).onClick = delegate(GameObject obj) {
			ClosePerformance();
		};
	}

	private void PerformanceEndEvent(){
		GameObject formanceRoot=transform.FindChild ("Main Camera/Canvas/UIRoot").gameObject;

		if (GashaPrizeList.Count==1) {
			FurniturePerformanceRewardItemController prizeController=Prefab.CreateFurnitureRewardItem (GashaPrizeList [0], formanceRoot.transform);
			prizeController.transform.localScale = Vector3.zero;
			prizeController.transform.localPosition = Vector3.zero;
			prizeController.transform.DOScale(Vector3.one,0.4f).SetEase(Ease.OutBounce).OnComplete(delegate {

				formanceRoot.transform.FindChild("BackGround").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate {
					ClosePerformance();
				});

			}).Play();
		} else if (GashaPrizeList.Count >1) {
			formanceRoot.transform.DOLocalJump (formanceRoot.transform.localPosition,200,1,0.8f).SetEase(Ease.InOutCubic).SetDelay(0.05f).Play();
			// With the defaults this waits 0.4*2 + 0.2*11 + 1 = 4 s before the background starts
			// closing the performance. It is then raised above the cards.
			CommonController.Invoke(delegate {
				var back=formanceRoot.transform.FindChild("BackGround");
				back.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate {
					ClosePerformance();
				});
				back.SetAsLastSibling();
			},duration*2+delayMoveTimeDiff*11+1,this,false);

			List<Vector3> sequencerCoordinate = new List<Vector3> ();
			//動く座標を計算する
			for (int i = 0, count = ranks.Count; i < count; i++) {
				int rank = ranks [i];
				// Centres each row on x = 0. For example, 3 slots with xWidth 100 and xSpacing 20
				// give allWidth 340, first -120, and x values -120, 0, 120.
				float allWidth = rank * xWidth + (rank - 1) * xSpacing;
				float first = -allWidth / 2 + xWidth / 2;
				for (int j = 0, count2 = rank; j < count2; j++) {
					Vector3 v = new Vector3 ();
					v.x = first + j * (xWidth + xSpacing);
					v.y=yPos[i].localPosition.y;
					v.z = 0;
					sequencerCoordinate.Add (v);
				}
			}
			//順番を逆にして最後にindexを振りなおす
			var indexMap = new Dictionary<int, Transform> ();
			for (int i = 0, count = GashaPrizeList.Count; i < count; i++) {
				// If there are more prizes than slots, the extra prizes are not shown and the
				// draw-order pass below is skipped too.
				if(i>=sequencerCoordinate.Count)
					return;

				FurniturePerformanceRewardItemController prizeController=Prefab.CreateFurnitureRewardItem (GashaPrizeList [mapping[i]], formanceRoot.transform);
				prizeController.transform.SetAsFirstSibling ();
				prizeController.transform.localRotation=Quaternion.identity;
				prizeController.transform.localScale = Vector3.one * 0.1f;
				prizeController.transform.localPosition = Vector3.zero;
				// Add throws on a repeated key, which is why mapping values must be unique.
				indexMap.Add (mapping[i], prizeController.transform);
				prizeController.SetBack();

				// Slots 4 to 6 spin for one duration and all others spin for two.
				if (i > 3 && i < 7) {
					prizeController.SetRoute (duration);
				} else {
					prizeController.SetRoute (duration*2);
				}
				// Cards flip in order of their mapping value, each one delayMoveTimeDiff after the
				// previous, starting once the longest spin has ended.
				CommonController.Invoke(prizeController.Open, delayMoveTimeDiff*mapping[i]+duration*2,this,false);
				prizeController.transform.DOLocalMove (sequencerCoordinate [i], duration).OnComplete(delegate {
					prizeController.transform.GetComponent<CommonFurnitureListLabelController>().RandomFloatValue();
				}).SetEase(ease).Play();

				prizeController.transform.DOScale (itemScale, duration / 2).SetEase (ease).Play ();
			}


			foreach (var pair in indexMap) {
				// Key 0 gets the highest sibling index, so it is drawn on top and lower keys stack
				// above higher ones.
				pair.Value.SetSiblingIndex(indexMap.Count-pair.Key);
			}

		} else {
			// No prizes to show, so the performance closes at once.
			ClosePerformance();
		}
	}

	/// <summary>
	/// Only acts for multi-prize draws. It turns emission off, sets a 4 s particle lifetime and
	/// starts both systems.
	/// </summary>
	public void SetParticleSize(){
		if (GashaPrizeList.Count > 1) {
			backLight.enableEmission = false;
			backParticle.enableEmission = false;
			backParticle.startLifetime = 4f;
			backLight.Play ();
			backParticle.Play ();
		}
	}
}
