/*
 * Static helpers that start DOTween animations on UI nodes, materials and transforms, or set
 * values on them directly: fades, colour changes, moves, rotations, scales and endless spins. Most
 * helpers first snap the target to the from value so each run starts from a known state, then
 * start the tween. Fade and colour helpers act on the Image and Text found on the node, or on all
 * descendants for the plural variants. Where both exist, the completion callback is attached to
 * only one tween.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UITweenManager : MonoBehaviour {

    /// <summary>
    /// 节点透明动画
    /// </summary>
    public static void PlayFadeTween(Transform trans,float from, float to, float duration,float delay = 0,TweenCallback handle = null,Ease ease = Ease.Linear)
    {
        // Image and Text are both handled when present on the same node. mhave records that the
        // Image tween already carries handle.
        Image image = trans.GetComponent<Image>();
        bool mhave = false;
        if (image)
        {
            Color orc = image.color;
            image.color = new Color(orc.r, orc.g, orc.b, from);
            // Only the alpha is forced to from and RGB keeps the current colour. For example,
            // white at alpha 1 with from 0 and to 1 starts invisible and fades in over duration
            // after delay.
            image.DOFade(to, duration).SetEase(ease).SetDelay(delay).Play().OnComplete(handle);
            mhave = true;
        }
        Text text = trans.GetComponent<Text>();
        if(text)
        {

            Color orc = text.color;
            text.color = new Color(orc.r, orc.g, orc.b, from);
            // The Text tween gets handle only when no Image was found, so the callback fires once
            // per call.
            if (!mhave)
            {
                text.DOFade(to, duration).SetEase(ease).SetDelay(delay).Play().OnComplete(handle);
            }
            else
            {
                text.DOFade(to, duration).SetEase(ease).SetDelay(delay).Play();
            }
        }
    }
    /// <summary>
    /// material着色器透明
    /// </summary>
    public static void PlayMaterialTween(Material mat,float from, float to, float duration,float delay, TweenCallback handle = null,Ease ease = Ease.Linear)
    {
        // Snaps the material's main colour alpha to from and tweens toward the same RGB with alpha
        // to. The material object itself is changed, so every renderer using it shows the fade.
        Color orc = mat.color;
        mat.color = new Color(orc.r, orc.g, orc.b, from);

        Color tocorlor = new Color(orc.r,orc.g,orc.b,to);
        mat.DOColor(tocorlor,duration).SetDelay(delay).SetEase(ease).Play().OnComplete(handle);
    }

    /// <summary>
    /// 关闭节点的tween
    /// </summary>
    /// <param name="trans">要关闭Tween的trans</param>
    public static void KillTween(Transform trans)
    {
        // Kills only tweens whose target is the transform itself. Fades and colour tweens started
        // on its Image or Text components have those components as targets and are not included.
        trans.DOKill();
    }

    /// <summary>
    /// 节点Transform乒乓Tween,位置
    /// </summary>
    public static void PlayPositionPingPangTween(Transform trans, Vector3 from, Vector3 to ,float duration)
    {
        trans.localPosition = from;
        // Passing -1 loops with Yoyo runs the node back and forth between from and to
        // indefinitely, each leg taking duration.
        trans.DOLocalMove(to, duration).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).Play();
    }

    /// <summary>
    /// 节点Transform乒乓Tween,透明
    /// </summary>
    /// <param name="trans">节点trans</param>
    /// <param name="from">endValue</param>
    /// <param name="to">endValue2</param>
    /// <param name="duration">时间</param>
    public static void PlayFadePingPangTween(Transform trans,float from,float to, float duration)
    {
        Image image = trans.GetComponent<Image>();
        if (image)
        {
            Color orc = image.color;
            image.color = new Color(orc.r, orc.g, orc.b, from);
            // The 10000 Yoyo loops are finite: with duration 0.5 the pulse lasts 5000 seconds. No
            // ease is set, so DOTween's default ease applies.
            image.DOFade(to, duration).SetLoops(10000, LoopType.Yoyo).Play();
        }
        Text text = trans.GetComponent<Text>();
        if (text)
        {
            Color orc = text.color;
            text.color = new Color(orc.r, orc.g, orc.b, from);
            text.DOFade(to, duration).SetLoops(10000, LoopType.Yoyo).Play();
        }
    }

    /// <summary>
    /// 节点颜色动画
    /// </summary>
    public static void PlayColorTween(Transform trans, Color from, Color to, float duration, TweenCallback handle = null, Ease ease = Ease.Linear)
    {
        Image image = trans.GetComponent<Image>();
        bool mhave = false;
        if (image)
        {
            image.color = from;
            // No delay is applied here, unlike PlayFadeTween.
            image.DOColor(to, duration).SetEase(ease).Play().OnComplete(handle);
            mhave = true;
        }
        Text text = trans.GetComponent<Text>();
        if (text)
        {
            text.color = from;

            if (!mhave)
            {
                text.DOColor(to, duration).SetEase(ease).Play().OnComplete(handle);
            }
            else
            {
                text.DOColor(to, duration).SetEase(ease).Play();
            }
        }
    }

    /// <summary>
    /// 节点颜色动画
    /// </summary>
    public static void PlayColorPingPangTween(Transform trans, Color from, Color to, float duration)
    {
        Image image = trans.GetComponent<Image>();
        if (image)
        {
            image.color = from;
            image.DOColor(to, duration).Play().SetLoops(-1, LoopType.Yoyo);
        }
        Text text = trans.GetComponent<Text>();
        if (text)
        {
            text.color = from;
            text.DOColor(to, duration).Play().SetLoops(-1,LoopType.Yoyo);
        }
    }

    /// <summary>
    /// 节点Transform 位置Tween
    /// </summary>
    public static void PlayPositionTween(Transform trans, Vector3 from, Vector3 to, float duration, TweenCallback handle = null, Ease ease = Ease.Linear)
    {
        // Works in world space, unlike PlayLocalPositionTween, which sets and tweens
        // localPosition.
        trans.position = from;
        trans.DOMove(to, duration).SetEase(ease).OnComplete(handle).Play();
    }

    /// <summary>
    /// 节点Transform 旋转Tween
    /// </summary>
    public static void PlayRotationTween(Transform trans, Vector3 from, Vector3 to, float duration,float delay, TweenCallback handle = null, Ease ease = Ease.Linear)
    {
        trans.localRotation = Quaternion.Euler(from.x,from.y,from.z);
        // FastBeyond360 keeps full turns, so to (0,0,720) spins twice instead of taking the
        // shortest path.
        trans.DOLocalRotate(to,duration,RotateMode.FastBeyond360).SetEase(ease).SetDelay(delay).OnComplete(handle).Play();
    }

    /// <summary>
    /// 节点Transform 缩放Tween
    /// </summary>
    public static void PlayScaleTween(Transform trans, Vector3 from, Vector3 to, float duration, float delay = 0, TweenCallback handle = null, Ease ease = Ease.Linear)
    {
        trans.localScale = from;
        trans.DOScale(to, duration).SetEase(ease).SetDelay(delay).OnComplete(handle).Play();
    }

    /// <summary>
    /// 节点Transform 缩放Tween,乒乓
    /// </summary>
    public static void PlayScalePingPangTween(Transform trans, Vector3 from, Vector3 to, float duration)
    {
        trans.localScale = from;
        // Uses the same finite 10000-loop Yoyo pattern as the fade ping-pong. With duration 1 it
        // pulses for 10000 seconds.
        trans.DOScale(to, duration).SetLoops(10000, LoopType.Yoyo).Play();
    }

    /// <summary>
    /// 节点Transform 本地位置Tween
    /// </summary>
    public static void PlayLocalPositionTween(Transform trans, Vector3 from, Vector3 to, float duration, TweenCallback handle = null, Ease ease = Ease.Linear)
    {
        trans.localPosition = from;
        trans.DOLocalMove(to, duration).SetEase(ease).OnComplete(handle).Play();
    }

    /// <summary>
    /// 节点透明动画
    /// </summary>
    public static void PlayFadeTweens(Transform trans, float from, float to, float duration,bool ignorefrom = false, TweenCallback handle = null, Ease ease = Ease.Linear)
    {
        // Passing true to GetComponentsInChildren includes inactive objects and components on
        // trans itself.
        Image[] image = trans.GetComponentsInChildren<Image>(true);
        bool mhave = false;
        foreach(var m in image)
        {
            Color orc = m.color;
            // With ignorefrom set, each component keeps its current alpha, so the fade continues
            // from wherever it is.
            if (!ignorefrom)
            {
                m.color = new Color(orc.r, orc.g, orc.b, from);
            }
            if (mhave)
            {
                m.DOFade(to, duration).SetEase(ease).Play();
            }
            else
            {
                // handle goes to the first tween started: the first Image, or the first Text when
                // there are no Images. If neither exists, the callback never runs.
                m.DOFade(to, duration).SetEase(ease).Play().OnComplete(handle);
                mhave = true;
            }
        }

        Text[] text = trans.GetComponentsInChildren<Text>(true);
        foreach (var m in text)
        {

            Color orc = m.color;
            if (!ignorefrom)
            {
                m.color = new Color(orc.r, orc.g, orc.b, from);
            }
            if (mhave)
            {
                m.DOFade(to, duration).SetEase(ease).Play();
            }
            else
            {
                m.DOFade(to, duration).SetEase(ease).Play().OnComplete(handle);
                mhave = true;
            }
        }
    }

    /// <summary>
    /// 节点透明设置
    /// </summary>
    public static void SetFade(Transform trans,float value)
    {

        // Sets alpha instantly on trans and all its descendants, inactive ones included, without
        // tweening.
        Image[] image = trans.GetComponentsInChildren<Image>(true);
        foreach (var m in image)
        {
            Color orc = m.color;
            m.color = new Color(orc.r, orc.g, orc.b, value);
        }
        Text[] text = trans.GetComponentsInChildren<Text>(true);
        foreach (var m in text)
        {

            Color orc = m.color;
            m.color = new Color(orc.r, orc.g, orc.b, value);
        }
    }

    public static void SetSelfFade(Transform trans, float value)
    {
        // Affects only the node's own Image and Text, not its descendants.
        Image mimage = trans.GetComponent<Image>();
        if (mimage != null)
        {
            Color mcolor = mimage.color;
            mimage.color = new Color(mcolor.r,mcolor.g,mcolor.b,value);
        }
        Text mtext = trans.GetComponent<Text>();
        if (mtext != null)
        {
            Color mcolor2 = mtext.color;
            mtext.color = new Color(mcolor2.r,mcolor2.g,mcolor2.b,value);
        }
    }

    public static void SetMaterialFade(Material mat,float value)
    {
        Color orc = mat.color;
        mat.color = new Color(orc.r,orc.g,orc.b,value);
    }
    /// <summary>
    /// 2D旋转设置
    /// </summary>
    public static void SetZRotate(Transform trans, float value)
    {
        trans.localRotation = Quaternion.Euler(0, 0, 0);
        // The rotation is reset to zero first, so every call starts from the same angle. Each full
        // turn takes value seconds at constant speed, and 10000 Restart loops mean value 2 keeps
        // spinning for 20000 seconds.
        trans.DOLocalRotate(new Vector3(0, 0, -360), value,RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(10000,LoopType.Restart).Play();
    }
}
