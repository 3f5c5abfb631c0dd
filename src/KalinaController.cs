/*
 * Slides and fades this panel in on Start, shows the mail dialogue when the position tween calls
 * back, and hides that dialogue on any later left mouse press.
 */
using UnityEngine;
using DG.Tweening;

public class KalinaController : _tBaseUIInstance<KalinaController> {

	public GameObject mailDialogue;

	private TweenFade tweenFade;

	private TweenPosition tweenPosition;


	// Use this for initialization
	void Start () {
		tweenFade = GetComponent<TweenFade>();
		tweenPosition = GetComponent<TweenPosition>();
		tweenFade.Play();
		// The callback is assigned before Play so that it is already in place when the position
		// tween invokes it.
		tweenPosition.callBack = ShowDialogue;
		tweenPosition.Play();
	}

	private void ShowDialogue()
	{
		mailDialogue.SetActive(true);
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0))
		{
			mailDialogue.SetActive(false);
		}
	}
	
	protected override void InitUIElements(){}


	public void OnClick()
	{
		// Clicks are forwarded to the favor screen's singleton, which handles the picture.
		_tBaseUIInstance<MallKalinaFavorController>.Instance.OnClickPic();
	}
}
