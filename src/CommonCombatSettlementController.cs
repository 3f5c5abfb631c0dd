/*
 * Drives the result screen after a battle. The setter methods write text and start number tweens,
 * and the UI element properties look their objects up through uiHolder by path on every read.
 * Clicks are ignored until five seconds after Start. At that point canClick turns on and the
 * queued guns, then the queued equipment, are shown one after another; each animation calls
 * ShowGetNewGunPerformance again when it finishes. After that, each click shows one pending
 * reward: a gun, then an equip, then coins. Only when none is left does a click record the mission
 * result and change scene. If handle is set, a click instead destroys the screen and calls handle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using GF.Battle;

/// <summary>
/// 用于战斗胜利/失败后的结算画面
/// </summary>
public class CommonCombatSettlementController : _tBaseUIElement<CommonCombatSettlementController>, IPointerClickHandler
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is only non-null while a result screen exists.
    /// </summary>
    public static CommonCombatSettlementController Instance;

    /// <summary>
    /// When set, a click skips all rewards and scene changes, destroys the screen and invokes this.
    /// </summary>
    public Action handle;

    /// <summary>
    /// Each read performs a fresh lookup by path under uiHolder.
    /// </summary>
    public Text textMissonName =>  uiHolder.GetUIElement<Text>("InfoBox/TextMissonName");
    public Text textMissonInfo => uiHolder.GetUIElement<Text>("InfoBox/TextMissonInfo");

    public Text textPlayerLv => uiHolder.GetUIElement<Text>("InfoBox/TextInfoLv");
    public Text textPalyerName => uiHolder.GetUIElement<Text>("InfoBox/TextInfoName");

    public Text textBattleTimeNum => uiHolder.GetUIElement<Text>("InfoBox/TextBattleTimesNum");
    public TweenNumber tweenBattleTimeNum => uiHolder.GetUIElement<TweenNumber>("InfoBox/TextBattleTimesNum");

    public Text textBattleExpNum => uiHolder.GetUIElement<Text>("InfoBox/TextBattleExpNum");
    public TweenNumber tweenBattleExpNum => uiHolder.GetUIElement<TweenNumber>("InfoBox/TextBattleExpNum");

    public Text textBattleDestoryNum => uiHolder.GetUIElement<Text>("InfoBox/TextBattleDestoryNum");
    public TweenNumber tweenBattleScoreNum => uiHolder.GetUIElement<TweenNumber>("InfoBox/TextBattleScoreNum");
    public Text textBattleScoreNum => uiHolder.GetUIElement<Text>("InfoBox/TextBattleScoreNum");
    public TweenNumber tweenBattleDestoryNum => uiHolder.GetUIElement<TweenNumber>("InfoBox/TextBattleDestoryNum");

    public Text textBattleCasualtiesNum => uiHolder.GetUIElement<Text>("InfoBox/TextBattleCasualtiesNum");
    public TweenNumber tweenBattleCasualtiesNum => uiHolder.GetUIElement<TweenNumber>("InfoBox/TextBattleCasualtiesNum");

    public Text textBattlePointTackNum => uiHolder.GetUIElement<Text>("InfoBox/TextBattlePointTackNum");
    public TweenNumber tweenBattlePointTackNum => uiHolder.GetUIElement<TweenNumber>("InfoBox/TextBattlePointTackNum"); 

    public Image imageBattleScore => uiHolder.GetUIElement<Image>("InfoBox/BackgroundSetNUM/Score");

    public Image imageRank => uiHolder.GetUIElement<Image>("InfoBox/ImageRankBank");
    public TweenScale tweenRankSacle => uiHolder.GetUIElement<TweenScale>("InfoBox/ImageRankBank");
    public TweenFade tweenRankFade => uiHolder.GetUIElement<TweenFade>("InfoBox/ImageRankBank");
    public Sprite[] imageRankGrounp;

    public GameObject goExpDetail0;
    public GameObject goExpDetail1;
    public GameObject goExpDetail2;
    public GameObject goExpDetail3;

    public GameObject goEchelonInfo;

    public Transform picLeader => uiHolder.GetUIElement<Transform>("PicHolder");
    public TweenPosition tweenPicPos => uiHolder.GetUIElement<TweenPosition>("PicHolder");
    public TweenFade tweenPicFade => uiHolder.GetUIElement<TweenFade>("PicHolder");

    
    public Text textBaseExpNum;
    public Text textWinAwardNum;
    public Text textFinalExpNum;

    public Image imageGet;

    /// <summary>
    /// getGun and getEquip are shown one per click; the two queues below are instead played
    /// automatically in a chain once clicks unlock.
    /// </summary>
    public GF.Battle.Gun getGun;
    public Equip getEquip;
    public Queue<GF.Battle.Gun> queueGun = new Queue<GF.Battle.Gun>();
    public Queue<Equip> queueEquip = new Queue<Equip>();

    public bool canClick;
    /// <summary>
    /// A non-zero amount produces a coin message on click, after which it is reset to 0.
    /// </summary>
    public int getCoin;

    public GameObject objWinText => uiHolder.GetUIElement<GameObject>("WinText");
    public GameObject objLossText => uiHolder.GetUIElement<GameObject>("LossText");
    public Image objBGimage => uiHolder.GetUIElement<Image>("Background4");
    public Image objBGimage2=> uiHolder.GetUIElement<Image>("Background4/Background5");
    public GameObject objRank => uiHolder.GetUIElement<GameObject>("InfoBox/ImageRankBank");

    /// <summary>
    /// Stored by SetRank so ShowRank can skip the rank when it is hidden.
    /// </summary>
    bool isDisplayRank = true;//  是否为战场交流 战场交流不显示等级

    [Header("战斗结算界面下方包含队长头像的物体")]
    public GameObject goTeamLeaderLabel;
    public bool isAutoMission = false;

    public override void Awake()
    {
        Instance = this;
        // The score image stays hidden until SetType5_Score turns it on.
        imageBattleScore.gameObject.SetActive(false);

        InitExTextElement();
    }

    protected override void InitUIElements()
    {

    }

    public override void InitExTextElement()
    {
        base.InitExTextElement();
    }

    public override void OnDestroy()
    {
        Instance = null;
        base.OnDestroy();
    }

    void Start()
    {
        // Invoke finds the method by name, so the string must match UIcanClick exactly.
        Invoke("UIcanClick", 5f);
    }



    void UIcanClick()
    {
        canClick = true;
        ShowGetNewGunPerformance();
    }

    /// <summary>
    /// 设定战斗结算S
    /// </summary>
    /// <param name="rank"></param>
    /// <param name="isDisplayRank">是否为战场交流 战场交流不显示等级</param>
    public void SetRank(Rank rank, bool isDisplayRank = true)
    {
        this.isDisplayRank = isDisplayRank;

        if (isDisplayRank)
        {
            // Rank values 1 to 5 pick sprites 0 to 4; any other value keeps the current sprite,
            // but the tweens still play.
            if ((int)rank >= 1 && (int)rank <= 5)
            {
                imageRank.sprite = imageRankGrounp[(int)rank - 1];
            }

            tweenRankSacle.Play();
            tweenRankFade.Play();
            tweenRankFade.GetComponent<AudioUIsound>().Play();
        }

        else
        {
            imageRank.gameObject.SetActive(false);
        }

        // A rank value of 1 or 2 shows the loss text and blue backgrounds, except in endless mode,
        // where even a low rank shows the win text and white backgrounds.
        if ((int)rank <= 2 && GameData.currentSelectedMissionInfo.missionWinType != MissionWinType.endlessmode)
        {
            this.objWinText.SetActive(false);
            this.objLossText.SetActive(true);
            this.objBGimage.color = new Color(0.054f, 0.31f ,0.522f);
            this.objBGimage2.color = new Color(0.525f, 0.584f, 0.855f);
        }
        else
        {
            this.objWinText.SetActive(true);
            this.objLossText.SetActive(false);
            this.objBGimage.color = new Color(1f, 1f, 1f);
            this.objBGimage2.color = new Color(1f, 1f, 1f);
        }

    }

    public void SetLeaderPic(Gun gun)
    {
        // The leader's large portrait uses its current skin, and then slides and fades in.
        CommonController.LoadBigPic(gun, picLeader, gun.currentSkinId, null);
        tweenPicPos.Play();
        tweenPicFade.Play();
    }

    public void SetAutoMission()
    {
        // Auto missions hide the extra experience rows, echelon info, kill count and get image.
        goExpDetail1.SetActive(false);
        goExpDetail2.SetActive(false);
        goExpDetail3.SetActive(false);
        goEchelonInfo.SetActive(false);
        textBattleDestoryNum.gameObject.SetActive(false);
        imageGet.gameObject.SetActive(false);
    }

    public void SetMissonName(string Name)
    {
        textMissonName.text = Name;
    }

    public void SetMissonInfo(string Info)
    {
        textMissonInfo.text = Info;
    }

    public void SetPlayerLevel(int Level)
    {
        textPlayerLv.text = "Lv. " + Level;
    }

    public void SetPlayerName(string Name) 
    {
        textPalyerName.text = Name;
    }

    public void SetBattleTimeNum(int Num)
    {
        // The text gets the final value, and the tween counts toward the same value as its target.
        textBattleTimeNum.text = Num.ToString();
        tweenBattleTimeNum.NumberTo = Num;
        tweenBattleTimeNum.Play();
    }

    public void SetBattleExpNum(int Num) 
    {
        textBattleExpNum.text = Num.ToString();
        tweenBattleExpNum.NumberTo = Num;
        tweenBattleExpNum.Play();
    }

    public void SetBattleDestoryNum(int Num) 
    {
        textBattleDestoryNum.text = Num.ToString();
        tweenBattleDestoryNum.NumberTo = Num;
        tweenBattleDestoryNum.Play();
    }

    public void SetBattleCasualtiesNum(int Num) 
    {
        textBattleCasualtiesNum.text = Num.ToString();
        tweenBattleCasualtiesNum.NumberTo = Num;
        tweenBattleCasualtiesNum.Play();
    }

    public void SetType5_Score(int Num) 
    {
        imageBattleScore.gameObject.SetActive(true);
        textBattleScoreNum.gameObject.SetActive(true);

        textBattleScoreNum.text = Num.ToString();
        tweenBattleScoreNum.NumberTo = Num;
        tweenBattleScoreNum.Play();
    }

    public void SetBattlePointTakeNum(int Take, int All) 
    {
        // Two numbers are shown, so the tween is given a string target such as "3/5" instead of a
        // number.
        textBattlePointTackNum.text = Take.ToString() + "/" + All.ToString();
        tweenBattlePointTackNum.NumberToString = Take.ToString() + "/" + All.ToString();
        tweenBattlePointTackNum.Play();
    }

    public void SetBaseExpNum(int num)
    {
        textBaseExpNum.text = num.ToString();
    }

    public void SetWinAward(bool isWin)
    {
        // The win bonus is only shown as a multiplier label: x2 for a win and x1 otherwise.
        if (isWin)
            textWinAwardNum.text = "x2";
        else
            textWinAwardNum.text = "x1";
    }

    public void SetFinalExpNum(int num)
    {
        textFinalExpNum.text = num.ToString();
    }

    public void SetTeamsInMission(List<int> listTeams)
    {
        // The caller's list is sorted in place so leader labels appear in team order; a team with
        // no gun at location 1 gets no label.
        listTeams.Sort();
        foreach (int item in listTeams)
        {
            Gun gun = GameData.listGun.Find(g => g.teamId == item && g.location == 1);
            if (gun != null)
            {
                GameObject go = Instantiate(goTeamLeaderLabel);
                go.SetActive(true);
                // Each label is a copy of the template, placed under the template's own parent.
                go.transform.SetParent(goTeamLeaderLabel.transform.parent, false);
                go.GetComponent<DeploymentSettlementCharacterLabelController>().UpdateInfo(gun);
            }
        }

    }

    /// <summary>
    /// 点击后，根据新得到的gun和新得到的黑匣子弹出不同界面，
    /// 如果什么都没有，则跳转去UIHome或MissionSelection
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!canClick)
            return;

        if (handle != null)
        {
            // The screen is destroyed before handle runs, and the reward and scene steps below are
            // skipped.
            Utility.Destroy(gameObject);
            handle();
            return;
        }
        CommonAudioController.PlayUI(AudioUI.UI_battle);
        if (getGun != null)
        {
            // Only one direct gun is shown; clearing getGun makes the next click move on to the
            // equip, coin or exit step.
            CommonGetNewGunController cGet = Instantiate(Resources.Load<GameObject>("GetNewGun")).GetComponent<CommonGetNewGunController>();
            cGet.transform.SetParent(CommonController.MainCanvas.transform, false);
            cGet.InitGunInfo(getGun, null);
            getGun = null;
        }
        else if(getEquip != null)
        {
            GetEquipItem.Instance.PlayGetEquipAnim(getEquip,null);
            getEquip = null;
        }
        else if (getCoin != 0)
        {
            string sColor = string.Empty;
            // coinType values 1 to 3 choose a coloured text piece; any other value leaves it
            // empty, and the message still closes with a color end tag and the amount.
            switch (GameData.currentSelectedMissionInfo.coinType)
            {
                case 1:
                    sColor = Data.GetLang(1174);
                    break;
                case 2:
                    sColor = Data.GetLang(1175);
                    break;
                case 3:
                    sColor = Data.GetLang(1176);
                    break;
            }
            CommonController.MessageBox(Data.GetLang(1177) + sColor + "</color>x" + getCoin, null, Data.GetLang(1178), 0f, 0, false, "MessageBox");
            getCoin = 0;
        }
        else
        {
            if (!isAutoMission)
            {
                //将当前跳转的mission信息更新
                Mission mission = GameData.listMission.Find(m => m.missionInfo.id == GameData.currentSelectedMissionInfo.id);

                // The stored best rank keeps the higher of the old and new ranks. The first medal
                // is given unless the best rank is C. The second medal is given when every spot
                // action is friendly, which also holds for an empty list.
                mission.bestRank = mission.bestRank > GameData.missionResult.rank ? mission.bestRank : GameData.missionResult.rank;
                if (mission.bestRank != Rank.C)
                    mission.medal1 = true;

                if (GameData.listSpotAction.FindAll(sa => sa.belong == Belong.friendly).Count == GameData.listSpotAction.Count)
                    mission.medal2 = true;

                // The mission data is cleared only after the medals are computed, because they
                // read both the spot actions and missionResult.
                GameData.ClearMissionActionData();
                GameData.missionResult = null;

                // Simulation missions return to mission selection with their duplicate type; other
                // missions go home.
                if (GameData.currentSelectedMissionInfo.missionType == MissionType.simulation)
                    CommonController.GotoScene("MissionSelection", 2, GameData.currentSelectedMissionInfo.duplicateType);
                else
                    CommonController.GotoScene("Home");
            }
            else
                Utility.Destroy(gameObject);
        }

    }
    public void SaveMissionActionData()
    {
    }
    

    public void ShowRank()
    {
        if (isDisplayRank)
        {
            // The rank object is activated only when SetRank allowed rank display.
            objRank.SetActive(true);
        }

    }




    public void ShowGetNewGunPerformance()
    {
        // Each finished animation calls this method again, so all queued guns play first, then all
        // queued equipment, until both queues are empty.
        if (queueGun.Count != 0)
        {
            CommonGetNewGunController cGet = Instantiate(Resources.Load<GameObject>("GetNewGun")).GetComponent<CommonGetNewGunController>();
            cGet.transform.SetParent(CommonController.MainCanvas.transform, false);
            cGet.InitGunInfo(queueGun.Dequeue(), ShowGetNewGunPerformance);
        }
        else if (queueEquip.Count > 0)
        {
            GetEquipItem pItem = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Factory/GetNewEquip", ".prefab") as GameObject).GetComponent<GetEquipItem>();
            pItem.transform.SetParent(CommonController.MainCanvas.transform, false);
            pItem.PlayGetEquipAnim(queueEquip.Dequeue(), ShowGetNewGunPerformance);
        }
    }

}
