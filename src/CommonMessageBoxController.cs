/*
 * Controls a popup message box that Instance creates lazily from the MessageBox resource. Init
 * sets the content, title and confirm handler. Show(delay) plays the serialized tweens, while
 * Show(title, order, handler) plays scale and fade tweens and sets the sorting order.
 * ShowPackageList turns reward packages into icons, sorted by descending order and revealed one
 * per half second. A close click during that reveal skips it and redraws the icons without
 * animation; a later click plays UI_OK, calls handler and destroys the box. The static showMessage
 * flag is set by Show and cleared by closing or by Hide.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
/// <summary>
/// 弹窗:例如提示玩家保存信息的YES按钮
/// </summary>
public class CommonMessageBoxController : _tBaseUIElement<CommonMessageBoxController> {
    /// <summary> 确认按钮事件 </summary>
    public UnityAction handler;
    /// <summary>
    /// Reward icons are built under this transform. Its parent is the reward panel that
    /// ShowPackageList enables.
    /// </summary>
    public Transform holderRewardIcon //Frame/RewardGroupBG/RewardGroup
    {
        get{return uiHolder.GetUIElement<Transform>("Frame/RewardGroupBG/RewardGroup");}
    }
    public ShareButtonController shareButton
    {
        get{ return uiHolder.GetUIElement<ShareButtonController>("Frame/RewardGroupBG/ShareButton");}
    }
    public static bool showMessage=false;
    /// <summary>
    /// Cached only while the box exists. Once it is destroyed, Unity's null comparison makes
    /// Instance build a new one.
    /// </summary>
    private static CommonMessageBoxController instance;
    public static CommonMessageBoxController Instance
    {
        get
        {
            if (instance == null)
            {
                // Needs a prefab named MessageBox in a Resources folder that carries this
                // component.
                GameObject go = UnityEngine.Object.Instantiate(Resources.Load("MessageBox")) as GameObject;
                go.transform.localScale = new Vector3(1, 1, 1);
                instance = go.GetComponent<CommonMessageBoxController>();
            }
            return instance;
        }
    }
    /// <summary> 标题 </summary>
    public UnityEngine.UI.Image imageTitle;
    /// <summary> 内容 </summary>
    public UnityEngine.UI.Text text;
    /// <summary> 标题内容 </summary>
    public UnityEngine.UI.Text textTitle;
    /// <summary> 确定按钮 </summary>
    public ExButton btnClose { get {
            return uiHolder.GetUIElement<ExButton>("Frame/Button");
        } }

    public TweenScale AnimeScale;
    public TweenFade AnimeFade;

    /// <summary>
    /// Sound played by OnClickClose on confirm, set per box because the field is public.
    /// </summary>
    public new AudioUI UI_OK = AudioUI.UI_OK;
    /// <summary>
    /// True while the staggered reward reveal runs. Cleared by the timer in ShowPackageList or by
    /// OnClickClose.
    /// </summary>
    bool existsAnimi;
	// Use this for initialization
    public override void Awake()
    {
        base.Awake();
        // Plane distance depends on the active scene: Battle keeps the prefab value, Deployment
        // uses 0, Dorm uses 10 and every other scene uses 70.
        if (UnityEngine.Application.loadedLevelName != "Battle")
        {
            this.transform.GetComponent<Canvas>().planeDistance = 70f;
        }
        if (UnityEngine.Application.loadedLevelName == "Deployment")//配置页面层级
        {
            this.transform.GetComponent<Canvas>().planeDistance = 0f;
        }else if(UnityEngine.Application.loadedLevelName == "Dorm")
        {
            this.transform.GetComponent<Canvas>().planeDistance = 10f;
        }
        btnClose.AddOnClickBack(OnClickClose);
    }

    public void OnClickClose()
    {
        // A click during the reveal destroys the animated icons and rebuilds the full list without
        // animation, so every reward shows at once. The box stays open.
        if (existsAnimi)
        {
            CommonIconController[] icons = holderRewardIcon.GetComponentsInChildren<CommonIconController>();
            for (int i = 0, len = icons.Length; i < len; i++)
            {
                GameObject.Destroy(icons[i].gameObject);
            }

            ShowPackageList(listPackage, false);
            existsAnimi = false;
            return;
        }


        showMessage = false;
        CommonAudioController.PlayUI(UI_OK);
        if (handler != null)
            handler();
        // Destroys the box at once, without the Hide tween.
        this.gameObject.Destroy();
    }
    public void Hide()
    {
        showMessage = false;
        // Plays the open tween in reverse over 0.3 seconds. The coroutine removes the object after
        // the same delay.
        UITweenManager.PlayScaleTween(transform.Find("Frame"),Vector3.one, Vector3.zero, 0.3F, 0f, null, Ease.Linear);
        UITweenManager.PlayFadeTween(transform.Find("Frame"), 1f, 0f, 0.3F, 0f, null, Ease.Linear);
        StartCoroutine(DestoryGameObject(0.3F));
    }
    public void Show(string title,int order =100,System.Action handler = null)
	{
        showMessage = true;
		// The order argument replaces the canvas sorting order, whereas Init adds an offset to it.
		GetComponent<Canvas>().sortingOrder = order;
        text.text = title;
		UITweenManager.PlayScaleTween(transform.Find("Frame"),Vector3.zero, Vector3.one, 0.2F, 0f, null, Ease.Linear);
		UITweenManager.PlayFadeTween(transform.Find("Frame"), 0f,1f, 0.2F, 0f, null, Ease.Linear);
        if (handler != null)
        {
            // This handler parameter is separate from the confirm handler field. It runs right
            // after the tweens start, not on confirm.
            handler();
        }
    }

    List<Package> listPackage;
    public void ShowPackageList(List<Package> listPackage,bool showAnimi = true)
    {
        this.listPackage = listPackage;
        List<CommonIconController> list = new List<CommonIconController>();
        if (showAnimi)
        {
            UITweenManager.PlayScaleTween(transform.Find("Frame"), Vector3.zero, Vector3.one, 0.2F, 0f, null, Ease.Linear);
            UITweenManager.PlayFadeTween(transform.Find("Frame"), 0f, 1f, 0.2F, 0f, null, Ease.Linear);
            existsAnimi = true;
            // The reveal flag clears after (count + 1) half-seconds, one step past the last icon's
            // delay. Example: 4 packages open their icons at 0, 0.5, 1.0 and 1.5 seconds, and the
            // flag clears at 2.5.
            CommonController.Invoke(delegate
            {
                existsAnimi = false;
            }, (listPackage.Count + 1) * 0.5F, this, false);
        }
        if (listPackage.Count > 0)
        {
            text.gameObject.SetActive(false);
            holderRewardIcon.parent.gameObject.SetActive(true);
            for (int i = 0, len = listPackage.Count; i < len; i++)
            {
                list.Add(listPackage[i].GetIconBuilder().Build(holderRewardIcon));
            }
            // Sorts by the icon order field, highest first. List.Sort is unstable, so icons with
            // equal orders have no guaranteed relative position.
            list.Sort((CommonIconController left, CommonIconController right) =>
            {
                if (left.order > right.order)
                {
                    return -1;
                }
                else if (left.order < right.order)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            });
            for (int i = 0, len = list.Count; i < len; i++)
            {
                CommonIconController icon = list[i];
                if (showAnimi)
                {
                    // Each icon starts hidden and opens i half-seconds later. The null check skips
                    // icons that OnClickClose destroyed before their timer fired.
                    icon.Hide();
                    CommonController.Invoke(delegate
                    {
                        if (icon != null)
                            icon.Open();
                    }, i * 0.5F, this, false);
                }
                // Sibling order follows the sorted list, so the layout shows the highest order
                // first.
                icon.transform.SetSiblingIndex(i);
            }
        }
        else
        {
            // With no packages the text stays visible and shows a message from the language table.
            text.text = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.很遗憾没有抽中奖励_69);
        }
    }
    /// <summary>
    /// 初始化弹窗数据
    /// </summary>
    /// <param name="content">内容</param>
    /// <param name="title">标题</param>
    /// <param name="handler">确认按钮事件</param>
    public void Init(string content,string title, UnityAction handler,int orderOffset = 0)
    {
        // Each Init call raises the plane distance by 0.01 and adds orderOffset to the sorting
        // order, so repeated calls accumulate.
        GetComponent<Canvas>().planeDistance += 0.01f;
        GetComponent<Canvas>().sortingOrder += orderOffset;
        text.text = content;
        transform.localScale = new Vector3(1,1,1);
        // A null title leaves the title image as it was. Any non-null title, even an empty one,
        // shows it.
        if(title != null)
        {
            imageTitle.gameObject.SetActive(true);
            textTitle.text = title;
        }
        this.handler = handler;
    }
    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="delay">延迟时间</param>
    public void Show(float delay)
    {
        // Both serialized tweens get the same delay, so scale and fade start together.
        AnimeScale.delay = delay;
        AnimeFade.delay = delay;
        AnimeFade.Play();
        AnimeScale.Play();
    }
    IEnumerator DestoryGameObject(float delay)
    {
        yield return new WaitForSeconds(delay);
        DestroyImmediate(this.gameObject);
    }
    protected override void InitUIElements(){}
}
