/*
 * Fills one character label from a Gun: an empty or normal panel, name, level and experience bar,
 * life, ammo and ration bars, a small portrait, type icon, rank strip and colors, number badge,
 * point text, and bond or favor icons. UpdateInfo(Gun) does all of the work. The parameterless
 * overloads re-run it with the stored gun field, and one of them is handed to the portrait loader
 * as its callback. The gun and picController fields carry state between calls, so each update
 * first removes the previous portrait. When UISimulatorFormation.isExist is set, life shows as
 * full and ammo and rations show as dashes.
 */
using UnityEngine;
using DG.Tweening;
using GF.Battle;

/// <summary>
/// 人形 公用模块
/// </summary>
public class CommonCharacterLabelControler : _tBaseUIElement<CommonCharacterLabelControler>
{
    public UnityEngine.UI.Image imageNameFrame;

    public UnityEngine.UI.Image imageType;

    public Sprite[] arrSpriteNumber;

    public Sprite[] arrSpriteHighRankFrame;

    public Sprite[] arrSpriteType;

    public UnityEngine.UI.Image imageNumber;

    public UnityEngine.UI.Image imageHighRankFrame;

    public RectTransform transformRank;

    public UnityEngine.UI.Image showLove;

    public GameObject showWedding;

    public GameObject goNormal;

    public GameObject goEmpty;

    public UnityEngine.UI.Text textPoint;

    public UnityEngine.UI.Text textType;

    public UnityEngine.UI.Text textName;

    public UnityEngine.UI.Text textLevel;

    public UnityEngine.UI.Text textLIFE;

    public UnityEngine.UI.Image imageLIFE;

    public UnityEngine.UI.Text textAMMO;

    public UnityEngine.UI.Image imageAMMO;

    public UnityEngine.UI.Text textMRE;

    public UnityEngine.UI.Image imageMRE;

    public UnityEngine.UI.Image barExp;

    public GameObject objectStatus;

    public Gun gun;

    public CommonPicController picController;

    public Transform transformPicMask;

    public TweenPosition tweenPos1;

    public TweenPosition tweenPos2;

    public TweenPosition tweenPos3;

    public TweenFade tweenFade;


    public bool onlyMax;


    protected override void InitUIElements()
    {
    }

    /// <summary>
    /// Looked up on each access through uiHolder with an empty key.
    /// </summary>
    public ExButton button => uiHolder.GetUIElement<ExButton>(string.Empty);

    public virtual void UpdateInfo()
    {
        UpdateInfo(this.gun);
    }

