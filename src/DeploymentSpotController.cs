/*
 * Drives one clickable spot on the deployment map: its sprite, owner colour, floating info label,
 * night-vision halo and the turn countdown of timed airfields. Start builds the floating label and
 * subscribes to DeploymentController's mission, turn, init and refresh events, so the label, spot
 * type, countdown and supply sprite refresh as the mission advances. Capture playback tints the
 * spot, then uses delayed Invoke calls to refresh the label and raise the next capture event.
 * Clicks pass through a fixed chain of phase, action point, visibility, team-limit and
 * connectivity checks before the controller is told to deploy, move or select.
 */
using DG.Tweening;
using GF.Battle;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// 大逃杀 深渊中央地图的控制脚本
/// </summary>
public class DeploymentSpotController : _tBaseUIElement<DeploymentSpotController>, IPointerClickHandler, IDropHandler
{
    /// <summary>
    /// 当前归属
    /// </summary>
    public Belong belong;
    /// <summary>
    /// 当前点类型
    /// </summary>
    public SpotType type;
    /// <summary>
    /// 相邻的点
    /// </summary>
    public List<DeploymentSpotController> listRoute;

    /// <summary>
    /// Neighbouring spots used by UpdateCurrentInformation to detect encirclement: a spot whose
    /// entries all belong to the opposing side gets a capture warning.
    /// </summary>
    public List<DeploymentSpotController> maplistRoute;
    /// <summary>
    /// 野战机场图片
    /// </summary>
    public Sprite spriteDTA;
    /// <summary>
    /// 指挥部图片
    /// </summary>
    public Sprite spriteCA;
    /// <summary>
    /// 随机图片
    /// </summary>
    public Sprite spriteRandom;
    /// <summary>
    /// 雷达点图片
    /// </summary>
    public Sprite spriteRadar;
    /// <summary>
    /// 回合倒计时野战机场图片
    /// </summary>
    public Sprite spriteTimeDTA;

    public Sprite spriteLimitedSupply;
    /// <summary>
    /// 倒计时数字
    /// </summary>
    public Sprite[] spriteNumber;

    public Sprite[] TimeDTSTips;

    public DeploymentTeamController currentTeam;

    public DeploymentFloatingSpotInfo floatingSpotInfo;
    /// <summary>
    /// 多层据点数
    /// </summary>
    private Text numText;

    public SpotInfo spotInfo;

    public SpotAction spotAction;

    public TweenColor tweenColor;

    public TweenScale tweenScale;
    /// <summary>
    /// 是否有部署通知
    /// </summary>
    private Transform transNotice;

    /// <summary>
    /// When true, hiding the spot in night mode leaves the bright area open instead of closing it.
    /// </summary>
    public bool isReadyBattle;

    public int availableSupply = 0;
    /// <summary>
    /// 路径
    /// </summary>
    public DeploymentPathController[] routLines;

    private SpotNightQuad spotNightQuad;

    public bool show = false;

    /// <summary>
    /// The UI images below are looked up in uiHolder by child name on every access rather than
    /// cached.
    /// </summary>
    private Image image
    {
        get
        {
            return uiHolder.GetUIElement<Image>("Image");
        }
    }

    private Image numImage
    {
        get
        {
            return uiHolder.GetUIElement<Image>("TurnNum");
        }
    }

    private Image turnTip
    {
        get
        {
            return uiHolder.GetUIElement<Image>("TurnTip");
        }
    }
    /// <summary>
    /// 是否显示
    /// </summary>
    public bool Show
    {
        get
        {
            if (GameData.currentSelectedMissionInfo.specialType != MapSpecialType.Night)
            {
                return true;
            }
            else
            {
                return show;
            }
        }
        set
        {
            // The halo quad is created lazily on first assignment and starts inactive; its Open
            // and Close calls handle showing it.
            if (spotNightQuad == null)
            {
                spotNightQuad = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Deployment/NightBright") as GameObject).GetComponent<SpotNightQuad>();
                spotNightQuad.transform.SetParent(transform, false);
                spotNightQuad.transform.localPosition = new Vector3(0, 0, 80);
                spotNightQuad.gameObject.SetActive(false);
            }
            // Only changes of state animate: true to false closes the area, false to true opens it
            // with 700, false to false forces it shut, and true to true does nothing.
            if (value == false && show == true)
            {
                if (!isReadyBattle)
                {
                    spotNightQuad.CloseBrightArea();
                }
            }
            else if (value == true && show == false)
            {
                spotNightQuad.OpenBrightArea(700);
            }
            else if (value == false && show == false)
            {
                spotNightQuad.SetClose();
            }
            show = value;
        }
    }

