/*
 * Inspector-configured component that rotates transObject with DOTween, optionally snapping it to
 * the from angles first, and plays on Awake when PlayWhenStart is set. Every public play method
 * routes into Play(bool, bool). Stop and restart pause and resume every tween whose target is
 * transObject.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TweenRotate : MonoBehaviour {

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

    void Awake()
    {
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
    /// Moveto true resets the local rotation to from before tweening. With LocalAxisAdd, to is an
    /// amount added around the local axes, so from (0,0,0) and to (0,0,90) ends at 90 degrees on Z
    /// after duration, once delay has passed.
    /// </summary>
    public void Play(bool Forward, bool Moveto = true)
    {
        if (Moveto)
        {
            transObject.transform.localRotation = Quaternion.Euler(from.x, from.y, from.z);
        }

        if (Forward)
        {
            // SetLoops passes loop straight through, and DOTween reads -1 as endless repetition.
            transObject.DORotate(to, duration, RotateMode.LocalAxisAdd).SetEase(easeType).SetDelay(delay).SetLoops(loop, looptype).SetAutoKill().PlayForward();
        }
        else
        {
            transObject.DORotate(to, duration, RotateMode.LocalAxisAdd).SetEase(easeType).SetDelay(delay).SetLoops(loop, looptype).SetAutoKill().PlayBackwards();
        }
    }
    /// <summary>
    /// 获取动画实例
    /// </summary>
    public Tween GetAnime()
    {
        // Builds the same rotation without LocalAxisAdd, so to is read as target angles. It also
        // has no SetAutoKill or explicit play call.
        return transObject.DORotate(to,duration).SetEase(easeType).SetDelay(delay).SetLoops(loop, looptype);
    }

    public void Stop()
    {
        transObject.DOPause();
    }

    public void restart()
    {
        transObject.DOPlay();
    }
}
