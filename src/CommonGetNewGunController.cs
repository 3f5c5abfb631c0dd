/*
 * Drives the popup that presents a newly obtained gun. InitGunInfo fills in the name, stars, rank
 * tint, type label and dialogue text, and loads two copies of the large picture, one of them
 * tinted black. The other public methods switch parts of the popup on in stages: block tint
 * changes, the light sweep, the silhouette reveal and the dialogue. They can be called by name, as
 * Invoke does for Showdialoguetext. Close serves two taps: if CanClose has not run yet, the first
 * tap jumps straight to the final state, and the next tap runs the stored callback and destroys
 * the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GF;
using GF.Battle;

public class CommonGetNewGunController : MonoBehaviour
{
    public Text textUnitName;
    public Text textUnitNameE;
    public Text textUnitIntroduce;
    public Image[] spriteStar;
    public GameObject objDialogue;
    public Text textDialogueName;
    public Text textDialogue;
    public TweenText textDialogueShow;
    public Image RankColor;
    public GameObject Info;
    //扫光
    public GameObject goLight;
    public TweenRotate textlight1R;
    public TweenScale textlight1S;
    public TweenFade textlight1F;
    public TweenScale textlight2S;
    public TweenFade textlight2F;
    public TweenScale textlight3S;
    public TweenFade textlight3F;
    //黑底
    public GameObject objStar1;
    public Image imageRank;
    public Sprite[] spriteRank;
    public GameObject objStar2;
    public GameObject imageNew;

    //星光
    public GameObject objStarlight;

    public TweenColor BlockColor;

    public Transform picHolder;
    public Transform picBlackHolder;
    public Transform picFack;
    public CommonPicController BlackPIC;

    public Animator animatorControl;

    public Animator animatorCircleController;

    public Button MainButton;
    /// <summary>
    /// Set by CanClose or by the first Close tap; it decides whether Close skips ahead or really
    /// closes.
    /// </summary>
    bool boolCanClose;

    GunInfo guninfo;
    /// <summary>
    /// Kept so InitGunInfoCallBackHandler can rebuild the display with the same gun.
    /// </summary>
    GF.Battle.Gun m_gun;

    /// <summary>
    /// Callback that the closing tap of Close runs once and then clears.
    /// </summary>
    public System.Action action;

    private bool m_isLoaded;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Reads m_gun and action, so it needs an earlier InitGunInfo call; before that m_gun is null
    /// and gun.info throws NullReferenceException.
    /// </summary>
    public void InitGunInfoCallBackHandler()
    {
        InitGunInfo(m_gun, action);
    }
    public void InitGunInfo(GF.Battle.Gun gun, System.Action action = null)
    {
        m_gun = gun;
        guninfo = gun.info;

        // A null argument leaves any earlier callback in place, so a re-run through
        // InitGunInfoCallBackHandler keeps it.
        if (action != null)
        {
            this.action = action;
        }

        
        // The picture is loaded twice. The copy under picBlackHolder is kept in BlackPIC and
        // tinted fully black as a silhouette, and Blocktonone or Close later makes it
        // half-transparent black. The copy under picHolder is the coloured image.
        BlackPIC = CommonController.LoadBigPic(gun, picBlackHolder, 0);
        BlackPIC.imagePic.color = Color.black;

         CommonController.LoadBigPic(gun, picHolder, 0);

        int rank = guninfo.rank;
        // Turns on the first rank stars: rank 3 activates spriteStar[0..2] and hides [3] and [4].
        // spriteStar needs at least five entries; rank 0 or below shows none, and rank above 5
        // shows all five.
        for (int i = 0; i < 5; i++)
        {
            if (i <= rank - 1)
            {
                spriteStar[i].gameObject.SetActive(true);
            }
            else
            { spriteStar[i].gameObject.SetActive(false); }

        }

        // Ranks 2 to 5 each set a tint on RankColor and pick spriteRank[rank - 2]; rank 1 and any
        // other value leave both as they were.
        switch (rank)
        {
            case 1: break;
            case 2:
                RankColor.color = new Color(0.43f, 1f, 0.71f, 0.52f);
                imageRank.sprite = spriteRank[0];
                break;
            case 3:
                RankColor.color = new Color(0.227f, 0.71f, 1, 0.518f);
                imageRank.sprite = spriteRank[1];
                break;
            case 4:
                RankColor.color = new Color(0.376f, 0.741f, 0.216f, 0.529f);
                imageRank.sprite = spriteRank[2];
                break;
            case 5:
                RankColor.color = new Color(0.941f, 0.667f, 0.098f, 0.502f);
                imageRank.sprite = spriteRank[3];
                break;
        }

        textDialogueName.text = guninfo.name;
        textDialogue.text = guninfo.dialogue;
        // The typing tween gets the same dialogue text, which Showdialoguetext plays later.
        textDialogueShow.ToString = textDialogue.text;

		textUnitName.text = guninfo.name;

        // The label ends with a full-width colon, and the switch below appends the localized gun
        // type; a type outside the listed cases leaves only the label and colon.
        textUnitNameE.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.枪种_194) + "：";//枪种

        textUnitIntroduce.text = guninfo.enIntroduce;
        switch (gun.info.type)
        {
            case GunType.handgun: textUnitNameE.text += Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.手枪_112); break;
            case GunType.assaultRifle: textUnitNameE.text += Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.突击步枪_115); break;
            case GunType.sniperRifle: textUnitNameE.text += Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.步枪_114); break;
            case GunType.submachinegun: textUnitNameE.text += Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.冲锋枪_113); break;
            case GunType.machinegun: textUnitNameE.text += Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.机枪_116); break;
            case GunType.shotgun: textUnitNameE.text += Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.霰弹枪_30); break;
            case GunType.grenadeLauncher: textUnitNameE.text += Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.火箭筒_195); break;
            default: break;
        }

    }
    //展示对话框
    public void Showdialogue()
    {
        objDialogue.SetActive(true);
        transform.Find("ShareButton").gameObject.SetActive(true);
    }
    //展示对话框文字
    public void Showdialoguetext()
    {
        CommonAudioController.PlayCharacterVoice(guninfo.code, VoiceType._GAIN_, true);
        objDialogue.SetActive(true);
        transform.Find("ShareButton").gameObject.SetActive(true);
        textDialogueShow.Play();

        // The NEW marker shows only while the user's collection dictionary has no entry for this
        // gun's id.
        imageNew.SetActive(!GameData.userInfo.dctGunCollect.ContainsKey(guninfo.id));
       
    }

    //弹窗变黑
    public void BlocktoBlack()
    {
        // BlocktoBlack, Blocktowhite and Blocktonone retarget the same TweenColor, so a later call
        // replaces the target and duration of an earlier one.
        BlockColor.to = new Color(0, 0, 0, 0.8f);
        BlockColor.duration = 0.1f;
        BlockColor.Play();
    }
    //弹窗变白
    public void Blocktowhite()
    {
        BlockColor.to = new Color(1, 1, 1, 1);
        BlockColor.duration = 0.3f;
        BlockColor.Play();
    }

    //弹窗可以关掉
    public void CanClose()
    {
        boolCanClose = true;
    }
    //弹窗消失
    public void Blocktonone()
    {
        //打开星光
        objStarlight.SetActive(true);

        BlockColor.to = new Color(1, 1, 1, 0);
        BlockColor.duration = 0.3f;
        BlockColor.Play();
        //黑白图打开
        picBlackHolder.gameObject.SetActive(true);
        picHolder.gameObject.SetActive(true);
        objStar1.SetActive(true);
        objStar2.SetActive(false);
        picFack.gameObject.SetActive(false);
        if (BlackPIC != null)
        {
            BlackPIC.imagePic.color = new Color(0, 0, 0, 0.5f);
        }
        //星级打开
        Info.SetActive(true);

        RankColor.gameObject.SetActive(true);
    }

    //扫光
    public void ShowLight()
    {
        // Starts the six scale and fade sweep tweens together; textlight1R is not played here.
        goLight.SetActive(true);
        textlight1S.Play();
        textlight1F.Play();
        textlight2S.Play();
        textlight2F.Play();
        textlight3S.Play();
        textlight3F.Play();
		CommonAudioController.PlayUI (AudioUI.UI_GetCard);
    }

    public void Close()
    {
        // Closing tap: invokes and clears the callback so it cannot fire twice, calls
        // GameData.DequeuePerformance, then destroys the popup.
        if (boolCanClose)
        {
			CommonAudioController.PlayUI (AudioUI.UI_battle);
            if (action != null)
            {
                action();
                action = null;
            }
            GameData.DequeuePerformance();
            Utility.Destroy(gameObject);
        }
        else
        {

            // Skip tap: stops the animator, finishes every running DOTween tween and sets
            // boolCanClose so the next tap closes. It then forces the same end state that
            // Showdialogue and Blocktonone reach.
            animatorControl.enabled = false;
            boolCanClose = true;

            DG.Tweening.DOTween.CompleteAll();
            objDialogue.SetActive(true);
            transform.Find("ShareButton").gameObject.SetActive(true);


            // Starts the block fully white and fades it to transparent over 0.15 s; the voice line
            // and the dialogue typing follow 0.2 s later through Showdialoguetext.
            BlockColor.imageChange.color = new Color(1, 1, 1, 1);
            BlockColor.to = new Color(1, 1, 1, 0);
            BlockColor.duration = 0.15f;
            BlockColor.Play();
            Invoke("Showdialoguetext", 0.2f);

            picBlackHolder.gameObject.SetActive(true);
            picHolder.gameObject.SetActive(true);
            objStar1.SetActive(true);
            objStar2.SetActive(false);
            picFack.gameObject.SetActive(false);
            // Unlike Blocktonone, this path also checks imagePic before tinting it.
            if (BlackPIC != null && BlackPIC.imagePic != null)
            {
                BlackPIC.imagePic.color = new Color(0, 0, 0, 0.5f);
            }
            //星级打开
            Info.SetActive(true);

            RankColor.gameObject.SetActive(true);
			CommonAudioController.PlayUI (AudioUI.UI_GetCard2);
        }
    }
}
