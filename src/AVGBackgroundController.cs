/*
 * Turns a BackgroundInfo into on-screen background changes. It swaps the background and frame
 * sprites, starts scratch, translation, spark and night effects at once, and queues the rest for
 * the animator or the sea-cat prefab. A fade-in effect does a first pass on a temporary image,
 * then after 1.5 seconds re-enters UpdateBackgroundImage with the same info to do everything else.
 * Finished effects are reported to AVGController.Instance, and queued effects start one at a time
 * through DequeueAVGBackgroundEffect. The profiles list loaded in Awake maps background numbers to
 * texture names and has to be loaded before any image change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// AVG背景变化及特效控制器
/// </summary>
public class AVGBackgroundController : AVGEffectController
{
    /// <summary>
    /// The info last passed to UpdateBackgroundImage; ChangeBackgroundImage reads it and
    /// OnBackgroundSlowInFinish replays it.
    /// </summary>
    private BackgroundInfo backgroundInfo;

    public Animator animatorAVGEffect;

    public Image imageBackground;

    public Image imageFrame;

    private AVGScratchController aVGScratchController;

    /// <summary>
    /// Holds only the most recent translation copy, so DestoryTranslation removes just that one.
    /// </summary>
    private Transform transformTransition;

    private Transform transHitSeaCat;

    /// <summary>
    /// Stays null outside the Tutorial and Deployment scenes, and every use checks for null.
    /// </summary>
    private GameObject goDeploymentBackground;

    [Header("用于慢慢渐入")]
    public GameObject prefabBackgroundTemp;

    public Material AVGNeight;

    /// <summary>
    /// Line i holds the texture name for background number i.
    /// </summary>
    private string[] profiles;

    public TextAsset txtProfiles;

    private void Awake()
    {
        // StringSplitOptions.None keeps blank lines, so each background number still matches its
        // line index.
        profiles = ((TextAsset)ResManager.GetObjectByPath("AVGTxt/profiles", ".txt", null)).text.Split(new string[1] { "\r\n" },
            StringSplitOptions.None);
    }

    public void Start()
    {
        switch (Application.loadedLevelName)
        {
            case "Tutorial":
                NDebug.Log("获取背景物体", string.Empty);
                goDeploymentBackground = GameObject.Find("ChiefDirector/CanvasMap/Map");
                break;
            case "Deployment":
                goDeploymentBackground = GameObject.Find("CanvasMap/Map");
                break;
        }
    }

    /// <summary>
    /// Holds the animator and sea-cat effects waiting to start; each DequeueAVGBackgroundEffect
    /// call starts one of them.
    /// </summary>
    private Queue<AVGEffect> queueAVGEffect = new Queue<AVGEffect>();

    /// <summary>
    /// 改变背景
    /// </summary>
    /// <param name="backgroundInfo"></param>
    public void UpdateBackgroundImage(BackgroundInfo backgroundInfo)
    {
        this.backgroundInfo = backgroundInfo;
        //首先查看特效，如果有背景渐变效果，将不执行其他特效。
        AVGEffect backgroundChange = new AVGEffect();
        // A fade-in takes priority: this pass only loads the new image onto a fading copy and
        // starts none of the other effects.
        backgroundChange = backgroundInfo.listEffect2.Find((AVGEffect e) => { return e.type == AVGEffectType.AlphaSlowUp; });
        if (backgroundChange != null)
        {
            BackgroundSlowIn();
            // Removing the AlphaSlowUp entry makes the replay from OnBackgroundSlowInFinish take
            // the effects branch instead of fading again.
            backgroundInfo.listEffect2.Remove(backgroundChange);
        }
        else if (backgroundInfo.listEffect2.Count != 0)
        {
            // The main image is set before the loop, so a translation copy picks up the new
            // sprite.
            ChangeBackgroundImage(imageBackground);

            AVGEffect scratch = backgroundInfo.listEffect2.Find((AVGEffect effect) => { return effect.type == AVGEffectType.Scratch; });
            if (scratch != null)
            {
                // The scratch is removed before the loop so the default branch does not also
                // enqueue it.
                backgroundInfo.listEffect2.Remove(scratch);
                ScratchPlay(scratch.delay);
            }
            else
            {
                // If this line has no scratch, a running scratch only has its repeating invokes
                // cancelled; its object stays.
                ScratchStop();
            }

            // Once a line has no Translation effect, the translation copy from an earlier line is
            // destroyed.
            if (backgroundInfo.listEffect2.FindAll((AVGEffect effect) => { return effect.type == AVGEffectType.Translation; }).Count == 0)
                DestoryTranslation();

            foreach (var effect in backgroundInfo.listEffect2)
            {
                switch (effect.type)
                {
                    case AVGEffectType.Translation:
                        TranslationBackgroundPic(effect.speed);
                        // Translation is reported as removed at delay 0 while the tween keeps
                        // running; DoTweenEffectFinish reports it again when the tween's duration
                        // ends.
                        Invoke(EffectFinishImmediately, 0, false, new object[] { effect.type });
                        break;
                    case AVGEffectType.Spark:
                        AVGController.Instance.StartSpark();
                        Invoke(BackgroundEffectFinish, 0, false, new object[] { effect.type });
                        break;
                    default:
                        // Every other type goes to the queue, including NeightEffect, which
                        // ChangeBackgroundImage has already applied.
                        this.queueAVGEffect.Enqueue(effect);
                        break;
                }
            }
            // Only the first queued effect starts here; InvokeHitSeaCat starts the next one.
            DequeueAVGBackgroundEffect();
        }
        else
        {
            // A line with no effects is reported as finished with the Empty type.
            Invoke(BackgroundEffectFinish, 0, false, new object[] { AVGEffectType.Empty });
            ChangeBackgroundImage(imageBackground);
        }
    }

    public void BackgroundEffectFinish(object[] arrObject)
    {
        // The element has to be a boxed AVGEffectType or int, because it is unboxed to int before
        // the enum conversion.
        AVGController.Instance.Effect2FinishHanle((AVGEffectType)(int)arrObject[0]);
    }

    public void EffectFinishImmediately(object[] arrObject)
    {
        AVGController.Instance.RemoveEffectType2((AVGEffectType)(int)arrObject[0]);
    }

    /// <summary>
    /// 从队列出去特效
    /// </summary>
    public void DequeueAVGBackgroundEffect()
    {
        if (queueAVGEffect.Count != 0)
        {
            AVGEffect effect = queueAVGEffect.Dequeue();
            // The effect's own delay is the delay handed to Invoke.
            Invoke(new InvokeAction(InvokeEffect2), effect.delay, false, new object[] { effect });
        }
    }

    /// <summary>
    /// 激活特效
    /// </summary>
    /// <param name="arrObject">要激活特效</param>
    private void InvokeEffect2(object[] arrObject)
    {

        try
        {
            // The effect is skipped when AVGController.inst is null or destroyed, and any
            // exception below is swallowed.
            if(!AVGController.inst)
            {
                return;
            }
            AVGEffect effect = (AVGEffect)arrObject[0];
            switch (effect.type)
            {
                case AVGEffectType.BlackScale:
                    animatorAVGEffect.Play("BlackScale");
                    break;
                case AVGEffectType.Shake:
                    // Shake and HitSeaCat return early, so the animator keeps the speed set by the
                    // previous effect.
                    Shake();
                    return;
                case AVGEffectType.BlackMask2:
                    animatorAVGEffect.Play("BlackMask2");
                    break;
                case AVGEffectType.BlackPoint2:
                    animatorAVGEffect.Play("BlackPoint2");
                    break;
                case AVGEffectType.BlackEyes:
                    animatorAVGEffect.Play("BlackEyes");
                    break;
                case AVGEffectType.HitSeaCat:
                    HitSeaCat();
                    return;
                case AVGEffectType.Fire:
                    animatorAVGEffect.Play("Fire");
                    break;
            }
            // A speed of 0 means unset and plays at normal speed 1.
            animatorAVGEffect.speed = effect.speed != 0 ? effect.speed : 1;
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// 改变背景大图
    /// </summary>
    /// <param name="imageBackground">要改变的背景组件</param>
    public void ChangeBackgroundImage(Image imageBackground)
    {
        // The target is remembered so ChangeBackgroundImageCallbackHandler can reapply the change
        // to the same Image.
        m_imageBackground = imageBackground;
        //改变背景图片
        if (backgroundInfo.backgroundImageNumber > 0)
        {
            // Only positive numbers get here; a number of 0 or below leaves the current sprite as
            // it is.
            Texture2D tempResult;
            if (backgroundInfo.backgroundImageNumber < profiles.Length)
            {
                // This request passes the callback, but its result is overwritten by the second
                // request below.
                tempResult = (Texture2D)ResManager.GetObjectByPath(
                           string.Format("AVGTexture/{0}", profiles[backgroundInfo.backgroundImageNumber]), ".png", ChangeBackgroundImageCallbackHandler);

                int temp;
                if (AVGController.Instance.isPlayback && backgroundInfo.backgroundImageNumber == 10)
                {
                    if (AVGController.Instance.txtName.Contains("N"))
                    { temp = 40; }
                    else
                    { temp = 39; };
                }
                else
                {
                    temp = backgroundInfo.backgroundImageNumber;
                }
                tempResult = (Texture2D)ResManager.GetObjectByPath(
                           string.Format("AVGTexture/{0}", profiles[temp]), ".png", null);
            }
            else
            {
                // A number at or past the end of profiles falls back to the black texture.
                tempResult = (Texture2D)ResManager.GetObjectByPath("AVGTexture/black", ".png", ChangeBackgroundImageCallbackHandler);
            }

            //资源缺失！！
            if (!tempResult)
            {
                // A load that returns nothing also falls back to black.
                tempResult = (Texture2D)ResManager.GetObjectByPath("AVGTexture/black", ".png", ChangeBackgroundImageCallbackHandler);
            }
            imageBackground.sprite = Sprite.Create(tempResult, new Rect(0, 0, tempResult.width, tempResult.height),
                new Vector2(tempResult.width / 2, tempResult.height / 2));
        }

        //改变背景边框
        if (backgroundInfo.backgroundFrameNumber != 0)
        {
            imageFrame.gameObject.SetActive(true);
            // The frame sprite is replaced only if the frame already has one; the frame number
            // indexes the prefab's pic array.
            if (imageFrame.sprite != null)
            {
                imageFrame.sprite = ((GameObject)ResManager.GetObjectByPath("AVGPicPrefabs/backgroundFrame", ".prefab", null))
                    .GetComponent<DialoguePicHolder>().pic[Convert.ToInt32(backgroundInfo.backgroundFrameNumber)];
            }
        }
        else
        {
            imageFrame.gameObject.SetActive(false);
        }

        // A night effect applies the AVGNeight material and reports finished at once. Otherwise a
        // nonzero background number clears the material, and number 0 keeps whatever material was
        // there.
        if (backgroundInfo.listEffect2.Exists((AVGEffect e)=> { return e.type == AVGEffectType.NeightEffect; }))
        {
            imageBackground.material = AVGNeight;
            BackgroundEffectFinish(new object[] { AVGEffectType.NeightEffect });
        }
        else if (backgroundInfo.backgroundImageNumber != 0)
        {
            imageBackground.material = null;
        }
    }

    Image m_imageBackground;

    /// <summary>
    /// Passed as the load callback to ResManager.GetObjectByPath; it redoes the change on the Image
    /// most recently passed to ChangeBackgroundImage.
    /// </summary>
    public void ChangeBackgroundImageCallbackHandler()
    {
        ChangeBackgroundImage(m_imageBackground);
    }

    /// <summary>
    /// 震动背景
    /// </summary>
    private void Shake()
    {
        animatorAVGEffect.Play("Shake");
    }

    /// <summary>
    /// 背景位移
    /// </summary>
    private void TranslationBackgroundPic(float speed)
    {
        AVGController.Instance.isTranslationPlaying = true;

        var playTranst = Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/AVG/CG", ".prefab", null)).GetComponent<TweenPosition>();

        playTranst.GetComponent<Image>().sprite = imageBackground.sprite;
        transformTransition = playTranst.transform;
        // Passing false keeps the prefab's local layout relative to this controller.
        playTranst.transform.SetParent(this.transform, false);

        if (speed != 0)
        {
            // A nonzero speed replaces the tween duration; 0 keeps the prefab's duration.
            playTranst.duration = speed;
        }
        playTranst.Play();
        // DoTweenEffectFinish fires after the same duration, so the finish report lines up with
        // the end of the tween.
        Invoke(DoTweenEffectFinish, playTranst.duration, false, null);
    }

    private void DestoryTranslation()
    {
        if (transformTransition)
        {
            Utility.Destroy(transformTransition.gameObject);
        }
    }

    /// <summary>
    /// 拷贝地图！
    /// </summary>
    /// <param name="delay"></param>
    private void ScratchPlay(float delay)
    {
        AVGScratchController scratch = Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/AVG/Scratch", ".prefab", null)).GetComponent<AVGScratchController>();
        // The reference is kept so ScratchStop can cancel this scratch later.
        aVGScratchController = scratch;
        scratch.transform.SetParent(transform, false);
        scratch.Init(delay);
    }

    /// <summary>
    /// AVG结束时取消拷贝
    /// </summary>
    private void ScratchStop()
    {
        if (aVGScratchController)
        {
            aVGScratchController.CancelAllInvokeRepeating();
        }
    }

    /// <summary>
    /// arrObject[0] has to be the temporary Image from BackgroundSlowIn. The update is replayed
    /// before that Image is destroyed, so the main background is set first.
    /// </summary>
    public void OnBackgroundSlowInFinish(object[] arrObject = null)
    {
        UpdateBackgroundImage(backgroundInfo);
        DestroyImmediate(((Image)arrObject[0]).gameObject);
    }


    /// <summary>
    /// 效果结束！
    /// </summary>
    /// <param name="temp"></param>
    private void DoTweenEffectFinish(object[] temp)
    {
        AVGController.Instance.Effect2FinishHanle(AVGEffectType.Translation);
    }

    /// <summary>
    /// 打海猫
    /// </summary>
    void HitSeaCat()
    {
        var temp = Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/AVG/打海猫2", ".prefab", null)).transform;
        temp.SetParent(this.transform, false);
        transHitSeaCat = temp;
        // After 0.4 seconds InvokeHitSeaCat reports the effect finished and starts the next queued
        // effect.
        CommonController.Invoke(InvokeHitSeaCat, 0.4f, this, false);
    }

    void InvokeHitSeaCat()
    {
        AVGController.Instance.Effect2FinishHanle(AVGEffectType.HitSeaCat);
        DequeueAVGBackgroundEffect();
    }

    /// <summary>
    /// Removes only the most recent sea-cat overlay, since only that one is tracked.
    /// </summary>
    public void DestoryHitSeaCat()
    {
        if (transHitSeaCat)
            Utility.Destroy(transHitSeaCat.gameObject);
    }

    //背静机动的特效慢慢显示！！！
    public void BackgroundSlowIn()
    {
        // The copy fades in over the old background, and the main image keeps its old sprite until
        // the replay 1.5 seconds later.
        TweenFade temp = Instantiate(prefabBackgroundTemp).GetComponent<TweenFade>();
        temp.transform.SetParent(this.transform, false);

        temp.Play();
        Image backgroundCache = temp.GetComponent<Image>();

        ChangeBackgroundImage(backgroundCache);
        Invoke(OnBackgroundSlowInFinish, 1.5f, false, new object[] { backgroundCache });
    }

    private void Check()
    {
        // The map is shown behind the Square_A or White sprites and hidden behind any other
        // sprite; a null sprite changes nothing.
        if (imageBackground.sprite != null)
        {
            if (imageBackground.sprite.name == "Square_A" || imageBackground.sprite.name == "White")
            {
                NDebug.Log("激活地图", string.Empty);
                if (goDeploymentBackground != null)
                {
                    goDeploymentBackground.SetActive(true);
                }
            }
            else
            {
                NDebug.Log("隐藏地图", string.Empty);
                if (goDeploymentBackground != null)
                {
                    goDeploymentBackground.SetActive(false);
                }
            }
        }
    }

    void OnDestroy()
    {
        // The map is reactivated so it is not left hidden after Check.
        if (goDeploymentBackground != null)
        {
            goDeploymentBackground.SetActive(true);
        }
    }
}
