/*
 * Renders one build record in the log list and acts on clicks. A holder calls Init to attach the
 * label, copy the log's four costs and fill the view; UpdateInfo shows either the gun layout with
 * a portrait or the equipment layout with an icon. A click copies the costs into
 * FactoryResourceController's static fields for the matching build type and closes the log panel.
 * The collect button adds the record to the user's collection or removes it, with adding refused
 * at 50.
 */
using UnityEngine;
using UnityEngine.UI;

public class FactoryDevelopLogListLabelController : MonoBehaviour
{
    public Text textName;
    public Text textLevel;
    public Text textGunName;
    public Text textMp;
    public Text textAmmo;
    public Text textMre;
    public Text textPart;
    public Text textContract;
    public Text textCore;
    public Image imageCollected;
    public RectTransform rectRank;
    public Image imageType;
    public Sprite[] arrSpriteType;
    public Sprite[] arrSpriteEquipType;
    public DevelopType type;
    public Transform picHolder;

    public Transform equipHolder;

    public Transform gunHolder;

    /// <summary>
    /// Created on first use from the Unlit/UGUITexComplex shader, given fixed settings and assigned
    /// to imageEquipIcon; later reads reuse it. It is used only when an equipment icon has an alpha
    /// texture.
    /// </summary>
    Material mat;
    Material Mat
    {
        get
        {
            if(mat == null)
            {
                mat = new Material(Shader.Find("Unlit/UGUITexComplex"));
                mat.SetFloat("_Size", 1f);
                mat.SetFloat("_Move", 0f);
                mat.SetFloat("_ScalePic", 1f);
                mat.SetFloat("_OffsetPic", 0f);
                mat.SetFloat("_UseClip", 1f);
                imageEquipIcon.material = mat;
            }
            return mat;
        }
    }

    public Image imageEquipIcon;
    public Image imageRankIconBackground;
    public Image imageEquipIconBackground;
    public Image imageEquipType;
    public Text textEquipName;

    private CommonPicController pic;

    private FactoryDevelopLogListLabelHolderController holder;

    //中转参数
    private GunDevelopLog gunLog;
    private EquipDevelopLog equipLog;
    /// <summary>
    /// Costs copied in Init, used by OnClick to prefill the build screen.
    /// </summary>
    private int mp, ammo, mre, part;

    //初始化
    public void Init(FactoryDevelopLogListLabelHolderController holder, DevelopType type)
    {
        this.type = type;
        this.holder = holder;
        transform.SetParent(holder.transform, false);
        switch (type)
        {
            case DevelopType.Gun:
            case DevelopType.SpecialGun:
                gunLog = holder.gunLog;
                mp = gunLog.mp;
                ammo = gunLog.ammo;
                mre = gunLog.mre;
                part = gunLog.part;
                break;
            case DevelopType.Equipment:
                equipLog = holder.equipLog;
                mp = equipLog.mp;
                ammo = equipLog.ammo;
                mre = equipLog.mre;
                part = equipLog.part;
                break;
        }
        UpdateInfo();
    }

    /// <summary>
    /// SpecialGun also sets currentLevel to inputLevel - 1, so input level 2 selects index 1, and
    /// then updates the level buttons. The log panel is closed through the controller's Instance.
    /// </summary>
    public void OnClick()
    {
        switch (type)
        {
            case DevelopType.Gun:

                FactoryResourceController.costHumanMp = mp;
                FactoryResourceController.costHumanAmmo = ammo;
                FactoryResourceController.costHumanMre = mre;
                FactoryResourceController.costHumanPart = part;

                FactoryResourceController.Instance.ShowTextOnHumanOpen();
                break;
            case DevelopType.Equipment:


                FactoryResourceController.costEquipMp = mp;
                FactoryResourceController.costEquipAmmo = ammo;
                FactoryResourceController.costEquipMre = mre;
                FactoryResourceController.costEquipPart = part;

                FactoryResourceController.Instance.ShowTextOnEquipOpen();
                break;
            case DevelopType.SpecialGun:

                FactoryResourceController.costSpDevMp = mp;
                FactoryResourceController.costSpDevAmmo = ammo;
                FactoryResourceController.costSpDevMre = mre;
                FactoryResourceController.costSpDevPart = part;
                FactoryResourceController.currentLevel = gunLog.inputLevel - 1;
                FactoryResourceController.Instance.ShowTextOnSpcialOpen();
                FactoryResourceController.Instance.UpdateSPLevelButtonStatus();
                break;

        }
        FactoryDevelopLogController.Instance.transDevelopLog.gameObject.SetActive(false);
    }

