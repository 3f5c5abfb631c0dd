/*
 * Drives one skill button in the battle HUD for a single friendly character, from its icon and
 * background to its cooldown display and manual casting. Init binds the slot to a character by
 * index, loads its portrait and skill icon, and shows the button as active. Every frame, Update
 * derives a status from the character, the skill and day or night, and redraws through
 * _UpdateUIByStatus only when that status changes; otherwise it just refreshes the cooldown
 * numbers. A press either queues the skill with SkillUtils and the battle recorder, or, when the
 * skill cannot be cast, shows a fading hint that explains why.
 */
using System.Collections;
using DG.Tweening;
using GF.Battle;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleManualSkillController : _tBaseUIElement<BattleManualSkillController>, IPointerDownHandler, IPointerUpHandler
{
    public Sprite[] spriteRarity;
    Material _mat;

    public Sprite[] arrSprBg;
    public Image imageBGActive;
    public Image imageBGDisable;
    public RectMask2D imageIconMask;
    public Image imageIcon;
    public Image imageRank;
    public GameObject objSkill;
    public Image imageSkillMask;
    public Image imageProc;

    /// <summary>
    /// Last cooldown value shown in textCD: rounded seconds while in eCD, raw cdFrame while in
    /// eCDTurn. It lets the text and progress fill be rewritten only when that value changes.
    /// </summary>
    private int mSkillCD;
    private Skill mCurSkill;
    private BattleCharacterController mCurChar;
    private enumSkillStatus mStatus;
    private int index;
    /// <summary>
    /// Offset that lifts both 3D holders while the skill is ready; _Active resets them to zero
    /// otherwise.
    /// </summary>
    private Vector3 mIconOffset = new Vector3(0f, 15f, -20f);
    #region UI Element Query
    /// <summary>
    /// Each of these properties looks its element up by path through uiHolder on every access.
    /// </summary>
    private Image imgBgActive
    {
        get
        {
            return uiHolder.GetUIElement<Image>("BgActive");
        }
    }
    private Image imgBgDisable
    {
        get
        {
            return uiHolder.GetUIElement<Image>("BgDisable");
        }
    }
    private Image imgBgPassive
    {
        get
        {
            return uiHolder.GetUIElement<Image>("BgPassive");
        }
    }
    private RectTransform tf3DHolder1
    {
        get
        {
            return uiHolder.GetUIElement<RectTransform>("3DHolder1");
        }
    }
    private RectTransform tf3DHolder2
    {
        get
        {
            return uiHolder.GetUIElement<RectTransform>("3DHolder2");
        }
    }

    protected override void InitUIElements()
    {
       
    }
    /// <summary>
    /// Built on first access, with fixed shader parameters, and assigned to imageIcon at that
    /// moment.
    /// </summary>
    private Material mat
    {
        get
        {
            if (_mat == null)
            {
                _mat = new Material(Shader.Find("Unlit/UGUITexComplex"));
                _mat.SetFloat("_Size", 1f);
                _mat.SetFloat("_Move", 0f);
                _mat.SetFloat("_ScalePic", 1f);
                _mat.SetFloat("_OffsetPic", 0f);
                imageIcon.material = _mat;
            }

            return _mat;
        }
    }
    private Image imageIconBG
    {
        get
        {
            return uiHolder.GetUIElement<Image>("3DHolder1/IconBg");
        }
    }
    private Text textCD
    {
        get
        {
            return uiHolder.GetUIElement<Text>("TextCD");
        }
    }
    private Text textOffline
    {
        get
        {
            return uiHolder.GetUIElement<Text>("TextOffline");
        }
    }
    private Text textHint
    {
        get
        {
            return uiHolder.GetUIElement<Text>("BgHint/TextHint");
        }
    }
    private Image imageHintBg
    {
        get
        {
            return uiHolder.GetUIElement<Image>("BgHint");
        }
    }
    private Animator animCDDone
    {
        get
        {
            return uiHolder.GetUIElement<Animator>("3DHolder1/IconBg/IconGun/Sfx/CDDoneSfx");
        }
    }
    private Animator animActive
    {
        get
        {
            return uiHolder.GetUIElement<Animator>("3DHolder1/IconBg/IconGun/Sfx/ActiveSfx");
        }
    }
    #endregion

    /// <summary>
    /// Reads mCurChar, so it needs Init to have run first.
    /// </summary>
    public long GunID
    {
        get { return mCurChar.gun.id; }
    }

    /// <summary>
    /// Waits the given number of frames before loading the portrait, so Init with slot index 3
    /// loads on the fourth frame. It stops if imageIcon has been destroyed in the meantime.
    /// </summary>
    private IEnumerator LoadIconImage(int frame)
    {
        for (int i = 0; i < frame; i++)
        {
            yield return null;
        }
        if (imageIcon == null)
        {
            yield break;
        }

        CommonPicController pic = CommonController.LoadSmallPic(mCurChar.gun.info, imageIcon.transform,
            Vector2.zero, 0, Update4WebPlayer);
        if (pic != null)
        {
            pic.ShowTuJian(null,0.4f, 0.6f);
            var transPic = pic.GetComponent<RectTransform>();
            // Squashes the picture to fit the short icon strip and raises it 18 units.
            transPic.localScale = new Vector3(0.75f, 0.3f, 1f);
            transPic.anchoredPosition = new Vector2(0,18);
        }
    }

    
    /// <summary>
    /// Binds this slot to the friendly character at characterId and lays out its visuals;
    /// characterId is both the list index and the slot position.
    /// </summary>
    public void Init(int characterId)
    {
        index = characterId;
        // Slots are spaced 300 units apart, so index 2 moves 600 units right of its prefab
        // position.
        transform.localPosition += new Vector3(characterId*300, 0, 0);
        BattleCharacterController character = BattleController.Instance.friendlyTeamHolder.listCharacter[characterId];
        // Index 0 gets the first background mirrored horizontally, indices 1 to 3 get the second
        // background, and 4 or more get the first background unmirrored.
        if (characterId < 1)
        {
            imgBgActive.sprite = arrSprBg[0];
            imgBgActive.transform.localScale = new Vector3(-1,1,1);
            imgBgDisable.sprite = arrSprBg[0];
            imgBgDisable.transform.localScale = new Vector3(-1, 1, 1);
            imgBgPassive.sprite = arrSprBg[0];
            imgBgPassive.transform.localScale = new Vector3(-1, 1, 1);
            imageHintBg.transform.localScale = new Vector3(-1, 1, 1);
        }
        else if (characterId < 4)
        {
            imgBgActive.sprite = arrSprBg[1];
            imgBgActive.transform.localScale = new Vector3(1, 1, 1);
            imgBgDisable.sprite = arrSprBg[1];
            imgBgDisable.transform.localScale = new Vector3(1, 1, 1);
            imgBgPassive.sprite = arrSprBg[1];
            imgBgPassive.transform.localScale = new Vector3(1, 1, 1);
            imageHintBg.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            imgBgActive.sprite = arrSprBg[0];
            imgBgActive.transform.localScale = new Vector3(1, 1, 1);
            imgBgDisable.sprite = arrSprBg[0];
            imgBgDisable.transform.localScale = new Vector3(1, 1, 1);
            imgBgPassive.sprite = arrSprBg[0];
            imgBgPassive.transform.localScale = new Vector3(1, 1, 1);
            imageHintBg.transform.localScale = new Vector3(1, 1, 1);
        }
        mCurChar = character;
        imageRank.sprite = spriteRarity[(int)mCurChar.gun.info.rank];
        imageIcon.enabled = false;
        imageIcon.GetComponent<RectTransform>().sizeDelta = Vector2.one * 120f;
        imageIcon.GetComponent<RectMask2D>().enabled = true;
        // Uses the slot index as the frame delay, so each slot loads its portrait on a different
        // frame.
        StartCoroutine(LoadIconImage(characterId));
        imageIcon.gameObject.SetActive(true);
        animCDDone.gameObject.SetActive(false);
        animActive.gameObject.SetActive(false);
        imageHintBg.gameObject.SetActive(false);

        // The button only ever represents the gun's first skill. With no skill or no skill info,
        // no icon is made and Update returns early, so the button stays inert.
        mCurSkill = mCurChar.gun.GetSkill(enumSkill.eSkill1);
        if (mCurSkill != null && mCurSkill.info != null)
        {
            GameObject objIcon = CommonController.InstantiateSkillIcon(mCurSkill.info.code);
            RectTransform g = objIcon.GetComponent<RectTransform>();
            g.SetParent(objSkill.transform, false);
            g.SetSiblingIndex(0);
            g.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100);
            g.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100);
            // Shows the button as ready, but mStatus stays eNone, so the first Update always finds
            // a changed status and redraws.
            _Active(true, true);
        }
    }

    

    private void OnSkillClick()
    {
        
    }

    public void Update4WebPlayer()
    {

    }

    /// <summary>
    /// Casting only happens in eActive. In any other status the press shows a hint instead, and
    /// statuses with no hint text, such as eWatting and ePassive, do nothing.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (mStatus != enumSkillStatus.eActive)
        {
            textHint.text = _GetCastHint();
            if (textHint.text.Length > 0)
            {
                // If the hint is already showing, its colours are reset and its tweens restarted
                // so the fade timer starts over.
                if (imageHintBg.gameObject.activeInHierarchy)
                {
                    imageHintBg.color = new Color32(192, 255, 255, 255);
                    textHint.color = Color.white;
                    imageHintBg.transform.localScale = new Vector3(0, 1, 1);
                    imageHintBg.DORestart();
                    textHint.DORestart();
                }
                else
                {
                    imageHintBg.gameObject.SetActive(true);
                    imageHintBg.transform.localScale = new Vector3(0, 1, 1);
                }
                // The hint pops in over 0.2 seconds, stays for 2 seconds, then fades out over 0.5
                // seconds.
                imageHintBg.DOFade(0f, 0.5f).SetEase(Ease.Linear).SetDelay(2f).Play();
                imageHintBg.transform.DOScale(1,0.2f).SetEase(Ease.InElastic).Play();
                textHint.DOFade(0f, 0.5f).SetEase(Ease.Linear).SetDelay(2f).Play();
                textHint.transform.DOScale(1, 0.2f).SetEase(Ease.InElastic).Play();
            }
        }
        else
        {
            ManualActiveSkill();
        }
    }

    /// <summary>
    /// Registers the skill as a pending manual cast and records it, then moves to eWatting. While
    /// SkillUtils still returns a manual skill for this gun, _GetStatus keeps returning eWatting;
    /// once the entry is cleared, Update switches status, and _UpdateUIByStatus hides animActive.
    /// </summary>
    public void ManualActiveSkill()
    {
        SkillUtils.AddManaulSkill(mCurChar.gun.id, mCurSkill);
        BattleRecorderController.Instance.AddManualSkill(mCurChar.gun.id);
        animActive.gameObject.SetActive(true);
        mStatus = enumSkillStatus.eWatting;
        _UpdateUIByStatus();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Toggles the ready and disabled looks together. The CD text shows only when showCD is true
    /// and the skill is not active. Active means a full, gold progress ring, icons raised by
    /// mIconOffset and a breathing effect.
    /// </summary>
    private void _Active(bool active, bool showCD = true)
    {
        imageSkillMask.gameObject.SetActive(!active);
        imageBGDisable.gameObject.SetActive(!active);
        imageBGActive.gameObject.SetActive(active);
        imageIconBG.enabled = active;
        textCD.gameObject.SetActive(showCD && !active);
        if (active)
        {
            imageProc.color = new Color32(241, 192, 0, 255);
            tf3DHolder1.anchoredPosition3D = mIconOffset;
            tf3DHolder2.anchoredPosition3D = mIconOffset;
            imageProc.fillAmount = 1;
            GraphicBreathe gBreathe = imageProc.GetComponent<GraphicBreathe>();
            if (gBreathe != null)
            {
                gBreathe.StartBreathe();
            }
        }
        else
        {
            GraphicBreathe gBreathe = imageProc.GetComponent<GraphicBreathe>();
            if (gBreathe != null)
            {
                gBreathe.EndBreathe();
            }
            imageProc.fillAmount = 0;
            imageProc.color = Color.white;
            tf3DHolder1.anchoredPosition3D = Vector3.zero;
            tf3DHolder2.anchoredPosition3D = Vector3.zero;
        }
    }

    /// <summary>
    /// Maps mStatus onto _Active. The cooldown states also refresh their numbers right away.
    /// </summary>
    private void _UpdateUIByStatus()
    {
        switch (mStatus)
        {
            case enumSkillStatus.eCD:
                _Active(false, true);
                _UpdateCDState();
                break;
            case enumSkillStatus.eActive:
                _Active(true, true);
                break;
            case enumSkillStatus.eWatting:
                _Active(false, false);
                break;
            case enumSkillStatus.eDead:
                _Active(false, false);
                break;
            case enumSkillStatus.eNightOnly:
            case enumSkillStatus.eDayOnly:
                _Active(false, false);
                break;
            case enumSkillStatus.eCDTurn:
                _Active(false,true);
                _UpdateCDState();
                break;
            // Starts from the inactive look, then overrides it with a full, gold ring and no mask
            // or disabled background.
            case enumSkillStatus.ePassive:
                _Active(false, false);
                imageProc.color = new Color32(241, 192, 0, 255);
                imageProc.fillAmount = 1;
                imageSkillMask.enabled = false;
                imageBGDisable.gameObject.SetActive(false);
                break;
        }
        imgBgPassive.gameObject.SetActive(enumSkillStatus.ePassive == mStatus);
        textOffline.gameObject.SetActive(enumSkillStatus.eDead == mStatus);
        // animActive only stays visible while the cast is waiting to fire.
        if (mStatus != enumSkillStatus.eWatting
            && animActive.gameObject.activeInHierarchy)
        {
            animActive.Stop();
            animActive.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the localized reason a press cannot cast. For eActive, eWatting, ePassive and eNone
    /// it returns an empty string, which suppresses the hint.
    /// </summary>
    private string _GetCastHint()
    {
        switch (mStatus)
        {
            case enumSkillStatus.eCD:
                return Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.技能正在冷却_72);
            case enumSkillStatus.eDead:
                return Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.该人形已离线_73);
            case enumSkillStatus.eNightOnly:
                return Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.只能夜战释放_74);
            case enumSkillStatus.eDayOnly:
                return Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.只能非夜战释放_75);
            case enumSkillStatus.eCDTurn:
                return Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.本回合已使用_76);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Turn-based cooldown shows cdFrame directly as a turn count. Timed cooldown converts frames
    /// to seconds; for example, cdFrame 150 with fixedDeltaTime 0.02 shows 3, and with cdTime 300
    /// the mask fill is 0.5.
    /// </summary>
    private void _UpdateCDState()
    {
        if (mStatus == enumSkillStatus.eCDTurn)
        {
            if (mSkillCD != mCurSkill.cdFrame)
            {
                imageSkillMask.fillAmount = (float)mCurSkill.cdFrame / mCurSkill.info.cdTime;
                imageProc.fillAmount = imageSkillMask.fillAmount;
                mSkillCD = mCurSkill.cdFrame;
                textCD.text = mSkillCD + Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.回合_31);
            }
        }
        else if (mStatus == enumSkillStatus.eCD)
        {
            // The mask fill updates every frame, while the progress ring and text change only when
            // the rounded seconds change.
            imageSkillMask.fillAmount = (float)mCurSkill.cdFrame / mCurSkill.info.cdTime;

            int cd = Mathf.RoundToInt(mCurSkill.cdFrame * Time.fixedDeltaTime);
            if (mSkillCD != cd)
            {
                imageProc.fillAmount = imageSkillMask.fillAmount;
                mSkillCD = cd;
                textCD.text = mSkillCD.ToString();
            }
            if (mCurSkill.cdFrame > 0)
            {
                imageProc.color = Color.white;
            }
        }
    }

    /// <summary>
    /// Checks run in priority order: an absent, dead or withdrawn character wins over everything,
    /// then passive skills, then day or night limits, then cooldown, then a pending manual cast,
    /// and only then ready.
    /// </summary>
    private enumSkillStatus _GetStatus()
    {
        if (mCurChar == null || mCurChar.IsDead() || mCurChar.IsWithDraw())
        {
            return enumSkillStatus.eDead;
        }

        if (!mCurSkill.info.IsActiveSkill())
        {
            return enumSkillStatus.ePassive;
        }
        // daynightOnly 3 blocks casting outside night, and 4 blocks casting during night.
        if (mCurSkill.info.daynightOnly == 3
            && !BattleController.Instance.isNight)
        {
            return enumSkillStatus.eNightOnly;
        }
        if (mCurSkill.info.daynightOnly == 4
            && BattleController.Instance.isNight)
        {
            return enumSkillStatus.eDayOnly;
        }

        if (mCurSkill.cdFrame > 0)
        {
            // cdType 2 selects the turn-based cooldown display; any other type uses the timed one.
            if (mCurSkill.info.cdType == 2)
            {
                return enumSkillStatus.eCDTurn;
            }
            else
            {
                return enumSkillStatus.eCD;
            }
        }

        if (SkillUtils.GetManaulSkill(mCurChar.gun.id) != null)
        {
            return enumSkillStatus.eWatting;
        }

        return enumSkillStatus.eActive;
    }

    /// <summary>
    /// Hides the cooldown-done effect 8 seconds after it appears, unless the animator is gone.
    /// </summary>
    private IEnumerator HideCDDoneAnim()
    {
        yield return new WaitForSeconds(8f);
        if (animCDDone != null)
        {
            animCDDone.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Polls status every frame. An unchanged status only refreshes cooldown numbers, while a
    /// change redraws the whole button.
    /// </summary>
    private void Update()
    {
        if (mCurSkill == null || mCurSkill.info == null)
        {
            return;
        }

        enumSkillStatus status = _GetStatus();
        if (status == mStatus)
        {
            _UpdateCDState();
            return;
        }

        // The cooldown-done effect plays only on a direct move from timed cooldown to ready, not
        // from turn cooldown or from waiting.
        if (status == enumSkillStatus.eActive 
            && mStatus == enumSkillStatus.eCD)
        {   
            animCDDone.gameObject.SetActive(true);
            StartCoroutine(HideCDDoneAnim());
        }
        mStatus = status;
        _UpdateUIByStatus();
    }

    private enum enumSkillStatus
    {
        /// <summary>
        /// Starting value only; _GetStatus never returns it, which forces the first redraw.
        /// </summary>
        eNone,
        eCD,
        eActive,
        eWatting,
        eDead,
        eNightOnly,
        eDayOnly,
        eCDTurn,
        ePassive,
    }
}