    /// <summary>
    /// Passed to LoadSmallPic as its callback. When the loader invokes it, UpdateInfo runs again
    /// with the stored gun, which destroys this portrait and loads a new one.
    /// </summary>
    public void UpdateInfoCallbackHandler()
    {
        UpdateInfo(this.gun);
    }
    public virtual void UpdateInfo(Gun gun)
    {
        this.gun = gun;
        // Removing the old portrait first keeps repeated updates from stacking portraits under
        // transformPicMask.
        if (this.picController != null)
        {
            Utility.Destroy(picController.gameObject);

            this.picController = null;
        }
        // The gun field has already been set to null here, so later parameterless calls also show
        // the empty state.
        if (gun == null)
        {
            goNormal.SetActive(false);

            goEmpty.SetActive(true);

            return;
        }
        goNormal.SetActive(true);

        goEmpty.SetActive(false);

        objectStatus.SetActive(true);

        textName.text = gun.info.name;

        textLevel.text = gun.level.ToString();

        // Level 100 counts as the cap: the bar is full and orange instead of being computed from
        // experience.
        if (gun.level == 100)
        {
            barExp.fillAmount = 1f;

            barExp.color = ColorData.orange;

            textLevel.color = ColorData.orange;
        }
        else
        {
            barExp.fillAmount = GameData.GetExpBarFillAmount(gun.experience, gun.level, false);

            barExp.color = ColorData.green;

            textLevel.color = Color.white;
        }


        // In simulator formation, life is drawn as maxLife over maxLife with a fill of 1, whatever
        // the gun's current life is.
        if (UISimulatorFormation.isExist)
        {
            this.textLIFE.text = "<color=#d3e05c>" + gun.maxLife.ToString() + "</color>/" + gun.maxLife.ToString();

            this.imageLIFE.fillAmount = gun.maxLife / (float)gun.maxLife;
        }
        else
        {
            this.textLIFE.text = "<color=#d3e05c>" + gun.life.ToString() + "</color>/" + gun.maxLife.ToString();

            this.imageLIFE.fillAmount = gun.life / (float)gun.maxLife;
        }

        // The bar turns red only when it is not above 0.2: life 30 of 150 gives exactly 0.2, so it
        // is red.
        if (this.imageLIFE.fillAmount > 0.2)
        {
            this.imageLIFE.color = ColorData.green;
        }
        else
        {
            this.imageLIFE.color = Color.red;
        }
        // With onlyMax set, only the two texts change, to the max values. The ammo and ration bars
        // keep their previous fill and color.
        if (onlyMax)
        {
            this.textAMMO.text = gun.maxAmmo.ToString();

            this.textMRE.text = gun.maxMre.ToString();
        }
        else
        {
            if (UISimulatorFormation.isExist)
            {
                this.textAMMO.text = "<color=#d3e05c>--</color>/--";

                this.imageAMMO.fillAmount = 1f;
            }
            else
            {
                // The text uses fakeAmmo over maxAmmo, but the fill uses ammo divided by 5: ammo 3
                // gives 0.6, which is green.
                this.textAMMO.text = "<color=#d3e05c>" + gun.fakeAmmo.ToString() + "</color>/" + gun.maxAmmo.ToString();

                this.imageAMMO.fillAmount = gun.ammo / 5f;
            }

            if (this.imageAMMO.fillAmount > 0.2)
            {
                this.imageAMMO.color = ColorData.green;
            }
            else
            {
                this.imageAMMO.color = Color.red;
            }

            if (UISimulatorFormation.isExist)
            {
                this.textMRE.text = "<color=#d3e05c>--</color>/--";

                this.imageMRE.fillAmount = 1f;
            }
            else
            {
                this.textMRE.text = "<color=#d3e05c>" + gun.fakeMre.ToString() + "</color>/" + gun.maxMre.ToString();

                // Rations fill as mre divided by 10: mre 2 gives 0.2, which is red because it is
                // not above the threshold.
                this.imageMRE.fillAmount = gun.mre / 10f;
            }

            if (this.imageMRE.fillAmount > 0.2)
            {
                this.imageMRE.color = ColorData.green;
            }
            else
            {
                this.imageMRE.color = Color.red;
            }
        }


        // The returned controller is stored so that the next update can destroy it.
        this.picController = CommonController.LoadSmallPic(gun, transformPicMask, new Vector2(0, 0),
            UpdateInfoCallbackHandler);

        Data.SetTextGunType(gun.info.type, this.textType);

        // Type value 1 maps to arrSpriteType[0], so the sprite array must follow the type order.
        this.imageType.sprite = this.arrSpriteType[(int)(gun.info.type) - 1];

        // Each rank adds 27 units of width: rank 5 gives a 135 by 28 strip.
        this.transformRank.sizeDelta = new Vector2(27 * gun.info.rank, 28);

        // Enabled before the switch so that ranks 4 to 6 show it with sprites 0 to 2, while ranks
        // 2 and 3 hide it. Any other rank keeps the frame and its previous sprite, and leaves
        // baseColor as new Color(), which is transparent black.
        imageHighRankFrame.gameObject.SetActive(true);
        
        Color baseColor = new Color();

        switch (gun.info.rank)
        {
            case 2:
                imageHighRankFrame.gameObject.SetActive(false);
                baseColor = Color.white;
                break;

            case 3:// "6FDDCB"
                imageHighRankFrame.gameObject.SetActive(false);
                baseColor = new Color32(111, 221, 203, 255);
                break;

            case 4:// "D2E05C"
                imageHighRankFrame.sprite = this.arrSpriteHighRankFrame[0];
                baseColor = new Color32(210, 224, 92, 255);
                break;

            case 5:
                imageHighRankFrame.sprite = this.arrSpriteHighRankFrame[1];
                baseColor = new Color32(255, 180, 0, 255);
                break;

            case 6:
                imageHighRankFrame.sprite = this.arrSpriteHighRankFrame[2];
                baseColor = new Color32(255, 79, 0, 255);
                break;

       
        }
        imageNameFrame.color = baseColor;
        imageType.color = baseColor;
        imageNumber.gameObject.SetActive(true);
        // Number 1 hides the badge. Number n of 2 or more uses arrSpriteNumber[n-2], so 3 uses
        // index 1.
        switch (gun.number)
        {
            case 1:
            imageNumber.gameObject.SetActive(false);
            break;
            default:
            imageNumber.sprite = this.arrSpriteNumber[gun.number - 2];
            break;
        }
        if (this.textPoint != null)
        {

            // The same arguments as in UpdatePoint, with the simulator subtype chosen when
            // simulator formation exists.
            textPoint.text = gun.GetPoint(true, true, false,
                UISimulatorFormation.isExist ? SubGunType.SimulatorFormation : SubGunType.None).ToString();
        }

        // Both icons are hidden before deciding, so a gun that no longer qualifies loses them on
        // refresh.
        if (showLove)
        {
            showLove.gameObject.SetActive(false);
        }

        if (showWedding)
        {
            showWedding.gameObject.SetActive(false);
        }


        // soulBond takes precedence: the heart shows only for guns without it whose favor is at or
        // above currentMaxFavor.
        if (gun.soulBond)
        {
            ShowWedding(false);
        }
        else if (gun.favor >= gun.currentMaxFavor)
        {
            ShowLove();
        }
    }