    //更新显示信息
    public void UpdateInfo()
    {
        switch (type)
        {
            case DevelopType.Gun:
            case DevelopType.SpecialGun:
                picHolder.gameObject.SetActive(true);
                equipHolder.gameObject.SetActive(false);
                gunHolder.gameObject.SetActive(true);
                textName.text = gunLog.userName;
                textLevel.text = string.Format("LV.{0}", gunLog.userLevel.ToString());
                textGunName.text = gunLog.gunInfo.name;
                textMp.text = gunLog.mp.ToString();
                textAmmo.text = gunLog.ammo.ToString();
                textMre.text = gunLog.mre.ToString();
                textPart.text = gunLog.part.ToString();
                // Contract and core counts are filled only for SpecialGun.
                if (type == DevelopType.SpecialGun)
                {
                    textContract.text = gunLog.gunContract.ToString();
                    textCore.text = gunLog.core.ToString();
                }
                imageCollected.gameObject.SetActive(gunLog.isCollect);
                // The sprite index is the type value minus one: value 1 uses element 0.
                imageType.sprite = arrSpriteType[(int)gunLog.gunInfo.type - 1];
                // The rank bar is 28 wide per rank: rank 5 gives 140 by 40.
                rectRank.sizeDelta = new Vector2(28 * gunLog.gunInfo.rank, 40);
                imageType.color = ColorData.GunRankColor(gunLog.gunInfo.rank);
                // The previous portrait is destroyed before the new one loads, so reuse does not
                // stack portraits.
                if (pic)
                {
                    Destroy(pic.gameObject);
                }
                pic = CommonController.LoadSmallPic(gunLog.gunInfo, picHolder, Vector2.zero, 0, null);
                pic.SwitchDamaged(false);
                pic.GetComponent<RectTransform>().localScale = new Vector2(0.7f, 0.7f);
                pic.transform.localPosition = new Vector2(0, 70);
                break;
            case DevelopType.Equipment:
                // Reads the record straight from the holder.
                EquipDevelopLog equipLog = holder.equipLog;

                equipHolder.gameObject.SetActive(true);
                gunHolder.gameObject.SetActive(false);
                picHolder.gameObject.SetActive(false);

                // The icon and its optional alpha texture load by the equipment's code. When the
                // icon is missing, the previous sprite stays.
                Texture2D temp = (Texture2D)ResManager.GetObjectByPath("Pics/Icons/Equip/" + equipLog.equipInfo.code, ".png");
                if (temp != null)
                {
                    Texture2D aText = (Texture2D)ResManager.GetObjectByPath("Pics/Icons/Equip/" + equipLog.equipInfo.code + "_Alpha", ".png");
                    if (aText)
                    {
                        Mat.SetTexture("_AlphaTex", aText);
                    }
                    imageEquipIcon.sprite = Sprite.Create(temp, new Rect(0, 0, temp.width, temp.height), new Vector2(temp.width / 2, temp.height / 2));
                }
                imageEquipIconBackground.color = ColorData.EquipRankColor(equipLog.equipInfo.rank);
                imageEquipType.sprite = arrSpriteEquipType[(int)equipLog.equipInfo.type - 1];
                textName.text = equipLog.userName;
                textLevel.text = string.Format("LV.{0}", equipLog.userLevel.ToString());
                textMp.text = equipLog.mp.ToString();
                textAmmo.text = equipLog.ammo.ToString();
                textMre.text = equipLog.mre.ToString();
                textPart.text = equipLog.part.ToString();
                imageCollected.gameObject.SetActive(equipLog.isCollect);
                rectRank.sizeDelta = new Vector2(28 * (int)equipLog.equipInfo.rank, 40);
                textEquipName.text = equipLog.equipInfo.name;
                break;
        }

    }

    //点击收藏
    public void OnClickCollect()
    {
        switch (type)
        {
            case DevelopType.Gun:
            case DevelopType.SpecialGun:
                imageCollected.gameObject.SetActive(!gunLog.isCollect);
                if (gunLog.isCollect)
                {
                    gunLog.RequestDelCollect(() =>
                    {
                        FactoryDevelopLogController.Instance.CreateGunDevelopLogList(FactoryDevelopLogController.Instance.currentGunRank,
                            FactoryDevelopLogController.Instance.currentGunType, FactoryDevelopLogController.Instance.isGunCollect);

                    });
                }
                else
                {
                    if (GameData.userInfo.gunCollectCount >= 50)
                    {
                        CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.当前人形建造记录收藏数_59));
                        imageCollected.gameObject.SetActive(false);
                        return;
                    }
                    gunLog.RequestCollect();
                }
                break;
            case DevelopType.Equipment:
                imageCollected.gameObject.SetActive(!equipLog.isCollect);
                if (equipLog.isCollect)
                {
                    equipLog.RequestDelCollect(() =>
                    {
                        FactoryDevelopLogController.Instance.CreateEquipDevelopLogList(FactoryDevelopLogController.Instance.curretEquipRank,
                            FactoryDevelopLogController.Instance.isEquipCollect);
                    });

                }
                else
                {
                    if (GameData.userInfo.equipCollectCount >= 50)
                    {
                        CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.当前装备建造记录收藏数_60));
                        imageCollected.gameObject.SetActive(false);
                        return;
                    }
                    equipLog.RequestCollect();
                }
                break;
        }

    }
}