    protected override void InitUIElements()
    {
    }

    /// <summary>
    /// 是否存在手枪队
    /// </summary>
    /// <returns></returns>
    public bool TeamHasHandgun()
    {
        // Returns true only for a friendly team on this spot that contains at least one handgun; a
        // missing or enemy team gives false.
        if (!currentTeam)
        {
            return false;
        }
        if (currentTeam.belong != Belong.friendly)
        {
            return false;
        }
        var _gun = currentTeam.floatingTeamInfo.listGunInTeam.Find(g => g.info.type == GunType.handgun);
        if (_gun == null)
        {
            return false;
        }
        return true;
    }

    public override void Awake()
    {
        // The countdown number and tip start hidden; Initialize or ShowTurnEndAnima turns them on
        // for timed airfields.
        numImage.gameObject.SetActive(false);
        turnTip.gameObject.SetActive(false);
        UpdateColor();
    }

    private void Start()
    {
        // On night maps the spot image takes the shared night material from the background
        // controller.
        if (GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night)
        {
            image.material = DeploymentBackgroundController.instance.spotMaterial;
        }
        // The floating label must exist before UpdateCurrentInformation runs, since that method
        // deactivates it unconditionally.
        floatingSpotInfo = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Deployment/DeploymentSpotInfo") as GameObject).GetComponent<DeploymentFloatingSpotInfo>();
        floatingSpotInfo.transform.SetParent(DeploymentUIController.Instance.holderSpotInfo, false);
        SetFloatInfoPosition();
        UpdateCurrentInformation();

        //当起飞前 也就是第一次进入当前界面
        DeploymentController.StartMissionEvent += UpdateCurrentInformation;
        DeploymentController.StartMissionEvent += HideNotice;


        DeploymentController.StartMissionSuccessEvent += UpdateSpotTypeOnStart;

        DeploymentController.StartTurnEvent += UpdateCurrentInformation;
        DeploymentController.StartTurnHandleEvent += ShowTurnEndAnima;
        DeploymentController.EndTurnEvent += UpdateCurrentInformation;

        DeploymentController.InitEvent += UpdateCurrentInformation;
        DeploymentController.PlayTurnAnimationEvent += UpdateCurrentInformation;

        DeploymentController.RefreshUIEvent += ShowSupplyAnim;
    }

    private void DeploymentController_SwitchAbovePanelEvent(bool show)
    {
        if (show)
        {
            UpdateCurrentInformation();
        }
    }

    private void Update()
    {
        // The label tracks the spot every frame only while visible, so map drags and zooms keep it
        // attached.
        if (floatingSpotInfo != null && floatingSpotInfo.gameObject.activeSelf)
        {
            SetFloatInfoPosition();
        }
    }

    private void SetFloatInfoPosition()//适配条件 局部坐标 必为Vector3(0,0,0)
    {
        // Maps the spot into a canvas 2048 units wide and ScreenHeight tall centred at zero, then
        // lowers the label by 50 plus 50 times the map zoom. Example: viewport (0.75, 0.5) at
        // scale 1 gives canvas (512, 0) and a label at (512, -100).
        var screenPoint = Camera.main.WorldToViewportPoint(transform.position);
        var canvasPoint = new Vector2((screenPoint.x - 0.5f) * 2048, (screenPoint.y - 0.5f) * MyMonoBehaviour.ScreenHeight);
        var targetPosition = canvasPoint - new Vector2(0, DeploymentMapDragController.scale * 50 + 50);
        floatingSpotInfo.transform.localPosition = targetPosition;
    }

