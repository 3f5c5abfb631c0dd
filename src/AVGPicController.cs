/*
 * Drives one portrait in the AVG dialogue scene. UpdatePic takes a PicInfo and loads the sprite
 * through a DialoguePicHolder prefab when the portrait first appears or changes picture. It can
 * also wrap the portrait inside a communication-box prefab, then positions it and picks a
 * slide-in, focus or defocus effect. Each effect adds an AVGEffect to picInfo.listEffect, plays
 * tweens and schedules PicEffectFinish, which removes that effect type and reports it to
 * AVGController.Instance. picPosition, picName and picId hold the previous state and are written
 * only at the end of UpdatePic, so every comparison made during an update sees the old values.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class AVGPicController : AVGEffectController
{
    private AVGCommunicationBoxController ACBC;
    public string picPosition;
    public string picName;
    public string picId;

    public PicInfo picInfo;
    public Image imageSelf;
    private GameObject gameLoadPic;
    public RectTransform rectTransformSelf;

    public TweenColor tweenColor;
    public TweenFade tweenFade;
    public TweenPosition tweenPosition;
    public TweenScale tweenScale;
    private bool isLeft;
    private Transform transCommunicationBox;
    /// <summary>
    /// True while the portrait is shown at full colour; it starts true, so a portrait shown for the
    /// first time counts as focused.
    /// </summary>
    private bool isCurrentFocusOrDefocus = true;

    public AVGPicController() { }

    //传入AVG里面Pic相关数据
    public void UpdatePic(PicInfo picInfo)
    {
        this.picInfo = picInfo;
        //只有在第一次创建的时候 且不是通讯框弹出的时候加载图片
        if (picName == string.Empty && picId == string.Empty || (picId != string.Empty && picId != picInfo.picId && picName == picInfo.picName))
        {
            // Only the prefab asset is fetched, not instantiated; its DialoguePicHolder sets the
            // sprite at index picId, so picId must parse as an int or Convert.ToInt32 throws
            // FormatException.
            gameLoadPic = ResManager.GetObjectByPath("AVGPicPrefabs/" + picInfo.picName) as GameObject;
            gameLoadPic.GetComponent<DialoguePicHolder>().SetSprite(imageSelf, Convert.ToInt32(picInfo.picId));

            transform.GetComponent<PicControlEffect>().ShowOriginal();

            // The box is built at most once per controller, because transCommunicationBox stays
            // set afterwards and later loads reuse it.
            if (picInfo.listEffect.Exists(effect => effect.type == AVGEffectType.CommunicationBox) && transCommunicationBox == null)
            {
                Transform transCurrentCommnunicationBox = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/AVG/AVG通讯框") as GameObject).GetComponent<Transform>();
                // From here tweenPosition is the box's tween, so later slides and position changes
                // move the whole box rather than the portrait.
                tweenPosition = transCurrentCommnunicationBox.GetComponent<TweenPosition>();
                transCommunicationBox = transCurrentCommnunicationBox;
                transCurrentCommnunicationBox.SetParent(AVGController.Instance.transformPicControllersFather, false);
                // The portrait goes under the box's first child and becomes its first sibling, so
                // it renders beneath that child's other contents.
                transform.SetParent(transCurrentCommnunicationBox.GetChild(0), false);
                transform.SetAsFirstSibling();

                ACBC = transCurrentCommnunicationBox.GetComponent<AVGCommunicationBoxController>();
                ACBC.CommunicationBoxEffect(true, this);
                transform.GetComponent<PicControlEffect>().ShowMessageEffect();
            }
            // Copies the prefab root's scale so each character's configured size carries over.
            rectTransformSelf.localScale = gameLoadPic.GetComponent<RectTransform>().localScale;
        }

        // Unity's bool conversion also treats a destroyed box as absent.
        if (!transCommunicationBox)
            SetPicPosition(picInfo);
        else
        {
            // Inside a box the portrait keeps a fixed local offset, and SetPicPosition moves the
            // box instead.
            rectTransformSelf.localPosition = new Vector3(0, -320, 0);
            SetPicPosition(picInfo, transCommunicationBox.GetComponent<RectTransform>());
        }
        // Runs before the fields below are updated, because SetPicActEffect decides by comparing
        // the old and new name and id.
        SetPicActEffect(picInfo);

        picPosition = picInfo.picPosition;
        picName = picInfo.picName;
        picId = picInfo.picId;
    }

    public void UpdatePicCallbackHander()
    {
        // Re-applies the stored picInfo. Name and id now match it, so nothing reloads and the
        // position stays put; only SetPicActEffect can act, focusing a dimmed speaker or dimming a
        // focused non-speaker.
        UpdatePic(picInfo);
    }

    public void SlowInOrDisappear(bool isSlowInOrDisappear)
    {
        // A boxed portrait skips the fade and slide when leaving; DesotrySelf hands the exit to
        // the box instead.
        if (transCommunicationBox && !isSlowInOrDisappear)
        {
            DesotrySelf();
            return;
        }

        AVGEffect current = new AVGEffect();
        current.type = isSlowInOrDisappear ? AVGEffectType.SlowIn : AVGEffectType.Disappear;
        // The entry stays in listEffect until PicEffectFinish removes every effect of this type.
        picInfo.listEffect.Add(current);

        tweenFade.from = isSlowInOrDisappear ? 0 : 1;
        tweenFade.to = isSlowInOrDisappear ? 1 : 0;
        tweenFade.duration = 0.23333333f;

        // A left portrait gets +79 on slow-in and -79 on disappear, and a right one the opposite,
        // so with relativePostion on each one slides toward the centre when entering and away from
        // it when leaving.
        tweenPosition.to = new Vector3(isLeft ? (isSlowInOrDisappear ? 79 : -79) : (isSlowInOrDisappear ? -79 : 79), 0, 0);
        tweenPosition.relativePostion = true;
        tweenPosition.duration = 0.23333333f;

        tweenFade.Play();
        tweenPosition.Play();
        // Fires after the tween length; PicEffectFinish maps the string back to an AVGEffectType.
        Invoke(PicEffectFinish, 0.23333333f, false, new object[] { isSlowInOrDisappear ? "SlowIn" : "Disappear" });
    }

    private void FocusOrDefocus(bool isFocus)
    {
        isCurrentFocusOrDefocus = isFocus;
        AVGEffect current = new AVGEffect();
        current.type = isFocus ? AVGEffectType.Focus : AVGEffectType.Defocus;
        picInfo.listEffect.Add(current);

        // Grey is 102/255, about 0.4 per channel; focus fades from grey to white and defocus from
        // white to grey.
        tweenColor.from = isFocus ? new Color(102f / 255f, 102f / 255f, 102f / 255f) : new Color(1f, 1f, 1f);
        tweenColor.to = isFocus ? new Color(1f, 1f, 1f) : new Color(102f / 255f, 102f / 255f, 102f / 255f);

        tweenColor.duration = 0.26666668f;
        tweenColor.usefrom = true;
        // Focus waits 0.23333333 s, the slide length, before brightening.
        if (isFocus)
            tweenColor.delay = 0.23333333f;
        tweenColor.Play();
        // Focus reports after 0.53333336 s, which covers its 0.23333333 s delay plus the
        // 0.26666668 s tween; defocus reports after the tween alone.
        Invoke(PicEffectFinish, isFocus ? 0.53333336f : 0.26666668f, false, new object[] { isFocus ? "Focus" : "Defocus" });
    }

    public void ChangeBothOrOneModel(bool isBothToOne)
    {
        float playPosition;
        //①双人变成单人的时候，如果原来是在左边的人，则往左移一些，反之亦然，
        //②单人变成双人的时候先归到中心，在AVGController的PicEffectFinished会进行判断并播放两人的动作
        //这里之所以变化双人和单人的位置用相对位置是因为可能之前对应的人已经进行了偏移
        if (isBothToOne)
            playPosition = 0;
        else
        {
            if (isLeft)
            {
                //如果为空说明没有偏移
                playPosition = picInfo.OffsetX == 0f ? -271 : picInfo.OffsetX - 271;
            }
            else
            {
                // The right side mirrors this: OffsetX 20 gives 391, and 0 gives 371.
                playPosition = picInfo.OffsetX == 0f ? 371 : picInfo.OffsetX + 371;
            }
        }
        // y is 0 inside a box because the box's own position is what moves; otherwise it is -320,
        // the baseline SetPicPosition uses.
        tweenPosition.to = new Vector3(playPosition, transCommunicationBox ? 0 : -320, 0);
        // Unlike SlowInOrDisappear this uses an absolute target, and no PicEffectFinish is
        // scheduled for this move.
        tweenPosition.relativePostion = false;
        tweenPosition.duration = 1f / 3;
        tweenPosition.usefrom = false;
        tweenPosition.Play();
    }

    /// <summary>
    /// 立绘事件结束之后各种效果结束之后判断效果做什么动作
    /// </summary>
    /// <param name="arrAVGEffectType"></param>
    public void PicEffectFinish(object[] arrAVGEffectType)
    {
        AVGEffectType type;
        // A null or non-string first element yields null, which matches no case and falls to
        // default.
        string attribute = arrAVGEffectType[0] as string;
        switch (attribute)
        {
            case "Scale":
                type = AVGEffectType.Scale;
                break;
            case "SlowIn":
                type = AVGEffectType.SlowIn;
                break;
            case "Disappear":
                type = AVGEffectType.Disappear;
                // Disappear tears the portrait down before its effect entries are cleared and
                // reported.
                DesotrySelf();
                break;
            case "Defocus":
                type = AVGEffectType.Defocus;
                (transCommunicationBox ? transCommunicationBox : transform).SetAsFirstSibling();
                break;
            case "Focus":
                type = AVGEffectType.Focus;
                break;
            case "Communication":
                type = AVGEffectType.CommunicationBox;
                break;
            default:
                type = AVGEffectType.Empty;
                NDebug.Log("没有这个效果！");
                break;
        }
        // RemoveAll clears every pending entry of this type, duplicates included; an unknown name
        // clears Empty entries.
        picInfo.listEffect.RemoveAll(effect => effect.type == type);
        AVGController.Instance.PicEffectFinished(type);
    }

    public void DesotrySelf()
    {
        // A boxed portrait is not removed from any list here; ACBC runs the box's closing effect
        // and is passed this controller.
        if (transCommunicationBox)
        {
            ACBC.CommunicationBoxEffect(false, this);
            transform.GetComponent<PicControlEffect>().ShowMessageEffect();
        }
        else
        {
            // An unboxed portrait leaves the controller list even when picId is empty, but its
            // object is destroyed only once it has had an id.
            AVGController.Instance.listCommonAVGPicController.Remove(this);
            if (picId != string.Empty)
                Utility.Destroy(gameObject);
        }
    }

    /// <summary>
    /// The three checks never overlap: the first needs an empty name and id, the second a speaker,
    /// and the third a non-speaker. A non-speaker shown for the first time gets no effect and stays
    /// at full colour.
    /// </summary>
    private void SetPicActEffect(PicInfo picInfo)
    {
        //之前从没显示现在要显示说明要进行SlowIn的操作
        if (picName == string.Empty && picId == string.Empty && picInfo.isSpeaker)
            SlowInOrDisappear(true);
        //之前存在现在显示说明要进行Focus操作
        if (picName != string.Empty && picId != string.Empty && !isCurrentFocusOrDefocus && picInfo.isSpeaker)
            FocusOrDefocus(true);
        //现在是Defocus之前是focus状态的则进行defocus操作
        if (picName != string.Empty && picName == picInfo.picName && picId != string.Empty && picId == picInfo.picId && !picInfo.isSpeaker && isCurrentFocusOrDefocus)
            FocusOrDefocus(false);
    }

    private void SetPicPosition(PicInfo picInfo)
    {
        //之前不存在说明没有过位移动画
        if (picPosition == string.Empty)
        {
            // Offsets are added to fixed bases, and the == 0 tests give the same result as adding.
            // For example, "L" with OffsetX 30 and OffsetY 0 lands at (-320, -320).
            switch (picInfo.picPosition)
            {
                case "L":
                    rectTransformSelf.localPosition = new Vector2(picInfo.OffsetX == 0f ? -350 : picInfo.OffsetX - 350, picInfo.OffsetY == 0f ? -320 : picInfo.OffsetY - 320);
                    // isLeft is set only for "L"; other strings leave it at its current value.
                    isLeft = true;
                    break;
                case "R":
                    rectTransformSelf.localPosition = new Vector2(picInfo.OffsetX == 0f ? 450 : picInfo.OffsetX + 450, picInfo.OffsetY == 0f ? -320 : picInfo.OffsetY - 320);
                    break;
                case "M":
                    rectTransformSelf.localPosition = new Vector2(picInfo.OffsetX == 0f ? 0 : picInfo.OffsetX, picInfo.OffsetY == 0f ? -320 : picInfo.OffsetY - 320);
                    break;
                default:
                    break;
            }
        }
        //之前不是M的则双人变单人     之前是M的话则单人变双人
        else if (picInfo.picPosition == "M" && picPosition != "M")
        {
            // Moving to "M" from another position centres the portrait at x 0. A switch straight
            // between "L" and "R" matches neither branch and leaves the portrait in place.
            ChangeBothOrOneModel(true);
        }
        else if (picInfo.picPosition != "M" && picPosition == "M")
        {
            // isLeft is refreshed first because ChangeBothOrOneModel picks the side from it.
            isLeft = picInfo.picPosition == "L";
            ChangeBothOrOneModel(false);
        }
        //picPosition为M的话picInfo.picPosition也为M后面的代码都不执行
    }

    //带通讯框情况下的位置设置
    private void SetPicPosition(PicInfo picInfo, RectTransform rectTransform)
    {
        //之前不存在说明没有过位移动画
        if (picPosition == string.Empty)
        {
            // The box's RectTransform is placed here without OffsetX or OffsetY, while the
            // portrait inside keeps its y of -320.
            switch (picInfo.picPosition)
            {
                case "L":
                    rectTransform.localPosition = new Vector2(-350, 0);
                    isLeft = true;
                    break;
                case "R":
                    rectTransform.localPosition = new Vector2(450, 0);
                    break;
                //双人图在通讯框情况下不会出现                                                                  
                case "M":
                    rectTransform.localPosition = new Vector2(0, 0);
                    break;
                default:
                    break;
            }
        }
        //之前不是M的则双人变单人     之前是M的话则单人变双人
        else if (picInfo.picPosition == "M" && picPosition != "M")
        {
            ChangeBothOrOneModel(true);
        }
        else if (picInfo.picPosition != "M" && picPosition == "M")
        {
            ChangeBothOrOneModel(false);
        }
        //picPosition为M的话picInfo.picPosition也为M后面的代码都不执行
    }
}