    public void ShowLove()
    {
        //初始化没有访问，这里就return
        if (showLove == null) return;

        showLove.gameObject.SetActive(true);
        // The child is reset to its local origin before the tweens start.
        showLove.transform.GetChild(0).localPosition = Vector3.zero;

        // The heart turns from a 90 degree Y rotation back to zero.
        UITweenManager.PlayRotationTween(showLove.transform, new Vector3(0, 90, 0), Vector3.zero, 1, 0.25f,null,Ease.Linear);

        // Killing the child's tween first keeps repeated ShowLove calls from running overlapping
        // scale tweens.
        UITweenManager.KillTween(showLove.transform.GetChild(0));
        // Runs after the scale-in and pulses the heart between scale 1 and 1.24.
        TweenCallback onComplete = (() =>
        {
            UITweenManager.PlayScalePingPangTween(showLove.transform.GetChild(0),Vector3.one, new Vector3(1.24f, 1.24f, 1f), 0.5f);
        });
        //爱心放大的长
        UITweenManager.PlayScaleTween(showLove.transform.GetChild(0), Vector3.zero, Vector3.one, 0.25f,1.25f, onComplete, Ease.Linear);
    }

    public void ShowWedding(bool jianbian=false)
    {
        if (showWedding == null) return;
        
        showWedding.gameObject.SetActive(true);

        // The wedding icon is reset to a fixed 59 by 74 size on each call.
        showWedding.GetComponent<RectTransform>().sizeDelta = new Vector2(59, 74);
    }

    public void UpdatePoint()
    {
        // Refreshes only the point text. The gun field must already be set.
        textPoint.text = gun.GetPoint(true, true, false,
                UISimulatorFormation.isExist ? SubGunType.SimulatorFormation : SubGunType.None).ToString();
    }
}
