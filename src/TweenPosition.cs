/*
 * Moves transObject's local position with DOTween toward a target, forward or backward, optionally
 * relative to where it stands and with a one-shot completion callback. Start can capture the
 * current position as from and play automatically.
 */
using UnityEngine;
using DG.Tweening;

public class TweenPosition : MonoBehaviour 
{
	public bool Rememberform = true;
    public Transform transObject;

	public Vector3 from = new Vector3(0,0,0);
    public Vector3 to = new Vector3(0, 0, 0);
    public bool usefrom;
    public bool ToFrom;
    public bool relativePostion;
    public float duration;
    public float delay;
	public Ease easeType;
	public int loop;
    public LoopType looptype;
    public bool PlayWhenStart;

	public TweenCallback callBack;
    // Use this for initialization
    void Start () 
	{
		// Overwrites the from value set in the inspector with the position at Start.
		if(Rememberform)
		{
			from = transObject.localPosition;
		}
		if(PlayWhenStart)
        {
            Play(true, usefrom);
        }
        
	}

    public void PlayInway(bool Forward)
    {
        Play(Forward, usefrom);
    }

    public void Play()
    {
        Play(true, usefrom);
    }

    public void Play(bool Forward, bool Moveto = false)
    {
        // Jumps any running tween on transObject to its end before the new one is built.
        DOTween.Complete(transObject);
        if (Moveto)
        {
            transObject.transform.localPosition = from;
        }
        Vector3 go = to;
        // The relative target adds to the position after any snap to from: at (10,0,0) with to
        // (5,0,0), the target is (15,0,0).
        if (relativePostion)
        {
            go = new Vector3(transObject.transform.localPosition.x + to.x, transObject.transform.localPosition.y + to.y, transObject.transform.localPosition.z + to.z);
        }
        Tweener myAnime = transObject.DOLocalMove(go, duration).SetDelay(delay).SetEase(easeType).SetLoops(loop, looptype).SetAutoKill(true).Pause();
        // From() makes the object jump to go and animate back to the position it had.
        if (ToFrom)
        {
            myAnime.From();
        }
        if(Forward)
        {
            myAnime.PlayForward();
        }
        else
        {
            // A new tween sits at its start, so it is moved to its end before running backwards.
            // Reaching the start again fires OnRewind rather than OnComplete.
            TweenCallback rewound = callBack;
            callBack = null;
            myAnime.SetAutoKill(false);
            // With infinite loops the full duration is unbounded, so the length of one cycle is
            // used.
            myAnime.Goto(loop < 0 ? myAnime.Duration(false) : myAnime.Duration(), false);
            myAnime.OnRewind(() => { myAnime.Kill(); if (rewound != null) rewound(); });
            myAnime.PlayBackwards();
        }

        // The callback is one-shot: it is cleared after attaching, so the next Play needs a new
        // one.
        if(callBack !=null)
        {
            myAnime.OnComplete(callBack);
            callBack = null;
        }

    }

    /// <summary>
    /// Builds a tween to the absolute to value, ignoring relativePostion, the snap to from, and
    /// callBack.
    /// </summary>
    public Tweener GetAnime()
    {
        Tweener myAnime = transObject.DOLocalMove(to, duration).SetDelay(delay).SetEase(easeType).From(ToFrom).SetLoops(loop, looptype);
        return myAnime;
    }

    /// <summary>
    /// Stop and restart act on every tween whose target is transObject.
    /// </summary>
    public void Stop()
    {
        DOTween.Pause(transObject);
    }

    public void restart()
    {
        DOTween.Play(transObject);
    }
}
