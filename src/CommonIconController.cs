/*
 * Builds and runs one reusable icon cell for several kinds of game objects: an item, a 人形 (gun), a
 * piece of equipment, a piece of furniture or a gift. The nested builder collects an object and
 * string options in a dictionary. Build instantiates the IconTemplate prefab and calls Init, which
 * sets the rarity background, stars, count badge, icon art, checked mark, progress bar and tooltip
 * text from that data. Init keeps its own copy of the builder so that Update4WebPlayer and
 * InitIconCallbackHandler can apply the same data again later. Pointer enter and exit toggle
 * isTipsOn, which opens or closes the shared tooltip. Open plays a timed reveal effect chosen by
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 所有Icon类型提示的实现
/// </summary>
public class CommonIconController : _tBaseUIElement<CommonIconController>, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{

    /// <summary>
    /// 提示框的显示级
    /// </summary>
    public int tipOrder;
    /// <summary>
    /// 是否使用提示框
    /// </summary>
    public bool isUseTip = true;
    /// <summary>
    /// Backing value for isTipsOn. The setter forces it to false whenever closeTip is set, whatever
    /// value the caller passes.
    /// </summary>
    private bool _isTipsOn;
    /// <summary>
    /// 是否显示提示框
    /// </summary>
    public bool isTipsOn
    {
        get { return _isTipsOn; }
        set
        {
            // Requests made while closeTip is true take the else branch, so they hide the tooltip
            // instead of showing it.
            _isTipsOn = value && !closeTip;

            if (_isTipsOn)
            {
                // The tooltip is placed 180 units above the icon in its local space, unless the
                // pointer is high on screen. For example, with ScreenHeight 1080 the half height
                // is 540. A pointer at y 400 gives 140, which is under 250, so the offset flips to
                // 180 units below. A pointer at y 200 gives 340, so the tooltip stays above.
                Vector3 offset = new Vector3(0, 180, 0);
                if (MyMonoBehaviour.ScreenHeight / 2 - MyMonoBehaviour.pointerScreenPosition.y < 250)
                {
                    offset *= -1;
                }
                // The anchor is converted to world space with TransformPoint, and the tooltip is
                // parented under the icon's root transform at layer tipOrder. The strings passed
                // here are never null, because Init replaces null with empty.
                CommonTipsContent.ShowTips(strTitle, strIntroduction, strType, rank,
                        transform.TransformPoint(offset), transform.root,tipOrder);

            }
            else
            {
                CommonTipsContent.HideTips();
            }
        }
    }

    /// <summary>
    /// Created lazily by mat, at most once per icon.
    /// </summary>
    Material _mat;

    /// <summary>
    /// UIShader材质
    /// </summary>
    Material mat
    {
        // On first access this creates the material, sets its four float properties to neutral
        // defaults and assigns it to imageIcon. Only the 装备 path reads mat, so other icon types
        // keep their default material.
        get
        {
            if (_mat == null)
            {
                _mat = new Material(Shader.Find("Unlit/UGUITexComplex"));
                _mat.SetFloat("_Size", 1);
                _mat.SetFloat("_Move", 0);
                _mat.SetFloat("_ScalePic", 1);
                _mat.SetFloat("_OffsetPic", 0);
                imageIcon.material = _mat;
            }
            return _mat;
        }
    }

    // 不同等级的背景,包括图片
    public Sprite[] spriteRankBG;
    /// <summary>
    /// Indexes spriteRankBG directly, so it must lie between 0 and the array length minus 1.
    /// Furniture and gift ranks are capped at 5. The value also sets the star bar width.
    /// </summary>
    public int rank;
    // 残血进度条
    GameObject bgScroll { get { return uiHolder.GetUIElement<GameObject>("Scrollbar"); } }
    // 星
    GameObject goStars { get { return uiHolder.GetUIElement<GameObject>("stars"); } }
    // 数量
    public GameObject goNum { get { return uiHolder.GetUIElement<GameObject>("num"); } }
    // 是否拿到--选中
    public GameObject goChecked { get { return uiHolder.GetUIElement<GameObject>("ImageChecked"); } }
    // 子文字说明
    public Text textSub { get { return uiHolder.GetUIElement<Text>("TextSub"); } }
    // Icon的mask
    public RectMask2D imageIconMask { get { return uiHolder.GetUIElement<RectMask2D>("IconMask"); } }
    // Icon
    public Image imageIcon { get { return uiHolder.GetUIElement<Image>("IconMask/Icon"); } }
    // 限定Icon
    public GameObject limitIcon { get { return uiHolder.GetUIElement<GameObject>("limit"); } }
    //稀有度背景挂接纹理
    public GameObject goRankBGParent { get { return uiHolder.GetUIElement<GameObject>("RarityBG"); } }
    //稀有度背景
    public Image imageRankBG { get { return uiHolder.GetUIElement<Image>("RarityBG/rarity"); } }

    Image imgEffect1 { get { return uiHolder.GetUIElement<Image>("imgEffect1"); } }

    Image imgEffect2 { get { return uiHolder.GetUIElement<Image>("imgEffect2"); } }

    Image imgBack { get { return uiHolder.GetUIElement<Image>("imgBack"); } }

    /// <summary>
    /// Activates imgBack alone and leaves both effect images as they are.
    /// </summary>
    public void Hide()
    {
        imgBack.gameObject.SetActive(true);
    }
    /// <summary>
    /// Plays the reveal effect, with all timings as multiples of 0.07 s. imgEffect1 grows to 1.25
    /// and turns white over 0.28 s, shrinks back to 1 from 0.28 s to 0.56 s, then fades out from
    /// 0.56 s to 0.91 s. imgEffect2 grows to 1.5 by 0.42 s, then to 1.75 by 0.91 s, while fading
    /// out over 0.91 s. imgBack is destroyed at 0.56 s and both effect objects at 0.91 s, so Open
    /// can run only once per instance.
    /// </summary>
    public void Open()
    {
        imgEffect1.gameObject.SetActive(true);
        imgBack.gameObject.SetActive(true);
        // For order 1 to 4 (and any lower value) the effect uses a gold tint and the _r sound. For
        // order 5 it uses a teal tint and the _n sound. Above 5 it keeps the prefab's tint and
        // uses the _n sound.
        if (order <= 4)
        {
            imgEffect2.color = new Color32(255, 189, 31, 255);
            CommonAudioController.PlayUI(AudioUI.UI_FurniturePerformance_11_r);
        }
        else
        {
            if (order == 5)
                imgEffect2.color = new Color32(111, 221, 203, 255);
            CommonAudioController.PlayUI(AudioUI.UI_FurniturePerformance_11_n);
        }
        imgEffect2.gameObject.SetActive(true);
        float time = 0.07f;
        imgEffect1.transform.DOScale(1.25f, time * 4).Play();
        imgEffect1.DOColor(Color.white, time * 4).Play();
        imgEffect2.transform.DOScale(1.5f, time * 6).Play();
        imgEffect2.transform.DOScale(1.75f, time * 7).SetDelay(time * 6).Play();
        imgEffect2.DOColor(new Color(1,1,1,0), time * 13).SetEase(Ease.InQuad).Play();
        imgEffect1.transform.DOScale(1f, time * 4).SetDelay(time * 4).Play();
        // The delayed calls are tied to this component through CommonController.Invoke, so they
        // match the tween timeline above rather than the tween callbacks.
        CommonController.Invoke(() => {
            Destroy(imgBack.gameObject);
        },time*8,this);
        imgEffect1.DOColor(new Color(1, 1, 1, 0), time * 5).SetDelay(time * 8).Play();
        CommonController.Invoke(() => {
            Destroy(imgEffect1.gameObject);
            Destroy(imgEffect2.gameObject);
        }, time * 13, this);
    }

    #region 构造

    protected override void InitUIElements()
    {
    }

    public void Awake()
    {

    }

    /// <summary>
    /// A private snapshot of the builder made in Init. Build clears the caller's builder
    /// afterwards, but this copy keeps its own references to the info objects and to dictParams, so
    /// the later refresh methods can still read them.
    /// </summary>
    CommonIconControllerBuilder m_builder;

    /// <summary>
    /// 由IconTemplate产生。由CommonIconControllerBuilder调用
    /// </summary>
    /// <param name="builder"></param>
    public void Init(CommonIconControllerBuilder builder)
    {
        // order must be set before any call to Open, because Open reads it.
        order = builder.order;
        tipOrder = builder.tipOrder;
        this.iconType = builder.iconType;
        // This is a shallow copy. The info objects and the dictParams dictionary are shared with
        // the caller's builder, not cloned.
        m_builder = new CommonIconControllerBuilder { iconType = builder.iconType, itemInfo = builder.itemInfo, gunInfo = builder.gunInfo, equipInfo = builder.equipInfo, furnitureInfo = builder.furnitureInfo, giftInfo = builder.giftInfo, dictParams = builder.dictParams, tipOrder = builder.tipOrder, order = builder.order };
        //选择图样
        Texture2D tex2d = ResManager.GetObjectByPath("Pics/Icons/Item/Checked", ".png") as Texture2D;
        goChecked.GetComponent<Image>().sprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(tex2d.width / 2, tex2d.height / 2), 100f);
        //限定图样
        bool hideLimit = builder.dictParams.ContainsKey("hidelimit") && builder.dictParams["hidelimit"].Equals("True");
        if (!hideLimit && ((builder.gunInfo != null && builder.gunInfo.isLimit) || (builder.equipInfo != null && builder.equipInfo.isLimit)))
        {
            limitIcon.SetActive(true);
        }
        else
        {
            limitIcon.SetActive(false);
        }
        #region 稀有度
        // An explicit "rank" parameter overrides the object's own rank. For Custom or 成就 icons
        // without one, rank keeps its current value, which is 0 on a fresh prefab unless the
        // prefab sets it.
        if (builder.dictParams.ContainsKey("rank"))
        {
            rank = Convert.ToInt32(builder.dictParams["rank"]);
        }
        else if (iconType == IconType.人形)
            rank = builder.gunInfo.rank;
        else if (iconType == IconType.道具)
            rank = builder.itemInfo.rank;
        else if (iconType == IconType.装备)
            rank = (int)builder.equipInfo.rank;
        else if (iconType == IconType.家具)
        {
            rank = builder.furnitureInfo.collection.rank > 5 ? 5 : builder.furnitureInfo.collection.rank;
        }
        else if (iconType == IconType.礼物)
        {
            rank = builder.giftInfo.rank > 5 ? 5 : builder.giftInfo.rank;
        }
        // Stars appear only for the four ranked types and only when rank is above 0. The first
        // child's width is 7 + 21 * rank, so rank 3 gives 70 units and a 3-star strip.
        goStars.SetActive(rank > 0 && (iconType == IconType.人形 || iconType == IconType.装备 || iconType == IconType.礼物||iconType==IconType.家具));
        if (iconType == IconType.人形 || iconType == IconType.装备 || iconType == IconType.礼物 || iconType == IconType.家具)
        {
            goStars.transform.GetChild(0).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 7 + 21 * rank);
        }
        // The count badge shows only for 道具 icons that have "showNum". Its width grows with the
        // digit count as 30 + 22 * digits, so a count of 120 gives 30 + 66 = 96.
        goNum.SetActive(iconType == IconType.道具 && builder.dictParams.ContainsKey("showNum"));
        if (iconType == IconType.道具 && builder.dictParams.ContainsKey("showNum"))
        {
            Text txtNum = goNum.transform.GetChild(0).GetComponent<Text>();
            int value = Convert.ToInt32(builder.dictParams["num"]);
            txtNum.text = value.ToString();
            goNum.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 30 + 22 * value.ToString().Length);
        }
        // Runs for every icon type, so spriteRankBG must contain an entry for every rank that can
        // reach this line.
        imageRankBG.sprite = spriteRankBG[rank];
        if (builder.dictParams.ContainsKey("hidebg") && builder.dictParams["hidebg"].Equals("True"))
        {
            goRankBGParent.SetActive(false);
        }else
        {
            goRankBGParent.SetActive(true);
        }
        #endregion
        //icon
        if (iconType == IconType.道具 || iconType == IconType.装备)
        {
            // Item and equipment art is drawn directly by imageIcon without its RectMask2D.
            // Equipment also gets a separate _Alpha texture through the custom material.
            imageIcon.GetComponent<RectMask2D>().enabled = false;
            Texture2D icotex;
            if (iconType == IconType.道具)
            {
                icotex = ResManager.GetObjectByPath("Pics/Icons/Item/" + builder.itemInfo.code, ".png") as Texture2D;
                // If the item texture is missing, imageIcon keeps its current sprite, and
                // SetNativeSize then sizes the icon to that sprite.
                if (icotex != null)
                {
                    imageIcon.sprite = Sprite.Create(icotex, new Rect(0, 0, icotex.width, icotex.height), new Vector2(icotex.width / 2, icotex.height / 2), 100f);

                }
                imageIcon.SetNativeSize();
            }
            else
            {
                string equipicon = builder.equipInfo.code;
                icotex = ResManager.GetObjectByPath("Pics/Icons/Equip/" + equipicon, ".png") as Texture2D;
                Texture2D icotexAlpha = (Texture2D)ResManager.GetObjectByPath("Pics/Icons/Equip/" + equipicon + "_Alpha", ".png");
                mat.SetTexture("_AlphaTex", icotexAlpha);
                imageIcon.sprite = Sprite.Create(icotex, new Rect(0, 0, icotex.width, icotex.height), new Vector2(icotex.width / 2, icotex.height / 2), 100f);
                imageIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(128, 128);
            }
        }
        else if (iconType == IconType.人形)
        {
            // For a 人形 icon, imageIcon itself is turned off. LoadSmallPic places the portrait as a
            // child and is given Update4WebPlayer as its callback, so the icon can be refreshed
            // through that method later.
            imageIcon.enabled = false;
            imageIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
            imageIcon.GetComponent<RectMask2D>().enabled = true;
            var cpc = CommonController.LoadSmallPic(builder.gunInfo, imageIcon.transform, Vector2.zero, 0, Update4WebPlayer);
            //越狱不可用
            if (cpc != null)
            {
                cpc.ShowTuJian();
                RectTransform rt = cpc.GetComponent<RectTransform>();
                // The portrait is squashed to 0.75 by 0.3 and raised 18 units, so that it fits the
                // 120 by 120 masked area.
                rt.localScale = new Vector3(0.75f, 0.3f, 1);
                rt.anchoredPosition = new Vector2(0, 18);
                //解决失去焦点问题
                cpc.GetComponent<Image>().raycastTarget = false;
            }
        }
        else if (iconType == IconType.家具)
        {
            imageIcon.enabled = true;
            imageIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(128, 128);
            imageIcon.GetComponent<RectMask2D>().enabled = true;
            CommonController.LoadImageIcon(imageIcon, builder.furnitureInfo.codePath, false);
            limitIcon.SetActive(false);
        }
        else if (iconType == IconType.礼物)
        {
            imageIcon.enabled = true;
            imageIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(128, 128);
            imageIcon.GetComponent<RectMask2D>().enabled = true;
            imageIconMask.enabled = true;
            // The scale and position change are relative to the current values. A second pass
            // through this branch, such as a later Update4WebPlayer or InitIconCallbackHandler
            // call, multiplies the scale again (1.5 becomes 2.25) and shifts the icon by another
            // (1, -14).
            imageIcon.transform.localScale *= 1.5f;
            imageIcon.transform.localPosition += new Vector3(1, -14, 0);
            CommonController.LoadImageIcon(imageIcon, builder.giftInfo.codePath, true);
            limitIcon.SetActive(false);
        }
        imageIcon.gameObject.SetActive(true);
        //是否拿到--选中
        if (builder.dictParams.ContainsKey("checked") && builder.dictParams["checked"] == "True")
        { }
        else
            Destroy(goChecked);
        //残血进度条
        bgScroll.SetActive(false);
        bgScroll.GetComponent<Scrollbar>().size = 0;
        bgScroll.transform.Find("TextLevel").GetComponent<Text>().text = string.Empty;
        bgScroll.transform.Find("Num").GetComponent<Text>().text = string.Empty;
        if (builder.dictParams.ContainsKey("bgGunLevel"))
        {
            bgScroll.SetActive(true);
            bgScroll.transform.Find("TextLevel").GetComponent<Text>().text = builder.dictParams["bgGunLevel"];
        }
        if (builder.dictParams.ContainsKey("bgGunNum"))
        {
            bgScroll.SetActive(true);
            bgScroll.transform.Find("Num").GetComponent<Text>().text = "X" + builder.dictParams["bgGunNum"];
        }
        if (builder.dictParams.ContainsKey("percent"))
        {
            bgScroll.SetActive(true);
            // float.Parse uses the current culture, as does percent.ToString() in SetScrollect, so
            // the value survives the round trip as long as both run under the same culture.
            bgScroll.GetComponent<Scrollbar>().size = float.Parse(builder.dictParams["percent"]);
        }

        if (builder.dictParams.ContainsKey("closetip"))
        {
            // bool.Parse throws on any text other than true or false (in any letter case). When it
            // is true, turning off raycasts on the root Image stops pointer enter and exit events,
            // and the isTipsOn setter also refuses to open the tooltip.
            closeTip = bool.Parse(builder.dictParams["closetip"]);
            if (closeTip)
            {
                GetComponent<Image>().raycastTarget = false;
            }
        }
        //子文字说明
        if (builder.dictParams.ContainsKey("subText"))
        {
            textSub.text = builder.dictParams["subText"];
        }
        else
        {
            // Without "subText" the text object is destroyed, so the sub text cannot be set later
            // on this instance.
            Destroy(textSub.gameObject);
        }
        //后面功能的参数
        if (builder.dictParams.ContainsKey("title"))
            strTitle = builder.dictParams["title"];
        else if (iconType == IconType.道具)
            strTitle = builder.itemInfo.name;
        else if (iconType == IconType.人形)
            strTitle = builder.gunInfo.name;
        else if (iconType == IconType.装备)
            strTitle = builder.equipInfo.name;
        else if (iconType == IconType.家具)
            strTitle = builder.furnitureInfo.name;
        else if (iconType == IconType.礼物)
            strTitle = builder.giftInfo.name;

        if (builder.dictParams.ContainsKey("type"))
            strType = builder.dictParams["type"];
        else
            strType = iconType.ToString();

        if (builder.dictParams.ContainsKey("introduction"))
            strIntroduction = builder.dictParams["introduction"];
        else if (iconType == IconType.道具)
            strIntroduction = builder.itemInfo.introduction;
        else if (iconType == IconType.人形)
            strIntroduction = string.Format("{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.星战术人形使用武器为_68) + "{1}。", (ChineseNumber)builder.gunInfo.rank, TextData.gunTypeName[ConfigData.language][(int)builder.gunInfo.type]);
        else if (iconType == IconType.装备)
            strIntroduction = builder.equipInfo.introduction;

        // These fallbacks ensure ShowTips never receives null, including for Custom and 成就 icons
        // that have no default title or introduction.
        if (strTitle == null)
        {
            strTitle = string.Empty;
        }

        if (strType == null)
        {
            strType = string.Empty;
        }

        if (strIntroduction == null)
        {
            strIntroduction = string.Empty;
        }
    }
    /// <summary>
    /// 针对缩小Icon模糊专用
    /// </summary>
    public void InitIconCallbackHandler()
    {
        // Runs the whole Init again from the stored snapshot. Destroyed parts such as the checked
        // mark or the sub text stay gone, and relative transforms such as the gift scale are
        // applied again.
        Init(m_builder);
    }
    /// <summary>
    /// Applies the stored builder data to the icon again, in close step with Init, with a few
    /// differences. It ignores "hidelimit", shows stars by turning individual children on or off
    /// instead of setting a width, does not touch the progress bar or closetip, and leaves out the
    /// null check on the item texture.
    /// </summary>
    public void Update4WebPlayer()
    {
        var builder = m_builder;
        this.iconType = builder.iconType;
        if (builder.gunInfo != null && builder.gunInfo.isLimit)
        {
            limitIcon.SetActive(true);
        }
        else if (builder.equipInfo != null && builder.equipInfo.isLimit)
        {
            limitIcon.SetActive(true);
        }
        else
        {
            limitIcon.SetActive(false);
        }
        #region 稀有度
        if (builder.dictParams.ContainsKey("rank"))
        {
            rank = Convert.ToInt32(builder.dictParams["rank"]);
        }
        else if (iconType == IconType.人形)
            rank = builder.gunInfo.rank;
        else if (iconType == IconType.道具)
            rank = builder.itemInfo.rank;
        else if (iconType == IconType.装备)
            rank = (int)builder.equipInfo.rank;
        else if (iconType == IconType.家具)
            rank = builder.furnitureInfo.collection.rank > 5 ? 5 : builder.furnitureInfo.collection.rank;
        else if (iconType == IconType.礼物)
        {
            rank = builder.giftInfo.rank > 5 ? 5 : builder.giftInfo.rank;
        }
        if (iconType == IconType.人形 || iconType == IconType.装备 || iconType == IconType.礼物 || iconType == IconType.家具)
        {
            // Child i is active only when i < rank, so rank 3 shows the first three star children
            // and hides the rest.
            for (int i = 0; i < goStars.transform.childCount; i++)
            {
                goStars.transform.GetChild(i).gameObject.SetActive(i < rank);
            }
        }
        if (iconType == IconType.道具 && builder.dictParams.ContainsKey("showNum"))
        {
            Text txtNum = goNum.transform.GetChild(0).GetComponent<Text>();
            int value = Convert.ToInt32(builder.dictParams["num"]);
            txtNum.text = value.ToString();
            goNum.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 30 + 22 * value.ToString().Length);
        }
        imageRankBG.sprite = spriteRankBG[rank];
        if (builder.dictParams.ContainsKey("hidebg") && builder.dictParams["hidebg"].Equals("True"))
        {
            goRankBGParent.SetActive(false);
        }
        else
        {
            goRankBGParent.SetActive(true);
        }
        #endregion
        //icon
        if (iconType == IconType.道具 || iconType == IconType.装备)
        {
            imageIcon.GetComponent<RectMask2D>().enabled = false;
            Texture2D icotex;
            if (iconType == IconType.道具)
            {
                icotex = ResManager.GetObjectByPath("Pics/Icons/Item/" + builder.itemInfo.code, ".png") as Texture2D;
                imageIcon.sprite = Sprite.Create(icotex, new Rect(0, 0, icotex.width, icotex.height), new Vector2(icotex.width / 2, icotex.height / 2), 100f);
                imageIcon.SetNativeSize();

            }
            else
            {
                string equipicon = builder.equipInfo.code;
                icotex = ResManager.GetObjectByPath("Pics/Icons/Equip/" + equipicon, ".png") as Texture2D;
                Texture2D icotexAlpha = (Texture2D)ResManager.GetObjectByPath("Pics/Icons/Equip/" + equipicon + "_Alpha", ".png");
                mat.SetTexture("_AlphaTex", icotexAlpha);
                imageIcon.sprite = Sprite.Create(icotex, new Rect(0, 0, icotex.width, icotex.height), new Vector2(icotex.width / 2, icotex.height / 2), 100f);
                imageIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(128, 128);
            }
        }
        else if (iconType == IconType.人形)
        {
            imageIcon.enabled = false;
            imageIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
            imageIcon.GetComponent<RectMask2D>().enabled = true;
            // The callback is null here, so loading the portrait does not trigger this method
            // again.
            var cpc = CommonController.LoadSmallPic(builder.gunInfo, imageIcon.transform, Vector2.zero, 0, null);
            //越狱不可用
            if (cpc != null)
            {
                cpc.ShowTuJian();
                RectTransform rt = cpc.GetComponent<RectTransform>();
                rt.localScale = new Vector3(0.75f, 0.3f, 1);
                rt.anchoredPosition = new Vector2(0, 18);
            }
        }
        else if (iconType == IconType.家具)
        {
            imageIcon.enabled = true;
            imageIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(128, 128);
            imageIcon.GetComponent<RectMask2D>().enabled = true;
            CommonController.LoadImageIcon(imageIcon, builder.furnitureInfo.codePath, false);
            limitIcon.SetActive(false);
        }
        else if (iconType == IconType.礼物)
        {
            imageIcon.enabled = true;
            imageIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(128, 128);
            imageIcon.GetComponent<RectMask2D>().enabled = true;
            imageIconMask.enabled = true;
            imageIcon.transform.localScale *= 1.5f;
            imageIcon.transform.localPosition += new Vector3(1, -14, 0);
            CommonController.LoadImageIcon(imageIcon, builder.giftInfo.codePath, true);
            limitIcon.SetActive(false);
        }
        imageIcon.gameObject.SetActive(true);
        //是否拿到--选中
        if (builder.dictParams.ContainsKey("checked") && builder.dictParams["checked"] == "True")
        { }
        else
            Destroy(goChecked);

        //子文字说明
        if (builder.dictParams.ContainsKey("subText"))
        {
            textSub.text = builder.dictParams["subText"];
        }
        else if (textSub != null)
        {
            Destroy(textSub.gameObject);
        }
        //后面功能的参数
        if (builder.dictParams.ContainsKey("title"))
            strTitle = builder.dictParams["title"];
        else if (iconType == IconType.道具)
            strTitle = builder.itemInfo.name;
        else if (iconType == IconType.人形)
            strTitle = builder.gunInfo.name;
        else if (iconType == IconType.装备)
            strTitle = builder.equipInfo.name;
        else if (iconType == IconType.家具)
            strTitle = builder.furnitureInfo.name;
        else if (iconType == IconType.礼物)
            strTitle = builder.giftInfo.name;

        if (builder.dictParams.ContainsKey("type"))
            strType = builder.dictParams["type"];
        else
            strType = iconType.ToString();

        if (builder.dictParams.ContainsKey("introduction"))
            strIntroduction = builder.dictParams["introduction"];
        else if (iconType == IconType.道具)
            strIntroduction = builder.itemInfo.introduction;
        else if (iconType == IconType.人形)
            strIntroduction = string.Format("{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.星战术人形使用武器为_68) + "{1}。", (ChineseNumber)builder.gunInfo.rank, TextData.gunTypeName[ConfigData.language][(int)builder.gunInfo.type]);
        else if (iconType == IconType.装备)
            strIntroduction = builder.equipInfo.introduction;

        if (strTitle == null)
        {
            strTitle = string.Empty;
        }

        if (strType == null)
        {
            strType = string.Empty;
        }

        if (strIntroduction == null)
        {
            strIntroduction = string.Empty;
        }
    }
    /// <summary>
    /// Fluent builder: each setter returns the same instance. Setting a second object type
    /// overwrites iconType, so the last type setter called decides how the icon is drawn. The other
    /// type fields stay set but are not read for the other types.
    /// </summary>
    public class CommonIconControllerBuilder
    {
        internal IconType iconType;
        internal ItemInfo itemInfo;
        internal GunInfo gunInfo;
        internal EquipInfo equipInfo;
        internal FurnitureInfo furnitureInfo;
        internal GiftInfo giftInfo;
        /// <summary>
        /// All options are stored as strings under fixed keys that Init and Update4WebPlayer read
        /// back. Boolean options use bool.ToString(), which gives "True" or "False".
        /// </summary>
        internal Dictionary<string, string> dictParams;
        internal int tipOrder;
        /// <summary>
        /// 表格的前后位置
        /// </summary>
        public int order;
        public CommonIconControllerBuilder()
        {
            dictParams = new Dictionary<string, string>();
        }

        public CommonIconControllerBuilder SetOrder(int order)
        {
            this.order = order;
            return this;
        }

        /// <summary>
        /// 提示框的显示顺序
        /// </summary>
        public CommonIconControllerBuilder SetTipOrder(int order)
        {
            this.tipOrder = order;
            return this;
        }

        /// <summary>
        /// 道具
        /// </summary>
        public CommonIconControllerBuilder SetItem(ItemInfo itemInfo)
        {
            this.iconType = IconType.道具;
            this.itemInfo = itemInfo;

            return this;
        }

        /// <summary>
        /// 道具
        /// </summary>
        public CommonIconControllerBuilder SetItem(string itemCode)
        {
            this.iconType = IconType.道具;
            this.itemInfo = new ItemInfo();
            this.itemInfo.code = itemCode;

            return this;
        }

        /// <summary>
        /// 人形
        /// </summary>
        public CommonIconControllerBuilder SetGun(GunInfo gunInfo)
        {
            // A null gun is logged but still stored. Init later reads gunInfo.rank and
            // gunInfo.name for this type, unless "rank" and "title" are given.
            if(gunInfo == null)
            {
                NDebug.LogError("gunInfo为空");
            }
            this.iconType = IconType.人形;
            this.gunInfo = gunInfo;

            return this;
        }
        /// <summary>
        /// 装备
        /// </summary>
        public CommonIconControllerBuilder SetEquip(EquipInfo equipInfo)
        {
            this.iconType = IconType.装备;
            this.equipInfo = equipInfo;

            return this;
        }


        /// <summary>
        /// 家具
        /// </summary>
        public CommonIconControllerBuilder SetFurnitureInfo(FurnitureInfo furnitureInfo)
        {
            this.iconType = IconType.家具;
            this.furnitureInfo = furnitureInfo;
            return this;
        }


        /// <summary>
        /// 礼物
        /// </summary>
        public CommonIconControllerBuilder SetGiftInfo(GiftInfo giftInfo)
        {
            this.iconType = IconType.礼物;
            this.giftInfo = giftInfo;
            return this;
        }
        public CommonIconControllerBuilder SetGunLevel(int level)
        {
            AddOrSetValue("bgGunLevel", level.ToString());
            return this;
        }
        public CommonIconControllerBuilder SetGunAugment(int num)
        {
            AddOrSetValue("bgGunNum", num.ToString());
            return this;
        }
        public CommonIconControllerBuilder SetScrollect(float percent)
        {
            AddOrSetValue("percent", percent.ToString());
            return this;
        }

        public CommonIconControllerBuilder SetChecked(bool isChecked)
        {
            AddOrSetValue("checked", isChecked.ToString());
            return this;
        }

        public CommonIconControllerBuilder SetRank(int rank)
        {
            AddOrSetValue("rank", rank.ToString());
            return this;
        }
        public CommonIconControllerBuilder SetSubText(string text)
        {
            AddOrSetValue("subText", text);
            return this;
        }
        /// <summary>
        /// With showNum false, only the "showNum" flag is removed, and a stored "num" is left in
        /// place. That is harmless, because the icon reads "num" only while "showNum" exists.
        /// </summary>
        public CommonIconControllerBuilder SetItemNum(int num, bool showNum)
        {
            if (showNum)
            {
                AddOrSetValue("showNum", 1 + "");
                AddOrSetValue("num", num + "");
            }
            else if (dictParams.ContainsKey("showNum"))
            {
                dictParams.Remove("showNum");
            }
            return this;
        }

        public CommonIconControllerBuilder SetTitle(string text)
        {
            AddOrSetValue("title", text);
            return this;
        }
        public CommonIconControllerBuilder SetType(string text)
        {
            AddOrSetValue("type", text);
            return this;
        }
        public CommonIconControllerBuilder SetIntroduction(string text)
        {
            AddOrSetValue("introduction", text);
            return this;
        }
        /// <summary>
        /// 清空背景
        /// </summary>
        public CommonIconControllerBuilder SetHideBG(bool isHide)
        {
            AddOrSetValue("hidebg", isHide.ToString());
            return this;
        }
        /// <summary>
        /// 关闭提示
        /// </summary>
        public CommonIconControllerBuilder SetCloseTip(bool isClose)
        {
            AddOrSetValue("closetip", isClose.ToString());
            return this;
        }
        public CommonIconControllerBuilder SetHideLimit(bool isHide)
        {
            AddOrSetValue("hidelimit", isHide.ToString());
            return this;
        }

        /// <summary>
        /// Passes false for worldPositionStays, so the icon keeps the prefab's local layout under
        /// the new parent instead of its world position.
        /// </summary>
        public CommonIconController Build(Transform parent)
        {
            CommonIconController icon = this.Build().GetComponent<CommonIconController>();
            icon.transform.SetParent(parent,false);
            return icon;
        }

        /// <summary>
        /// Loads IconTemplate from Resources, initializes it with this builder, then clears
        /// itemInfo, gunInfo and dictParams. After Build, any parameter setter fails on the null
        /// dictionary, so each builder produces one icon. equipInfo, furnitureInfo and giftInfo are
        /// left in place.
        /// </summary>
        public GameObject Build()
        {
            GameObject go = Instantiate(Resources.Load("IconTemplate")) as GameObject;
            go.GetComponent<CommonIconController>().Init(this);
            //插入引用，再插入这个，Json buider报错
            this.itemInfo = null;
            this.gunInfo = null;
            this.dictParams = null;
            return go;
        }

        /// <summary>
        /// Overwrites an existing key instead of calling Add, which would throw on a duplicate key.
        /// Calling the same setter twice keeps the last value.
        /// </summary>
        private void AddOrSetValue(string k, string v)
        {
            if (dictParams.ContainsKey(k))
            {
                dictParams[k] = v;
            }
            else
            {
                dictParams.Add(k, v);
            }
        }
    }

    /// <summary>
    /// Init and Update4WebPlayer have no drawing branch for Custom or 成就. Those icons rely on
    /// dictParams for rank, title and introduction.
    /// </summary>
    public enum IconType
    {
        Custom,//自定义
        道具,
        人形,
        成就,
        装备,
        家具,
        礼物

    }

    #endregion

    /// <summary>
    /// Tooltip strings filled by Init and Update4WebPlayer and read by the isTipsOn setter. They
    /// are never null after Init.
    /// </summary>
    public string strTitle;
    public string strType;
    public string strIntroduction;

    /// <summary>
    /// Read only by Open, to choose the effect tint and sound.
    /// </summary>
    public int order;//位置，有些Icon会显示纯数字，不一定显示真正的id，所以加入数字表达前后位置

    public IconType iconType;
    /// <summary>
    /// Set only from the "closetip" parameter. Once it is true, pointer events and the tooltip are
    /// both blocked for this instance.
    /// </summary>
    bool closeTip;
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isTipsOn = true;
    }

    /// <summary>
    /// Clearing isTipsOn calls HideTips, even if this icon never opened the tooltip.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        isTipsOn = false;
    }

    /// <summary>
    /// Hides the tooltip when the icon is disabled or destroyed, so it does not stay on screen
    /// without the pointer exit event.
    /// </summary>
    private void OnDisable()
    {
        isTipsOn = false;
    }
}
