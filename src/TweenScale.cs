/*
 * Inspector-configured component that scales transObject with DOTween toward to, optionally
 * resetting the local scale to from first. It plays from Start rather than Awake when
 * PlayWhenStart is set. Every public play method routes into Play(bool, bool).
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TweenScale : MonoBehaviour {

    public Transform transObject;
    public bool usefrom;
    public Vector3 from = new Vector3(0, 0, 0);
    public Vector3 to = new Vector3(0, 0, 0);
    public float duration;
    public float delay;
    public Ease easeType;
    public int loop;
    public LoopType looptype;
    public bool PlayWhenStart;


    private Transform mTrans;
	// Use this for initialization
	void Start () {
        mTrans = transObject;
        if (PlayWhenStart)
        {
            Play(true, usefrom);
        }
	}
	
    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="Forward">正向播放</param>
    public void PlayInway(bool Forward)
    {

        Play(Forward, usefrom);
    }

    public void Play()
    {
        Play(true, usefrom);
    }

    /// <summary>
    /// Moveto true snaps localScale to from, so from (0,0,0) and to (1,1,1) grows the node from
    /// nothing to full size over duration. PlayForward and PlayBackwards both act on the freshly
    /// created tween.
    /// </summary>
    public void Play(bool Forward,bool Moveto = true)
    {
        if (Moveto)
        {
            transObject.transform.localScale = from;
        }

        if (Forward)
        {
            transObject.DOScale(to,duration).SetEase(easeType).SetDelay(delay).SetLoops(loop,looptype).SetAutoKill().PlayForward();
        }
        else
        {
            transObject.DOScale(to,duration).SetEase(easeType).SetDelay(delay).SetLoops(loop, looptype).SetAutoKill().PlayBackwards();
        }
    }
    /// <summary>
    /// 获取动画实例
    /// </summary>
    public Tween GetAnime()
    {
        // Same scale tween as Play builds, but without SetAutoKill or an explicit play call, and
        // the scale is not reset to from.
        return transObject.DOScale(to, duration).SetEase(easeType).SetDelay(delay).SetLoops(loop, looptype);
    }

    public void Stop()
    {
        // DOPause here and DOPlay in restart act on every tween targeting transObject, including
        // ones started elsewhere on it.
        transObject.DOPause();
    }

    public void restart()
    {
        transObject.DOPlay();
    }
}
