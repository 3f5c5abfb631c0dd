/*
 * Represents one numbered build slot on the development screen, which holds a regular item and a
 * special item. The gun overload of Init sets up both items, while the equipment overload sets up
 * only the regular item and hides the special one. Each overload stores only its own controller,
 * and OnClickButton sends clicks to the controller that matches the stored type. SetImageWithType
 * uses the type's integer value as an index to choose the icon, slot background and building
 * sprites.
 */
using GF.Battle;
using UnityEngine;
using UnityEngine.UI;

public class DevelopUnlockedSlotController : MonoBehaviour
{
    public DevelopController developController;
    public DevelopEquipmentController developEquipmentController;
    public UnityEngine.UI.Text textId;

    public int id;

    public Sprite[] arrDevelopTypeSprite;
    public Sprite[] arrDevelopBuildSlotBackground;
    public Sprite[] arrDevelopBuilding;

    public Image imageDevelopIcon;   //枪or装备logo

    public DevelopItemController developItemIOP; //枪or装备网格
    public DevelopItemController developItem16;    //枪16

    public DevelopType type;  //类型

    public Image imageBuildSlot;   //背景图版
    public Image imageBuilding;  //背景图像

    private bool canSpDevUnlock;

    

    public void Init(int id, DevelopController developController, DevelopType type, bool canSpDevUnlock)
    {
        this.type = type;
        this.canSpDevUnlock = canSpDevUnlock;

        this.developController = developController;
        this.id = id;
        // Zero-pads single digits: '0' plus the string of id gives a string, so id 3 shows "03"
        // and id 12 shows "12".
        string text = id < 10 ? '0' + id.ToString() : id.ToString();
        textId.text = text;
        // Slot n owns item indices 2n-1 and 2n, so slot 1 maps to items 1 and 2, and slot 3 to
        // items 5 and 6. The regular item always gets false, and only the special item gets
        // canSpDevUnlock.
        developItemIOP.Init(id * 2 - 1, DevelopType.Gun, false);
        developItem16.Init(id * 2, DevelopType.SpecialGun, canSpDevUnlock);

        SetImageWithType(type);
    }

    /// <summary>
    /// 初始化（装备专用）
    /// </summary>
    /// <param name="id"></param>
    /// <param name="developEquipmentController"></param>
    /// <param name="type"></param>
    public void Init(int id, DevelopEquipmentController developEquipmentController, DevelopType type)
    {
        this.type = type;

        this.developEquipmentController = developEquipmentController;
        this.id = id;
        string text = id < 10 ? '0' + id.ToString() : id.ToString();
        textId.text = text;
        // The equipment slot keeps index 2n-1 but passes the slot's own type instead of Gun.
        developItemIOP.Init(id * 2 - 1, type, false);
        developItem16.gameObject.SetActive(false);
        //装备只需要1槽位
        SetImageWithType(type);
    }

    public void OnClickButton(bool is16)
    {
        if (is16)
        {
            // The special item goes through three checks in order: the feature switch, then
            // canSpDevUnlock, and otherwise a locked message.
            if (!GameFunctionSwitch.GetGameFuctionOpen(GameFunctionSwitch.GameFunction.SpecialDevelop))
            {
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.该功能尚未开放_250));
            }
            else if (canSpDevUnlock)
            {
                // An item that already has a developAction opens directly. An idle item first
                // shows a confirmation box, and OnClickItem runs only on confirm.
                if (developItem16.developAction != null)
                {
                    developController.OnClickItem(developItem16);
                }
                else
                {
                    CommonController.SpecialDevelopConfirmBox(() =>
                    {
                        developController.OnClickItem(developItem16);
                    }, null);
                }
            }
            else
            {
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.需获得枚金星勋章后方可_12));
            }
        }
        else
        {
            // Regular clicks use the controller that matches type. Any other type, SpecialGun
            // included, does nothing here.
            switch (this.type)
            {
                case DevelopType.Gun:
                    this.developController.OnClickItem(this.developItemIOP);
                    break;
                case DevelopType.Equipment:
                    this.developEquipmentController.OnClickItem(this.developItemIOP);
                    break;
            }
        }
    }

    /// <summary>
    /// 设置对应的贴图
    /// </summary>
    /// <param name="type"></param>
    private void SetImageWithType(DevelopType type)
    {
        // The sprite arrays are indexed by the enum's integer value, so each array needs an entry
        // at every non-special type's index. For SpecialGun only the slot background changes, and
        // it uses element 0.
        if (type != DevelopType.SpecialGun)
        {
            //logo贴图 背景贴图 整体贴图
            imageDevelopIcon.sprite = arrDevelopTypeSprite[(int)type];
            imageBuildSlot.sprite = arrDevelopBuildSlotBackground[(int)type];
            imageBuilding.sprite = arrDevelopBuilding[(int)type];
        }
        else
        {
            imageBuildSlot.sprite = arrDevelopBuildSlotBackground[0];
        }
    }
}
