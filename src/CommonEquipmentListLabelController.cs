/*
 * Renders one equipment entry, either in the scrolling equipment list or on the research screen,
 * and turns taps on it into list actions. A holder calls Init(holder), which copies the list
 * controller and the equipment from it, rebuilds the selection frame from the list's checked set,
 * parents the label under the holder and calls UpdateInfo. The research overloads only set equip
 * and an optional callback, so parentController and holder stay as they were, which is null on a
 * label that Init(holder) never touched. UpdateInfo fills the visuals and sets canClick through
 * the status switch and ShowBlackMask, and OnPointerClick checks canClick together with the list
 * singleton's flags.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CommonEquipmentListLabelController : MonoBehaviour
{
    /// <summary>
    /// 图标
    /// </summary>
    public Sprite[] arrImageType;
    /// <summary>
    /// 梯度背景图
    /// </summary>
    public Sprite[] arrImageRankBackground;
    /// <summary>
    /// 梯度背景框
    /// </summary>
    public Image picBackground;
    /// <summary>
    /// 星级
    /// </summary>
    public RectTransform rankRectTransform;
    /// <summary>
    /// 上锁
    /// </summary>
    public Image imageLock;
    /// <summary>
    /// 禁止标志
    /// </summary>
    public Image imageBan;
    /// <summary>
    /// 图标
    /// </summary>
    public Image imageType;
    /// <summary>
    /// 装备图像
    /// </summary>
    public Image imageEquip;
    /// <summary>
    /// 自身装备的枪械图像
    /// </summary>
    public Image imageEquipInGun;
    /// <summary>
    /// 正常显示
    /// </summary>
    public GameObject goNormal;
    /// <summary>
    /// 选中框
    /// </summary>
    public GameObject goSelectFrame;
    /// <summary>
    /// 枪械名称
    /// </summary>
    public Text textName;
    /// <summary>
    /// 分类
    /// </summary>
    public Text textType;
    /// <summary>
    /// 枪械描述
    /// </summary>
    public Text textDescription;
    /// <summary>
    /// 装备者提示
    /// </summary>
    public Text textEquipInGun;
    /// <summary>
    /// 消耗提示信息
    /// </summary>
    public Text textBan;
    /// <summary>
    /// 装备信息
    /// </summary>
    public Equip equip;
    /// <summary>
    /// 父级
    /// </summary>
    [HideInInspector]
    public CommonEquipmentListController parentController;
    /// <summary>
    /// 上级
    /// </summary>
    private CommonEquipmentListLabelHolderController holder;
    /// <summary>
    /// 是否选中
    /// </summary>
    public bool isSelected;

    /// <summary>
    /// 属性满标识
    /// </summary>
    public GameObject goPropertyMax;
    /// <summary>
    /// 强化等级
    /// </summary>
    public Text textLevel;

    public bool canClick = true;

    public Action researchEquipmentLabelCallback;
    //shader
    private Material mat;
    public void Init(CommonEquipmentListLabelHolderController holder)
    {
        parentController = holder.parentController;
        equip = holder.equip;
        this.holder = holder;
        isSelected = false;

        //如果是分解装备或者强化材料，根据已选列表设置选中状态
        if (holder.parentController.listType == EquipListType.Retire || holder.parentController.listType == EquipListType.StrengthenFeed)
        {
            // The selection is read back from the list's checked set on every Init, so a pooled
            // label that is handed to another holder shows that holder's state and not the state
            // of its previous equipment.
            isSelected = holder.parentController.listCheckedEquip.Contains(equip);
            goSelectFrame.SetActive(isSelected);
        }
        else
        {
            // Other list types have no multi-selection, so the label always starts with its frame
            // hidden.
            goSelectFrame.SetActive(isSelected);
        }
        // worldPositionStays is false, so the label keeps its prefab-local layout and sits at the
        // holder's position.
        this.transform.SetParent(holder.transform, false);
        UpdateInfo();
    }

    /// <summary>
    /// 研究界面的Init
    /// </summary>
    /// <param name="equip"></param>
    public void Init(Equip equip)
    {
        this.equip = equip;
        UpdateInfo();
    }

    public void Init(Equip equip,Action callback)
    {
        this.equip = equip;
        this.researchEquipmentLabelCallback = callback;
        UpdateInfo();
    }

    private Material Mat
    {
        get
        {
            if (mat == null)
            {
                // The material is created once per label on first read and then reused; every
                // later icon only swaps _AlphaTex on it.
                mat = new Material(Shader.Find("Unlit/UGUITexComplex"));
                mat.SetFloat("_Size", 1f);
                mat.SetFloat("_Move", 0F);
                mat.SetFloat("_ScalePic", 1f);
                mat.SetFloat("_OffsetPic", 0f);
                // Reading Mat here re-enters the getter, which finds mat already set and returns
                // it, so the image gets this label's own material.
                imageEquip.material = Mat;
            }
            return mat;
        }
    }

    #region 更新显示
    public void UpdateInfo()
    {
        if (equip == null)
        {
            goNormal.SetActive(false);
            return;
        }
        //图像
        string strPicName = equip.info.code;

        // Icons are looked up by equipment code. When the main texture is not found, the sprite
        // and the material are left as they were.
        Texture2D texture2D = ResManager.GetObjectByPath<Texture2D>("Pics/Icons/Equip/" + strPicName, ".png");
        if (texture2D != null)
        {
            Texture2D alphaTexture2D = ResManager.GetObjectByPath<Texture2D>("Pics/Icons/Equip/" + strPicName + "_Alpha", ".png");
            if (alphaTexture2D)
            {
                Mat.SetTexture("_AlphaTex", alphaTexture2D);
            }
            else
            {
                NDebug.LogError("Alpha贴图未找到", string.Empty);
            }

            // The alpha texture is applied through the material, while the sprite is built from
            // the colour texture at its full size.
            imageEquip.sprite = UnityEngine.Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height),
                new Vector2(texture2D.width / 2, texture2D.height / 2));
        }

        //梯度背景
        //梯度颜色
        picBackground.sprite = arrImageRankBackground[( int ) equip.info.rank - 2];
        goNormal.SetActive(true);
        //枪械名称
        textName.text = equip.info.name;
        // The star strip is 27 units wide per rank with its height kept, so a rank of 5 gives a
        // width of 135.
        rankRectTransform.sizeDelta = new Vector2(27* (int)equip.info.rank, rankRectTransform.rect.height);
        //枪械描述
        textDescription.text = equip.descriptionWithLevelBouns;
        //枪械图标
        imageType.sprite = arrImageType[( int ) equip.info.type - 1];
        //类型
        textType.text = string.Format("{0}/{1}", Ratio.arrEquipCategoryName[(int)equip.info.category], TextData.arrEquipTypeName[(int)equip.info.type]);
        //装备稀有度对应的颜色值
        Color texColor = new Color();
        // The same rank colour tints both the type icon and the name.
        texColor = ColorData.EquipRankColor(equip.info.rank);
        //枪械的图标色值
        imageType.color = texColor;
        //枪械的名字颜色
        textName.color = texColor;

        //申请锁定
        if (holder != null)
        {
            // Lock state comes from the holder, which copied equip.isLocked in its own Init, so
            // toggles made in lock mode survive label recycling.
            imageLock.gameObject.SetActive(holder.isLocked);
        }
        else
        {
            // Research labels have no holder, so they never show a lock.
            imageLock.gameObject.SetActive(false);
        }

        //装备小黑幕
        imageBan.gameObject.SetActive(false);

        //装备其他人的枪械
        imageEquipInGun.gameObject.SetActive(false);
        // The status cases run only inside the list. Research labels skip them, so canClick keeps
        // whatever value it already had.
        if (parentController != null)
        {
            switch (equip.currentSortStatus)
            {
                // Equipped on a gun that is not in combat: only the owner badge is shown and the
                // entry stays clickable.
                case EquipSortStatus.EquipInGun:
                    imageEquipInGun.gameObject.SetActive(true);
                    textEquipInGun.text = string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIP.已装备于_21) + "\n{0}\nLV.{1}",
                        equip.gun.info.name, equip.gun.level);
                    canClick = true;
                    break;
                // The owning gun is in combat, so the entry is masked with the owner text plus a
                // combat note and made unclickable.
                case EquipSortStatus.EquipInMissionGun:
                    ShowBlackMask
                        (string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIP.已装备于_21) + "\n{0}\nLV.{1}\n(" + Data.GetLang(LanguageConfig.ELANS_TYPE_SEPCIALOPS.作战中_2) + ")",
                        equip.gun.info.name, equip.gun.level)
                        , false);
                    break;
                case EquipSortStatus.LevelLimit:
                    // The required level is read from Ratio.arrEquipLevelRankLimit indexed by the
                    // equipment's rank.
                    ShowBlackMask(string.Format("{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIP.级后可以装备_22), Ratio.arrEquipLevelRankLimit[(int) equip.info.rank]), false);
                    break;
                case EquipSortStatus.SameType:
                    ShowBlackMask(Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIP.已装备相同种类_23), false);
                    break;
                case EquipSortStatus.CanNotEquip:
                    // Empty tips switch ShowBlackMask into dimmed-description mode instead of
                    // showing a ban message.
                    ShowBlackMask(string.Empty, false);
                    break;
                default:
                    // Resetting canClick here matters for a recycled label that was blocked for
                    // its previous equipment.
                    imageBan.gameObject.SetActive(false);
                    canClick = true;
                    break;
            }
        }

        // This runs after the switch because the CanNotEquip branch splits the description on '$'
        // first and needs the markers intact.
        textDescription.text = textDescription.text.Replace("$", "\n");


        ShowPropertyMax();
        ShowStrengthenLevel();
    }

    /// <summary>
    /// 是否能点击并且提示语
    /// </summary>
    /// <param name="tips"></param>
    /// <param name="canClick"></param>
    public void ShowBlackMask(string tips, bool canClick)
    {
        // The mask is shown in both modes. Only the sibling order and the text differ.
        imageBan.gameObject.SetActive(true);
        //没有提示说明是黑膜
        if (tips == string.Empty)
        {
            //黑膜
            textDescription.transform.SetAsLastSibling();
            // The first part is dimmed grey and the second is red, each followed by a line break,
            // and any later parts are dropped; "A$B$C" becomes grey A, then red B.
            var temp = textDescription.text.Split('$');

            textDescription.text = string.Empty;

            // Reads only the first two '$'-separated parts; a description with no '$' leaves temp
            // with one element, so only that part is shown.
            for (int i = 0; i < 2 && i < temp.Length; i++)
            {
                if (i == 1)
                {
                    temp[i] = string.Format("<color=#EE3718FF>{0}</color>", temp[i]);
                }
                else
                {
                    temp[i] = string.Format("<color=#48484882>{0}</color>", temp[i]);
                }

                textDescription.text += temp[i] + "\n";
            }
        }
        else
        {
            // With a message, the ban image and its text are drawn above the rest of the label.
            imageBan.transform.SetAsLastSibling();
        }

        textBan.text = tips;
        this.canClick = canClick;
    }

    #endregion

    /// <summary>
    /// 属性满标识
    /// </summary>
    public void ShowPropertyMax()
    {
        // This element is optional, so prefabs without it skip the check.
        if (goPropertyMax == null)
        {
            return;
        }
        if (equip.CheckPropertyAllMax())
        {
            goPropertyMax.SetActive(true);
        }
        else
        {
            goPropertyMax.SetActive(false);
        }
    }

    /// <summary>
    /// 显示强化等级
    /// </summary>
    public void ShowStrengthenLevel()
    {
        // A level of zero or below hides the whole frame around textLevel. A level of 3 shows
        // "+3".
        if (equip.equip_level <= 0)
        {
            // 隐藏等级框
            if (textLevel != null)
            {
                textLevel.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            // 显示等级框
            if (textLevel != null)
            {
                textLevel.transform.parent.gameObject.SetActive(true);
                textLevel.text = "+" + equip.equip_level;
            }
        }
    }

    /// <summary>
    /// 隐藏描述
    /// </summary>
    public void HideDescription()
    {
        textDescription.gameObject.SetActive(false);
    }

    /// <summary>
    /// The checks run in a fixed order: research callback, animation guard, clickability, lock
    /// mode, the feed cap, and only then the selection.
    /// </summary>
    public void OnPointerClick()
    {
        //研究界面
        if (parentController == null)
        {
            // Research labels have no list, so a tap only runs the callback, if one is set.
            if(researchEquipmentLabelCallback != null)
                researchEquipmentLabelCallback();
            return;
        }

        //如果已经有动画在播放, 禁止点击
        if (CommonEquipmentListController.instance.isChangePanelActiveTrue)
            return;

        //装备无法点击
        if (!canClick && !CommonEquipmentListController.instance.lockingInterface)
            return;

        //设置锁定态
        if (CommonEquipmentListController.instance.lockingInterface)
        {
            // In lock mode, blocked entries can still be toggled. The flag is stored on the
            // holder, not the label, so it persists while rows scroll.
            holder.isLocked = !holder.isLocked;
            imageLock.gameObject.SetActive(holder.isLocked);
            return;
        }

        //如果数量太多
        if (parentController.listType == EquipListType.StrengthenFeed && !isSelected &&
            parentController.listCheckedEquip.Count >= 50)
        {
            // The cap of 50 applies only to new selections; an already selected entry can still be
            // deselected.
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIP.当前选择装备数已达强化_37) +" (50)");
            return;
        }

        CommonAudioController.PlayUI(AudioUI.UI_selete);

        // The list is notified before the local flag flips. The frame state here mirrors the
        // list's checked set, which Init reads back on reuse.
        parentController.OnClickItem(equip);

        if (parentController.listType == EquipListType.Retire || parentController.listType == EquipListType.StrengthenFeed)
        {
            isSelected = !isSelected;
            goSelectFrame.SetActive(isSelected);
        }
    }
}