    #region 对战部分
    /// <summary>
    /// Plays one capture: optionally centres the camera, shows the record's text in the new owner's
    /// colour and tweens the spot colour from its current colour to blue or red.
    /// </summary>
    public void PlayCaptureRecord(SpotCaptureRecord record, bool isLastRecord = true)
    {
        if (!ConfigData.aerialViewSpot)
        {
            //视角跳到animation点
            DeploymentController.TriggerMoveCameraEvent(transform.localPosition);
        }
        floatingSpotInfo.gameObject.SetActive(true);
        //动画开始时 无论文本如何 都显示我方或敌方
        floatingSpotInfo.SetText(record.toBelong, record.text);
        tweenColor.from = image.color;
        tweenColor.to = record.toBelong == Belong.friendly ? ColorData.blue : Color.red;
        tweenColor.Play();

        // An enemy team on this spot switches its current action owner to the capturing side, and
        // a friendly capture posts a battle message.
        if (currentTeam != null && currentTeam is DeploymentEnemyTeamController)
        {
            currentTeam.ChangeCurrentSpotAction(record.spotAction.belong);
            if (record.spotAction.belong == Belong.friendly)
            {
                DeploymentController.TriggerRefreshBattleMessageEvent("有敌人被我方包围", false);
            }
        }


        // Invoke uses method names as strings, so renaming OnFinishAnimation or
        // OnFinishAnimationEvent silently stops these calls.
        Invoke("OnFinishAnimation", 1.5f);


        // In aerial view a record that is not the last fires the capture event after 0.5 s so
        // chained captures play faster; otherwise it waits the full 1.5 s.
        if (isLastRecord == false && ConfigData.aerialViewSpot)
        {
            Invoke("OnFinishAnimationEvent", 0.5f);
        }
        else
        {
            Invoke("OnFinishAnimationEvent", 1.5f);
        }
    }

    private void OnFinishAnimation()
    {
        UpdateCurrentInformation();
    }

    private void OnFinishAnimationEvent()
    {
        DeploymentController.TriggerSpotCaptureEvent();
    }

