/*
 * Fades the alpha of every Image and Text under changeTrans, inactive ones included, using
 * DOTween. Awake can zero those alphas and Start can call Play. Play builds one paused tween per
 * component and then runs it forward or backward, so all of them share the same ease, delay and
 * loops.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TweenFade : MonoBehaviour {

	public Transform changeTrans;
	public float to=1;
	public float from;
	public bool usefrom = false;
	public bool toOriginal = true;
	public float duration;
	public float delay;
	public Ease  easeType ;
	public int loop;
	public LoopType looptype;
	public bool PlayWhenStart = false;
	public bool hideAlphaWhenAwake = false;

	void Awake()
	{
		// Only alpha is zeroed, and rgb is kept, so a later fade-in starts from hidden.
		if (hideAlphaWhenAwake)
		{
			Image[] images = changeTrans.GetComponentsInChildren<Image>(true);

			for (int i = 0; i < images.Length; i++)
			{
				images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, 0);
			}

			Text[] texts = changeTrans.GetComponentsInChildren<Text>(true);
			for (int i = 0; i < texts.Length; i++)
			{
				texts[i].color = new Color(texts[i].color.r, texts[i].color.g, texts[i].color.b, 0);
			}
		}
	}

	void Start () {
		
		if (PlayWhenStart)
		{
			Play(true,usefrom);
		}



	}
	public void PlayInway(bool Forward) {
		// Skips the reset to from, so each fade starts at the component's current alpha.
		Play (Forward, false);
	
	}
	public void Play() {
		Play (true,true);

	}
	public void Play(bool Forward, bool Moveto=true) {

		if(changeTrans==null)
			return;
		Image [] images = changeTrans.GetComponentsInChildren<Image>(true);
		for (int i = 0; i < images.Length; i++)	{
			float tot =to;
			// Completing any running fade first makes the read alpha its settled end value; for
			// example, a half-done fade to 1 reads 1, not 0.5. That alpha becomes the target.
			if (toOriginal) {
				DOTween.Complete (images [i]);
				tot = images [i].color.a;
			}
			if (Moveto) {
				images[i].color=new Color(images[i].color.r,images[i].color.g,images[i].color.b,from);
			}

			// The tween is created paused so the branch below chooses its direction; backwards
			// plays from tot toward the starting alpha.
			Tweener TempTween =  images [i].DOFade (tot, duration).SetEase (easeType).SetDelay (delay).SetLoops(loop,looptype).SetAutoKill(true).Pause();

			if (Forward) {
				TempTween.PlayForward ();
			} else {
				TempTween.PlayBackwards ();
			}

		}


		Text [] texts = changeTrans.GetComponentsInChildren<Text>(true);

		for (int i = 0; i < texts.Length; i++)	{
			float tot =to;
			if (toOriginal)
			{
				DOTween.Complete(texts[i]);
				tot = texts[i].color.a;
			}
			if (Moveto) {
				texts [i].color =new Color(texts[i].color.r,texts[i].color.g,texts[i].color.b,from);
			}
			Tweener TempTween =  texts [i].DOFade (tot, duration).SetEase (easeType).SetDelay (delay).SetLoops(loop,looptype).SetAutoKill(true).Pause();
			if (Forward) {
				TempTween.PlayForward ();
			} else {
				TempTween.PlayBackwards ();
			}
		}


	}
}
