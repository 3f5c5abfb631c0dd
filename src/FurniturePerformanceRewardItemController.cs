/*
 * A prize card that is dealt face down, spun and then flipped face up with a burst of effects.
 * SetBack switches between the back image and the front group. SetRoute spins the card about Y.
 * Update shades the back image by how edge-on the card is. Open plays the reveal, and cards of
 * rank 5 and up get extra light, colour and sound.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FurniturePerformanceRewardItemController : CommonFurnitureListLabelController {


	private Image imgBack{ get { return uiHolder.GetUIElement<Image> ("imgBack"); } }
	private Image imgEffect1{ get { return uiHolder.GetUIElement<Image> ("imgEffect1"); } }
	private Image imgEffect2{ get { return uiHolder.GetUIElement<Image> ("imgEffect2"); } }
	private Image imgEffect3{ get { return uiHolder.GetUIElement<Image> ("imgEffect3"); } }
	private Image imgRankLight{get{return uiHolder.GetUIElement<Image>("goFront/RareImage/imgRankLight");}}
	private Image imgBackground{get{return uiHolder.GetUIElement<Image>("goFront/imgBackground");}}
	private GameObject goFront{ get { return uiHolder.GetUIElement<GameObject> ("goFront"); } }
	public Sprite spriteRank5;

	protected override void InitUIElements(){
		base.InitUIElements ();

	}
	public override void Init (GashaPrize prize){
		base.Init (prize);
		if (prize.Rank >= 5) {
			imgBackground.sprite = spriteRank5;
			NameText.color = ColorData.orange;
		}
	}

	void Update(){
		// The shade follows |sin(Y angle)|, so the card is white when facing the camera at 0° or
		// 180° and fully gray when edge-on at 90°.
		imgBack.color = Color.Lerp (Color.white, Color.gray, Mathf.Abs (Mathf.Sin (transform.localEulerAngles.y * Mathf.Deg2Rad)));
	}

	internal void SetRoute (float duration) {
		// Adds two full turns, ending at the starting angle.
		transform.DORotate (new Vector3 (0, 720), duration,RotateMode.LocalAxisAdd).Play ();
	}

	public void Open(){
		// Puts the card being opened in front of its siblings.
		transform.SetAsLastSibling ();
		if (prize.Rank >= 5) {
			imgRankLight.gameObject.SetActive (true);
			imgRankLight.transform.DORotate (new Vector3 (0, 0, 360), 4, RotateMode.LocalAxisAdd)
				.SetEase (Ease.Linear).SetLoops (-1).Play ();
			// The rank light spins once every 4 s without end and fades out over 1 s after 10 s.
			imgRankLight.DOFade (0, 1).SetDelay (10).Play ();
			imgEffect2.color = new Color32 (255,189,31,255);
			imgEffect3.gameObject.SetActive (true);

			CommonAudioController.PlayUI (AudioUI.UI_FurniturePerformance_11_r);
		}
		else
			CommonAudioController.PlayUI (AudioUI.UI_FurniturePerformance_11_n);
		goFront.SetActive (true);
		imgEffect2.gameObject.SetActive (true);
		imgEffect3.transform.DORotate (new Vector3(0,0,360),19f,RotateMode.LocalAxisAdd)
			.SetEase (Ease.Linear).SetLoops (-1).Play ();

		// Timings are in eighths of 0.56 s, or 0.07 s each. For example, effect1 and the back grow
		// to 1.25 by 0.28 s and shrink back to 1 by 0.56 s.
		float duration = 0.56f;
		imgEffect1.transform.DOScale (1.25f, duration/8*4).Play ();
		imgEffect1.DOColor (Color.white, duration/8*4).Play ();

		imgBack.transform.DOScale (1.25f, duration/8*4).Play ();

		imgEffect2.transform.DOScale (1.5f, duration/8*6).Play ();
		imgEffect3.transform.DOScale (3.5f, duration/8*6).Play ();

		imgEffect3.transform.DOScale (2.3f, duration/8*9).SetDelay(duration/8*4).Play ();
		imgEffect2.transform.DOScale (1.75f, duration/8*7).SetDelay(duration/8*6).Play ();
		imgEffect2.DOColor (new Color (1, 1, 1, 0), duration/8*13).SetEase(Ease.InQuad).Play ();
		imgEffect1.transform.DOScale (1f, duration/8*4).SetDelay(duration/8*4).Play ();


		imgBack.transform.DOScale (1f, duration / 8 * 4).SetDelay (duration / 8 * 4).Play ();
		// At 0.56 s, when the back image has returned to scale 1, the back is hidden and only the
		// front stays visible.
		CommonController.Invoke(delegate {
			SetBack(false);
		},duration/8*8,this,false);
		imgEffect1.DOColor (new Color (1, 1, 1, 0), duration/8*5).SetDelay(duration/8*8).Play ();
	}

	/// <summary>
	/// The default true shows the back and hides the front, so the card is face down.
	/// </summary>
	internal void SetBack (bool isBack=true) {
		goFront.SetActive (!isBack);
		imgBack.gameObject.SetActive (isBack);
	}
}
