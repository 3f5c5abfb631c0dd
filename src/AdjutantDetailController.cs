/*
 * Drives a screen where the player confirms a character as adjutant and previews its skins. Init
 * writes the name text, fades it in and slides the buttons and skin slider onto the screen. It
 * then builds a linked list of skins, with a default entry first, and gives the slider one label
 * per node. The slider's left and right callbacks walk that list, and ChangePic loads the big
 * picture for each unlocked node. Confirm sends the change request only when the selected skin is
 * unlocked, and its handler closes this screen and the screens beneath it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

class AdjutantDetailController : _tBaseUIInstanceDynamic<AdjutantDetailController>
{
    /// <summary>
    /// Placeholder until Init replaces it. ChangePic and OnSwichDamagePic write its skinid and
    /// isDamage, and this same object is passed to the change request on confirm.
    /// </summary>
    AdjutantInfo mAdjutantInfo = new AdjutantInfo((NpcInfo)null);
    /// <summary>
    /// Holds the skins in slider order. It must match the label order created in InitCloth, because
    /// the slider's arrows and this list move in step.
    /// </summary>
    LinkedList<GunSkinInfo> linkedListGunSkinInfo = new LinkedList<GunSkinInfo>();
    List<GunSkin> listCurrentGunSkin = new List<GunSkin>();
    private bool isPRPR = false;
    protected CommonPicController picController;
    private int currentSkinId;
    private int InitSkinId;
    /// <summary>
    /// Moves on every arrow click, including onto locked skins. mAdjutantInfo.skinid only follows
    /// it when ChangePic runs, which happens only for unlocked skins.
    /// </summary>
    private LinkedListNode<GunSkinInfo> currentSkinNode;
    private float mNameFadeTime;
    private Text textAdjutant { get { return uiHolder.GetUIElement<Text>("NameText"); } }
    private CanvasGroup grpAdjutant { get { return uiHolder.GetUIElement<CanvasGroup>("NameText"); } }
    private ExButton btnConfirm { get { return uiHolder.GetUIElement<ExButton>("ButtonOK"); } }
    private ExButton btnCancel { get { return uiHolder.GetUIElement<ExButton>("ButtonCancel"); } }
    private GameObject clothRoot { get { return uiHolder.GetUIElement<GameObject>("Clothing"); } }
    private SliderText sliderText { get { return uiHolder.GetUIElement<SliderText>("SliderText"); } }
    private ExButton btnSwichPic { get { return uiHolder.GetUIElement<ExButton>("ButtonSwichPic"); } }
    private Transform transformPicMask { get { return uiHolder.GetUIElement<GameObject>("PicHolder").transform; } }
    private TweenScale tweenPicScale { get { return uiHolder.GetUIElement<TweenScale>("PicHolder"); } }
    private TweenPosition tweenPicPosition { get { return uiHolder.GetUIElement<TweenPosition>("PicHolder"); } }
    private TweenRotate tweenPicRotate { get { return uiHolder.GetUIElement<TweenRotate>("PicHolder"); } }
    private TweenFade tweenFadeImage { get { return uiHolder.GetUIElement<TweenFade>("PicHolder"); } }
    protected override void InitUIElements()
    {
        // The slider reports arrow clicks with a bool: true means left (previous node) and false
        // means right (next node).
        sliderText.SetChangeCallBack(OnClickChangeCloth);
        btnConfirm.onClick.AddListener(() =>
        {
            // Checks the node on display, not mAdjutantInfo.skinid. A locked node never reached
            // ChangePic, so sending the request here would carry the last unlocked skin instead.
            if (Data.IsCurrentSkinIsUnLocked((int)mAdjutantInfo.GetID(), currentSkinNode.Value.id))
            {

                ConnectionController.CreateConnection<RequestChangeAdjutant>(new RequestChangeAdjutant(mAdjutantInfo), RequestChangeAdjutantHandle);
            }
            else
            {
                CommonController.MessageBox(Data.GetLang(1179));
            }
        });
        btnCancel.AddOnClick(() =>
        {
            Close();
        }, AudioUI.UI_default);
        btnSwichPic.AddOnClick(OnSwichDamagePic, AudioUI.UI_selete);
    }
    void RequestChangeAdjutantHandle(RequestChangeAdjutant www)
    {
        // Closes this screen first, then the adjutant list if it exists, then the home user info
        // panel, and finally hides the home dialogue.
        Close();
        if (AdjutantListController.isExist)
        {
            AdjutantListController.Instance.Close();
        }
        if (HomeUserInfoController.Instance.gameObject != null)
        {
            HomeUserInfoController.Instance.Close();
        }
        HomeController.Instance.HideDialogue();
    }
    public void Init(AdjutantInfo info)
    {
        mAdjutantInfo = info;
        textAdjutant.text = Data.GetLang(100000) + info.GetName() + "\r\n" + Data.GetLang(100001);
        // Started by name so that Close can stop it with StopCoroutine(string). That overload only
        // stops coroutines started by name.
        StartCoroutine("FadeTextAdjutant");
        //让按钮做一个进场动画
        Vector3 temp = btnCancel.gameObject.transform.localPosition;
        // Each element is pushed 2000 units to the right, then tweened back to a fixed anchored X.
        // The start delays are 0.2, 0.4 and 0.6 s, so cancel, confirm and the slider arrive one
        // after another.
        btnCancel.gameObject.transform.localPosition = new Vector3(temp.x + 2000, temp.y, temp.z);
        btnCancel.GetComponent<RectTransform>().DOAnchorPosX(-223, 0.4f).SetEase(Ease.InOutQuad).SetDelay(0.2f).Play();
        temp = btnConfirm.gameObject.transform.localPosition;
        btnConfirm.gameObject.transform.localPosition = new Vector3(temp.x + 2000, temp.y, temp.z);
        btnConfirm.GetComponent<RectTransform>().DOAnchorPosX(-282, 0.4f).SetEase(Ease.InOutQuad).SetDelay(0.4f).Play();
        temp = sliderText.gameObject.transform.localPosition;
        sliderText.gameObject.transform.localPosition = new Vector3(temp.x + 2000, temp.y, temp.z);
        sliderText.GetComponent<RectTransform>().DOAnchorPosX(-497.5f, 0.4f).SetEase(Ease.InOutQuad).SetDelay(0.6f).Play();
        InitCloth();
    }

    IEnumerator FadeTextAdjutant()
    {
        // Alpha stays 0 for 0.2 s, then rises linearly over 0.5 s. For example, 0.45 s after start
        // it is (0.45 − 0.2) / 0.5 = 0.5.
        mNameFadeTime = Time.time + 0.2f;
        grpAdjutant.alpha = 0;
        yield return new WaitForSeconds(0.2f);
        while (Time.time < mNameFadeTime + 0.5f)
        {
            grpAdjutant.alpha = Mathf.Clamp01((Time.time - mNameFadeTime) / 0.5f);
            yield return new WaitForEndOfFrame();
        }
        // Sets alpha to exactly 1 in case the last frame landed just short of the end.
        grpAdjutant.alpha = 1;
    }

    public override void Close()
    {
        StopCoroutine("FadeTextAdjutant");
        base.Close();
    }

    public void OnSwichDamagePic()
    {
        // NPC adjutants have no damaged art, so the toggle is ignored. Otherwise the flag stays on
        // mAdjutantInfo, and ChangePic reapplies it to every later skin.
        if (mAdjutantInfo.IsNpc())
            return;
        mAdjutantInfo.isDamage = !mAdjutantInfo.isDamage;
        picController.SwitchDamaged(mAdjutantInfo.isDamage);
        tweenFadeImage.Play();
    }

    void InitCloth()
    {
        // Hidden skins that fit this character are listed only if the player owns one, meaning
        // GameData.listSkin has an entry with that info. Visible skins are always listed.
        foreach (GunSkinInfo info in GameData.listSkinInfo.FindAll(s => s.fitGun == mAdjutantInfo.GetID()))
        {
            if (info.isHidden)
            {
                if (GameData.listSkin.Exists(s => s.info == info))
                {
                    linkedListGunSkinInfo.AddLast(info);
                }
            }
            else
            {
                linkedListGunSkinInfo.AddLast(info);
            }
        }
        // The default outfit gets id 0 and is added first, so it becomes the leftmost label and
        // the initial selection.
        GunSkinInfo noSkin = new GunSkinInfo(null);
        noSkin.id = 0;
        noSkin.name = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.默认装扮_230);
        noSkin.fitGun = (int)mAdjutantInfo.GetID();
        linkedListGunSkinInfo.AddFirst(noSkin);
        //这里对于造型列表
        currentSkinNode = linkedListGunSkinInfo.First;
        // Walks the list once to create one slider label per node, in list order, each tagged as
        // locked or unlocked. currentSkinNode is reset to the first node afterwards.
        for (int i = 0; i < linkedListGunSkinInfo.Count; i++)
        {
            sliderText.InstantiateClothName(currentSkinNode.Value.name, Data.IsCurrentSkinIsUnLocked((int)mAdjutantInfo.GetID(), currentSkinNode.Value.id));
            currentSkinNode = currentSkinNode.Next;
        }
        currentSkinNode = linkedListGunSkinInfo.First;
        currentSkinId = currentSkinNode.Value.id;
        InitSkinId = currentSkinId;
        ChangePic();
        SetLeftAndRightButtonActive();
    }

    void SetLeftAndRightButtonActive()
    {
        // The left arrow is hidden on the first node and the right arrow on the last. This stops
        // OnClickChangeCloth from ever stepping to a null node.
        sliderText.SetLeftButtonActive(!(currentSkinNode.Previous == null));
        sliderText.SetRightButtonActive(!(currentSkinNode.Next == null));
    }

    public void OnClickChangeCloth(bool leftRight)
    {
        currentSkinNode = leftRight ? currentSkinNode.Previous : currentSkinNode.Next;
        SetLeftAndRightButtonActive();
        // A locked skin shows a message and keeps the previous picture. The node, currentSkinId
        // and the label still move, so the player can keep browsing past it.
        if (Data.IsCurrentSkinIsUnLocked((int)mAdjutantInfo.GetID(), currentSkinNode.Value.id))
        {
            ChangePic();
        }
        else
        {
            CommonController.MessageBox(Data.GetLang(1179));
        }
        currentSkinId = currentSkinNode.Value.id;
        sliderText.MoveClothNameText(leftRight);
    }

    public void ChangePic()
    {
        // Removes the previous picture under PicHolder before loading the new one, so only one big
        // picture is displayed at a time.
        if (transformPicMask.childCount != 0)
        {
            Image childPicImage = transformPicMask.GetComponentInChildren<Image>();
            Utility.Destroy(childPicImage.gameObject);
        }
        mAdjutantInfo.skinid = currentSkinNode.Value.id;
        // Loads into the PicHolder transform, which is the same object that carries the scale,
        // position, rotation and fade tweens.
        picController = CommonController.LoadBigPic(mAdjutantInfo.GetCode(), tweenPicScale.transform, mAdjutantInfo.skinid);
        if (picController.imagePic != null)
            picController.imagePic.color = new Color(1f, 1f, 1f, 0f);
        picController.SwitchDamaged(mAdjutantInfo.isDamage);
        tweenFadeImage.Play();

        if (!mAdjutantInfo.IsNpc())
        {
            // Plays the voice line set on the selected skin entry. This is skipped for NPC
            // adjutants.
            CommonAudioController.PlayCharacterVoice(mAdjutantInfo.GetCode(), (VoiceType)currentSkinNode.Value.voice, true);
        }
    }
}
