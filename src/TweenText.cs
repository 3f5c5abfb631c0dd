/*
 * Reveals a string in a UI Text label with DOTween's DOText, using either the configured string or
 * the label's own text captured at play time. It can start automatically in Awake.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TweenText : MonoBehaviour {

    public Text textChange;
    public float duration;
    public float delay;
    public Ease easeType;
    public int loop;
    public LoopType looptype;
    public bool PlayWhenStart;
    public string ToString = string.Empty;
    public bool useNowString = true;

    void Awake()
    {
        if (PlayWhenStart)
        {
            Play();
        }
    }

    public void Play()
    {
        // When no reveal is in progress, the label's current text becomes the string to reveal, replacing whatever ToString held.
        if (useNowString && !DOTween.IsTweening(textChange))
        {
            ToString = textChange.text;
        }
        // DOText animates from the label's current text, so clearing it first makes the reveal
        // build up from nothing toward ToString.
        textChange.text = string.Empty;

        textChange.DOText(ToString,duration).SetEase(easeType).SetDelay(delay).SetLoops(loop, looptype).SetAutoKill().Play();
    }

    public Tween GetAnime()
    {
        // Same typing tween as Play, but the label is not cleared first and no play call is made.
        return textChange.DOText(ToString,duration).SetEase(easeType).SetDelay(delay).SetLoops(loop, looptype);
    }

    public void Stop()
    {
        textChange.DOPause();
    }

    public void restart()
    {
        textChange.DOPlay();
    }

}
