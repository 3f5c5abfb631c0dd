/*
 * Animates a Text from NumberFrom to a target string with DOTween's numeral scramble, and Stop and
 * restart pause and resume the tweens on that Text.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class TweenNumber : MonoBehaviour {
	public Text textChange;
	public int NumberFrom;
	public int NumberTo;
	public bool StringNnmber=false;
	public string NumberToString=string.Empty;
	public float duration;
	public float delay;
	public Ease  easeType ;
	public int loop;
	public LoopType looptype;
	public bool PlayWhenStart = false;
	string ChangeString=string.Empty;


	void Awake () {
		// Plays in Awake, before Start runs.
		if (PlayWhenStart)
		{
			Play();
		}
	}
	public void Play() {
		ChangeString = textChange.text;
		textChange.text = NumberFrom.ToString();
		string tot=string.Empty;
		if (StringNnmber) {
			tot = NumberToString;
		} else {
			tot = NumberTo.ToString ();
		}
		// The target is NumberToString when StringNnmber is set, else NumberTo as text; the true
		// argument enables rich text.
		textChange.DOText(tot , duration, true, ScrambleMode.Numerals).SetEase (easeType).SetDelay (delay).SetLoops(loop,looptype).SetAutoKill(true).Play();
	}
	public void Stop() {
		DOTween.Pause (textChange);
	}
	public void restart() {
		textChange.DOPlay ();
	}
}
