/*
 * Color tween on imageChange built with DOTween from inspector fields: target color, duration,
 * delay, ease and looping. Play builds a new tween on each call, optionally snapping the image to
 * from first, and runs it forward or backward. Awake starts it automatically when PlayWhenStart is
 * set. Stop and restart pause and resume every tween whose target is the image.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.UI;

public class TweenColor : MonoBehaviour {
	public Image imageChange;
	public bool usefrom = false;
	public Color from = new Color(1,1,1,1);
	public Color to = new Color(1,1,1,1);
	public float duration;
	public float delay;
	public Ease easeType;
	public int loop;
	public LoopType looptype;
	public bool PlayWhenStart = false;
	// Use this for initialization
	void Awake () {
		if(PlayWhenStart)
			Play ();
	}
	public void PlayInway(bool Forward)
	{
		// Uses the inspector's usefrom to decide whether to snap to from.
		Play (Forward,usefrom);
	}
	public void Play()
	{
		Play (true,usefrom);
	}
	public void Play(bool Forward,bool Moveto = false)
	{
		// Without the snap, the tween starts from the image's current color.
		if (Moveto) {
			imageChange.color = from;
		}
		if(Forward)
		{
			imageChange.DOColor(to,duration).SetEase(easeType).SetDelay (delay).SetLoops (loop,looptype).SetAutoKill (true).PlayForward ();
		}else{
			imageChange.DOColor(to,duration).SetEase(easeType).SetDelay (delay).SetLoops (loop,looptype).SetAutoKill (true).PlayBackwards ();;
		}
	}
	public Tween GetAnime()
	{
		// Returns a configured tween to the caller without the auto-kill setting that Play adds.
		return imageChange.DOColor(to,duration).SetEase(easeType).SetDelay (delay).SetLoops (loop,looptype);
	}
	public void Stop()
	{
		DOTween.Pause (imageChange);
	}

	public void restart()
	{
		DOTween.Play (imageChange);
	}
}