    private void UpdateSpotTypeOnStart()
    {
        // In simulation missions every non-random spot becomes a command post once the mission has
        // started successfully.
        if (GameData.currentSelectedMissionInfo.missionType == MissionType.simulation)
        {
            if (type != SpotType.CA && !spotInfo.isRandom)
            {
                TransformSpotType(SpotType.CA);
            }
        }
        UpdateCurrentInformation();
    }
    /// <summary>
    /// 更新当前信息
    /// </summary>
    public void UpdateCurrentInformation()
    {
        // Hides the label first, so it stays hidden unless every neighbour belongs to the side
        // opposing this spot. With an empty maplistRoute the loop finds no other owner and the
        // warning is shown.
        floatingSpotInfo.gameObject.SetActive(false);
        if (belong != Belong.enemy)
        {
            // Neutral and friendly spots both take this branch; the first neighbour that is not
            // enemy ends the check.
            for (int i = 0; i < maplistRoute.Count; i++)    //闭环敌方，表示要被捕获
            {
                if (maplistRoute[i].belong != Belong.enemy)
                {
                    return;
                }
            }
            floatingSpotInfo.gameObject.SetActive(true);
            floatingSpotInfo.SetText(Belong.enemy, Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.将在下回合被包围占领_77));
        }
        else if (belong != Belong.friendly)
        {
            for (int i = 0; i < maplistRoute.Count; i++)    //闭环我方，表示将被捕获
            {
                if (maplistRoute[i].belong != Belong.friendly)
                {
                    return;
                }
            }
            floatingSpotInfo.gameObject.SetActive(true);
            floatingSpotInfo.SetText(Belong.friendly, Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.将在下回合被包围占领_77));
        }
    }

    public void ShowSupplyAnim()
    {
        // Only limited-supply spots react; while they can still supply they show the supply
        // sprite, and once exhausted they flip to the command-post sprite.
        if (spotAction == null || spotAction.spotInfo.type != SpotType.LimitedSupply)
        {
            return;
        }
        if (spotAction.limitCanSupply)
        {
            image.sprite = spriteLimitedSupply;
        }
        else
        {
            if (image.sprite != spriteCA)
            {
                // Flip effect: collapse the image horizontally in 0.4 s, swap the sprite in the
                // completion callback, then expand back. The sprite check keeps the flip from
                // repeating each refresh.
                var _callback3 = new TweenCallback(() =>
                {
                    image.sprite = spriteCA;
                    image.transform.DOScaleX(1, 0.4f);
                });
                image.transform.DOScaleX(0, 0.4f).Play().OnComplete(_callback3);
            }
        }
    }

    public void ShowTurnEndAnima()
    {
        if (type == SpotType.TimeDTA)
        {
            // Writes the computed countdown and state straight into spotAction, so a timed
            // airfield needs a spotAction when turns start.
            CaculateTurnShow(out spotAction.surplusturn, out spotAction.active);
            if (spotAction.active)   //开启状态
            {                               //不改变减数
                // Comparing sprites makes the flip and the message happen only on the turn the
                // state changes.
                if (image.sprite != spriteDTA)    //图片不一致
                {
                    DeploymentController.TriggerRefreshBattleMessageEvent(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.限时机场进入可用状态_78));

                    var _callback = new TweenCallback(() =>
                    {
                        image.sprite = spriteDTA;
                        image.transform.DOScaleX(1, 0.4f);
                        // TimeDTSTips index 1 is the tip shown while the airfield is usable, index
                        // 0 while it is not.
                        turnTip.sprite = TimeDTSTips[1];
                        turnTip.transform.DOScaleY(1, 0.4f);
                    });
                    NDebug.Log(transform, "");
                    image.transform.DOScaleX(0, 0.4f).Play().OnComplete(_callback);
                    turnTip.transform.DOScaleY(0, 0.4f).Play();
                }
            }
            else //非开启状态
            {
                if (image.sprite != spriteTimeDTA)
                {

                    var _callback = new TweenCallback(() =>
                    {
                        image.sprite = spriteTimeDTA;
                        image.transform.DOScaleX(1, 0.4f);
                        turnTip.sprite = TimeDTSTips[0];
                        turnTip.transform.DOScaleY(1, 0.4f);
                    });
                    image.transform.DOScaleX(0, 0.4f).Play().OnComplete(_callback);
                    turnTip.transform.DOScaleY(0, 0.4f).Play();
                }
            }
            // spriteNumber index is the remaining count minus one, so only counts 1 to 3 have
            // digits; other counts hide the number and tip.
            if (spotAction.surplusturn == 1)
            {
                var _callback2 = new TweenCallback(() =>
                {
                    numImage.sprite = spriteNumber[0];
                    numImage.transform.DOScale(1, 0.4f).SetEase(Ease.OutBack).Play();
                });
                // For counts 1 and 2 the digit shrinks to zero, is swapped and pops back with
                // OutBack; this assumes it is already active from a count of 3.
                numImage.transform.DOScale(0, 0.4f).Play().OnComplete(_callback2);
                turnTip.DOFade(1, 0.4f).Play();
            }
            else if (spotAction.surplusturn == 2)
            {
                var _callback2 = new TweenCallback(() =>
                {
                    numImage.sprite = spriteNumber[1];
                    numImage.transform.DOScale(1, 0.4f).SetEase(Ease.OutBack).Play();
                });
                numImage.transform.DOScale(0, 0.4f).Play().OnComplete(_callback2);
                turnTip.DOFade(1, 0.4f).Play();
            }
            else if (spotAction.surplusturn == 3)
            {
                // A count of 3 is where the display appears: objects are activated and the digit
                // grows from zero scale.
                numImage.sprite = spriteNumber[2];
                numImage.gameObject.SetActive(true);
                numImage.transform.transform.localScale = Vector3.zero;
                numImage.transform.DOScale(1, 0.4f).Play().SetEase(Ease.OutBack).Play();

                turnTip.gameObject.SetActive(true);
                turnTip.DOFade(1, 0.4f).Play();
            }
            else
            {
                var _callback2 = new TweenCallback(() =>
                {
                    // Scale is restored to 1 after hiding, so the next appearance starts from a
                    // normal size.
                    numImage.gameObject.SetActive(false);
                    numImage.transform.DOScale(1, 0.4f).SetEase(Ease.OutBack).Play();

                    turnTip.gameObject.SetActive(false);
                });
                numImage.transform.DOScale(0, 0.4f).Play().OnComplete(_callback2);
                turnTip.DOFade(0, 0.4f).Play();
            }

        }
    }

    #endregion

    public void Initialize()
    {
        // A null missionAction means no mission is in progress; only during a running simulation
        // is the type forced to command post.
        var _boolIsTask = GameData.missionAction == null;
        if (!_boolIsTask && GameData.currentSelectedMissionInfo.missionType == MissionType.simulation)
        {
            type = SpotType.CA;
        }

        // 更新点
        if (spotInfo.isRandom)
        {
            image.sprite = spriteRandom;
        }
        else
        if (type == SpotType.CA)
        {
            image.sprite = spriteCA;
        }
        else if (type == SpotType.DTA)
        {
            image.sprite = spriteDTA;
        }
        else if (type == SpotType.Radar)
        {
            image.sprite = spriteRadar;
        }
        else if (type == SpotType.TimeDTA)
        {
            int _tempSurplusturn;
            bool _tempActive;
            // Same countdown rule as ShowTurnEndAnima but with local results, since spotAction may
            // not exist yet.
            CaculateTurnShow(out _tempSurplusturn, out _tempActive);
            image.sprite = _tempActive ? spriteDTA : spriteTimeDTA;
            turnTip.sprite = _tempActive ? TimeDTSTips[1] : TimeDTSTips[0];
            if (_tempSurplusturn == 1)
            {
                numImage.gameObject.SetActive(true);
                turnTip.gameObject.SetActive(true);
                numImage.sprite = spriteNumber[0];
            }
            else if (_tempSurplusturn == 2)
            {
                numImage.gameObject.SetActive(true);
                turnTip.gameObject.SetActive(true);
                numImage.sprite = spriteNumber[1];
            }
            else if (_tempSurplusturn == 3)
            {
                numImage.gameObject.SetActive(true);
                turnTip.gameObject.SetActive(true);
                numImage.sprite = spriteNumber[2];
            }
            else
            {
                numImage.gameObject.SetActive(false);
                turnTip.gameObject.SetActive(false);
            }
        }
        else if (type == SpotType.LimitedSupply)
        {
            image.sprite = spriteLimitedSupply;
        }
        // Second pass: runtime spot state, when present, overrides the first pass, including the
        // random flag and the limited-supply sprite.
        if (spotAction != null)
        {
            if (spotAction.isRandom)
            {
                image.sprite = spriteRandom;
            }
            else if (type == SpotType.CA)
            {
                image.sprite = spriteCA;
            }
            else if (type == SpotType.DTA)
            {
                image.sprite = spriteDTA;
            }
            else if (type == SpotType.Radar)
            {
                image.sprite = spriteRadar;
            }
            else if (type == SpotType.LimitedSupply)
            {
                if (spotAction.limitCanSupply)
                {
                    image.sprite = spriteLimitedSupply;
                }
                else
                {
                    image.sprite = spriteCA;
                }
            }
            else if (type == SpotType.TimeDTA)
            {
                CaculateTurnShow(out spotAction.surplusturn, out spotAction.active);
                image.sprite = spotAction.active ? spriteDTA : spriteTimeDTA;
                turnTip.sprite = spotAction.active ? TimeDTSTips[1] : TimeDTSTips[0];
                if (spotAction.surplusturn == 1)
                {
                    numImage.gameObject.SetActive(true);
                    turnTip.gameObject.SetActive(true);
                    numImage.sprite = spriteNumber[0];
                }
                else if (spotAction.surplusturn == 2)
                {
                    numImage.gameObject.SetActive(true);
                    turnTip.gameObject.SetActive(true);
                    numImage.sprite = spriteNumber[1];
                }
                else if (spotAction.surplusturn == 3)
                {
                    numImage.gameObject.SetActive(true);
                    turnTip.gameObject.SetActive(true);
                    numImage.sprite = spriteNumber[2];
                }
                else
                {
                    numImage.gameObject.SetActive(false);
                    turnTip.gameObject.SetActive(false);
                }
            }
        }

    }
    /// <summary>
    /// 更新颜色
    /// </summary>
    public void UpdateColor()
    {
        // Neutral is white, friendly blue and enemy red; any other owner value leaves the colour
        // unchanged.
        switch (belong)
        {
            case Belong.neutral:
                image.color = Color.white;
                break;
            case Belong.friendly:
                image.color = ColorData.blue;
                break;
            case Belong.enemy:
                image.color = Color.red;
                break;
        }
    }
    /// <summary>
    /// 多次回合刷新的情况下需要计算当前回合数并进行显示
    /// </summary>
    private void CaculateTurnShow(out int surplusturn, out bool active) //返回当前算数和开启状态
    {
        try
        {
            // DTATimeConfig is read as "closed turns,open turns". A missing field or a non-number
            // lands in the catch, which logs the spot id and reports count 0 and inactive.
            int _onTurn = int.Parse(spotInfo.DTATimeConfig.Split(',')[0]);
            int _offTurn = int.Parse(spotInfo.DTATimeConfig.Split(',')[1]);
            if (GameData.missionAction == null)
            {
                // Before the mission starts the airfield is shown closed with the full closed
                // count remaining.
                active = false;
                surplusturn = _onTurn;
            }
            else
            {
                // The turn is folded into one cycle of closed plus open turns, numbered 1 to cycle
                // length. With config "2,3": turn 7 gives 2, so closed with 2+1-2 = 1 turn left;
                // turn 3 gives 3, so open with 6-3 = 3 left; turn 5 gives 0, mapped to 5, so open
                // with 1 left.
                int _a_turn = GameData.missionAction.turn % (_onTurn + _offTurn);   //获取当前回合
                if (_a_turn == 0)   //取模为零表示为第一个周期的最后一回合
                {
                    _a_turn = _onTurn + _offTurn;
                }

                if (_a_turn <= _onTurn) //灭绝状态
                {
                    active = false;
                    surplusturn = _onTurn + 1 - _a_turn;
                }
                else
                {
                    active = true;
                    surplusturn = (_onTurn + _offTurn + 1) - _a_turn;
                }
                NDebug.Log("当前回合" + GameData.missionAction.turn + "a_turn" + _a_turn + "surplusturn" + surplusturn + "状态" + active, "");
            }
        }
        catch (Exception _ex)
        {
            NDebug.LogError("当前点active_cycle填表有误！" + spotInfo.id + _ex.Message, "");
            surplusturn = 0;
            active = false;
        }
    }
    /// <summary>
    /// 语居过程中自然捕获转换点
    /// </summary>
    /// <param name="spotType"></param>
    public void TransformSpotType(SpotType spotType)
    {
        // Setting the current type does nothing; otherwise the type changes at once and only the
        // visual flips.
        if (spotType != type)
        {
            type = spotType;
            // The tween collapses X to zero, and the delayed callback 0.41 s later swaps the
            // sprite and expands it back.
            tweenScale.from = new Vector3(1, 1, 1);
            tweenScale.to = new Vector3(0, 1, 1);
            tweenScale.easeType = Ease.InCirc;
            tweenScale.Play();
            CommonController.Invoke(() =>
            {
                // Only DTA and MultiLayerDTA get the airfield sprite; every other target type
                // shows the command-post sprite.
                if (type == SpotType.DTA || type == SpotType.MultiLayerDTA)
                {
                    image.sprite = spriteDTA;
                }
                else
                {
                    image.sprite = spriteCA;
                }
                tweenScale.from = new Vector3(0, 1, 1);
                tweenScale.to = new Vector3(1, 1, 1);
                tweenScale.easeType = Ease.OutCirc;
                tweenScale.Play();
            }, 0.41f, this);
        }
    }

    public void OnClick()
    {
        // 在规定地区部署
        // 部署阶段
        /* 若存在spotAction、（部署时）
         *      则阻止选择.
         * */
        if (spotAction != null)
        {
            // A spot that already holds any team id ignores clicks here, in both phases.
            if (spotAction.enemyTeamId != 0 || spotAction.friendlyTeamId != 0)
            {
                return;
            }
        }
        // During deployment a team may only go on a friendly spot whose type is not command post,
        // radar, limited supply or timed airfield; each refusal has its own message and the method
        // ends either way.
        if (DeploymentController.isDeplyment)
        {
            if (belong != Belong.friendly)
            {
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.只能把队伍部署在我方的_79));
            }
            else if(type == SpotType.CA || type == SpotType.Radar || type == SpotType.LimitedSupply)
            {
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.只能将队伍部署在指挥部_80));
            }
            else if (type == SpotType.TimeDTA)
            {
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.当前机场状态不可用_81));
            }
            else
            {
                DeploymentController.TriggerDeployTeamEvent(this);
            }
            return;
        }
        // 行动阶段

        if (DeploymentController.CanDeploy(this)
            && DeploymentController.Instance.currentSelectedTeam != null
            && GameData.missionAction.ap > 0)
        {
            if (DeploymentController.Instance.CheckSpotConnect(this))
            {
                NDebug.Log("优先触发移动部署");
                DeploymentController.TriggerMoveCameraEvent(transform.localPosition);
                DeploymentMovingOptionController.Instance.Open(this);
                return;
            }
        }
        // With no action points, clicking a spot without a friendly team clears the selection,
        // except in simulation missions.
        if (GameData.missionAction.ap == 0
            && spotAction.friendlyTeamId == 0
            && GameData.currentSelectedMissionInfo.missionType != MissionType.simulation)
        {
            CommonController.MessageBox(Data.GetLang(100040));
            DeploymentController.TriggerSelectTeam(null);
            return;
        }

        // On night maps a deployable spot outside vision cannot be used.
        if (DeploymentController.CanDeploy(this) && Show == false)
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.夜战中非视野单位不可部_82));
            DeploymentController.TriggerSelectTeam(null);
            return;
        }
        var _currentMission = GameData.listMission.Find(m => m.missionInfo.id == GameData.currentSelectedMissionInfo.id);

        // Counts spots already holding a friendly team; at or above the mission's team limit no
        // more deployment is allowed. A limit of 0 skips the check.
        if (DeploymentController.CanDeploy(this) && Show == true && GameData.currentSelectedMissionInfo.limitTeam != 0)
        {
            List<DeploymentSpotController> _currentHasTeam = DeploymentController.Instance.listSpot.FindAll(spot=>  spot.spotAction != null && spot.spotAction.friendlyTeamId != 0);
            if (_currentHasTeam.Count >= GameData.currentSelectedMissionInfo.limitTeam)
            {

                {
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.部署梯队已达上限_83));
                    DeploymentController.TriggerSelectTeam(null);
                    return;
                }
            }
        }


        if (DeploymentController.Instance.currentSelectedTeam != null)
        {

            if (DeploymentController.Instance.CheckSpotConnect(this))
            {

                // A connected spot that the selected team still cannot enter is a one-way route;
                // the first time the image guide explains it, afterwards a message is shown.
                if (!DeploymentController.Instance.CheckTeamCanMove(this))
                {
                    if (!CommonGuideController.Instance.CheckGuide(GuideType.isOneWayPoint))
                    {
                        GuideImageGuideController.Open("UGUIPrefabs/Guide/ImageGuide", null);
                        GuideImageGuideController.Instance.Init(GuidePattern.OneWayPoint);

                    }
                    else
                    {
                        CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.反向不可移动_85));

                    }
                    DeploymentController.TriggerSelectTeam(null);
                    return;
                }
            }
        }
        NDebug.Log("触发选择队伍");
        // Falling through all checks means a plain selection: move options close and the
        // controller selects this spot.
        DeploymentMovingOptionController.Instance.Close();
        DeploymentController.TriggerSelectSpot(this);
    }

    public void OnDrop(PointerEventData eventData)
    {
    }

    public void DeploymentHQNotice()
    {
        // Spawns the notice circle on this spot and waits for a team to be created here.
        var _transNotice = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Deployment/DeploymentCircle") as GameObject).GetComponent<Transform>();
        transNotice = _transNotice;
        _transNotice.transform.SetParent(transform, false);
        DeploymentController.CreateTeamEvent += DeploymentController_TriggerCreateTeamEvent;
    }

    private void DeploymentController_TriggerCreateTeamEvent(DeploymentSpotController spot, int teamId, Belong belong, bool grow)
    {
        // Creation events for other spots are ignored; the handler removes itself after the first
        // match, so the notice hides once.
        if (spot == this)
        {
            DeploymentController.CreateTeamEvent -= DeploymentController_TriggerCreateTeamEvent;
            transNotice.gameObject.SetActive(false);
        }
    }

    private void HideNotice()
    {
        if (transNotice)
        {
            transNotice.gameObject.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click that ends a map drag is ignored so panning does not select spots.
        if (DeploymentMapDragController.Instance.isDrag)
        {
            return;
        }
        OnClick();


        // Any active guide is told its target was clicked after the spot has handled the click.
        if (GuideManagerController.Instance)
        {
            GuideManagerController.Instance.OnClickTargetButton();
        }
    }
}
