using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;
using GF.Battle;
using System;

public class GuideManagerController : MyMonoBehaviour
{
    #region 字段
    //存放硬核剧情文字的文本
    public TextAsset txt;

    //存放硬核剧情数据的双向链表
	LinkedList<GuideDialogueData>linkedListData;   
	
    //存放一份经过ReadTxt后分开的数据以供读取
	string[] splitText;

    //双向链表中一个节点
    LinkedListNode<GuideDialogueData> currentNode = null;

    bool canPlay;

    //用来遮蔽的图片
    public Image top,left,right,bottom;

    //镜头会聚焦到的目标
    public RectTransform rectTransformTarget;

    public GameObject parent;

    //插值运算用的临时变量
    float picPosTime;
	float picAlphaTime;

    //配图节点
    public GameObject goRightImage;
    public GameObject goLeftImage;

    RectTransform picRight;
	RectTransform picLeft;
    Image imageRight;
    Image imageLeft;

    public GameObject buttonSkipLeft;
    public GameObject buttonSkipRight;

    public Button buttonNext;

    //配图移动速度
    public float positionSpeed;

    //配图显现速度
    public float picALerpSpeed;

    //镜头需要到的目标
    RectTransform target;

    Button buttonTarget;

    //对话提示框的左上，左下，右上，右下
    public GameObject guideDialogueLeftTop, guideDialogueLeftBottom, guideDialogueRightTop, guideDialogueRightBottom;

    public GameObject buttonYesIKnow;

    public GameObject goMask;

    public GameObject goMask1;

    bool isRightToLeft;

    public GuideType currentGuide;

    GuideDialogueData tmpData;
	//单例模式。
	private static GuideManagerController Inst;

    CanvasGroup canvasGroupTarget;

    public Animator animatorLittleHand;

    public bool canInit;

    System.Action guideAction = null;

    int feedNum;
	#endregion
	#region 属性
	//取得单例。
	public static GuideManagerController Instance
	{ 
		get { return Inst; }
	}
	
	//是否在销毁后保留单例的副本不予销毁,在必要时由其他执行了DontDestroyOnLoad函数的对象调用，不应由当前单例对象在其他地方调用。
	public bool dontDestroyInstance = false;
	#endregion
    #region 方法
    
    #region Unity提供的基本方法
    private void Awake() 
    {
		Inst = this;
        canPlay = false;
        linkedListData = new LinkedList<GuideDialogueData>();
        
        picRight = goRightImage.GetComponent<RectTransform>();
        imageRight = goRightImage.GetComponent<Image>();
        picLeft = goLeftImage.GetComponent<RectTransform>();
        imageLeft = goLeftImage.GetComponent<Image>();
        
        canvasGroupTarget = rectTransformTarget.GetComponent<CanvasGroup>();
        picAlphaTime = 0;
        picPosTime = 0;
    }
	
	void OnDestroy()
    {
        //保留单例对象副本，引用情况在外部进行控制
        if (dontDestroyInstance)
        {
            return;
        }
        Inst = null;
		NDebug.Log("DestoryGuideManager",string.Empty);
    }

    void Start()
    {
        if(canInit)
            InitializeData();
    }

    public void InitializeData()
    {
        #region Try

        // Any failure during setup, such as a missing field or a bad line, ends the whole tutorial
        // through Skip rather than leaving half a guide on screen.
        try                             //由于引导板没有实例化所以会抛出一个异常
        {
            goMask.SetActive(true);
            string str = txt.text;
            // Full-width brackets and colon are turned into ASCII first, so the Between markers
            // and the ':' split below match lines typed with either input mode.
            str = str.Replace('（', '(').Replace('：', ':').Replace('）', ')');
            // Guide lines are split on CRLF only. A file saved with bare LF line endings becomes
            // one single entry, and parsing that entry throws, so the catch skips the whole guide.
            splitText = str.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            for (int i = 0; i < splitText.Length; i++)
            {
                // Blank lines are dropped, so a trailing CRLF at the end of the file does not add
                // an empty step.
                if (splitText[i] != string.Empty)
                {
                    tmpData = new GuideDialogueData();
                    // A line has the form "(image-dialogue)", then ":content", with "#target#" and
                    // "^hand^" inside it. A line missing any marker makes Between throw, and the
                    // whole guide is skipped.
                    tmpData.guideImagePosition = Between(splitText[i], "(", "-");      //图片在哪边出现
                    tmpData.guideDialoguePosition = Between(splitText[i], "-", ")");        //文本显示在哪边
                    // Only the piece after the first ':' is kept as dialogue. A colon inside the
                    // dialogue text cuts the content short, and a line with no ':' throws
                    // IndexOutOfRange, which ends in Skip.
                    tmpData.content = splitText[i].Split(':')[1];                   //文本内容
                    tmpData.guideTargetName = Between(splitText[i], "#", "#");      //关注的object的名字
                    tmpData.guideHandPosition = Between(splitText[i], "^", "^");   //小手的方位
                    linkedListData.AddLast(tmpData);

                }
            }

            #region Initialize
            // An empty file leaves First null. The next line then throws a NullReferenceException,
            // and the catch calls Skip.
            currentNode = linkedListData.First;
            GetTargetByName(currentNode.Value.guideTargetName);
            if (currentNode.Value.guideImagePosition == "RightPic")
            {
                picRight.localPosition = new Vector2(1438.0f, picRight.localPosition.y);
                imageRight.color = new Color(1, 1, 1, 0);
                isRightToLeft = true;
            }
            if (currentNode.Value.guideImagePosition == "LeftPic")
            {
                // The y value is read from the right picture, not the left one, so the left art
                // starts at the right art's height.
                picLeft.localPosition = new Vector2(-1438.0f, picRight.localPosition.y);
                imageLeft.color = new Color(1, 1, 1, 0);
                isRightToLeft = false;
            }
            // A single space in the image slot means the step has no character art. Its dialogue
            // box is shown at once instead of waiting for the slide-in in Update.
            if (currentNode.Value.guideImagePosition == " ")
            {

                SetPicAndDialoguePosition();
            }
            // Angles follow the hand sprite pointing down at 0 degrees. "Up" turns it 180 and
            // "Left" turns it -90. An unknown direction keeps 0.
            float angle = 0;
            canPlay = true;
            if (currentNode.Value.guideHandPosition != "none")
            {
                switch (currentNode.Value.guideHandPosition)
                {
                    case "Up":
                        angle = 180.0f; break;
                    case "Right":
                        angle = 90.0f; break;
                    case "Down":
                        angle = 0.0f; break;
                    case "Left":
                        angle = -90.0f; break;
                }
                animatorLittleHand.transform.eulerAngles = new Vector3(0, 0, angle);
            }
            #endregion
            #region Skip

            CountSkipRestTime();

            #endregion
        }

        #endregion
        #region Catch

        catch
        {
            Skip();           //出现了异常就保险一点销毁
        }

        #endregion
    }

	void Update()
	{
        #region Try
        
        // If the target has been destroyed, for example an enemy removed from the board, reading
        // target throws. The catch ends the tutorial instead of letting Update throw every frame.
        try                         //应对敌人清除的情况
        {
            
            // While goMask1 is active, target may be null, for example after "GuideArea3", so the
            // cutout is not tracked at all.
            if (goMask1.activeSelf) return;
            
            // The highlight frame follows the target every frame. Mask is only recomputed when the
            // position or size really changes, which covers targets that move or resize after they
            // are found.
            if (rectTransformTarget.position != target.position
                || rectTransformTarget.sizeDelta.x != target.rect.width
                || rectTransformTarget.sizeDelta.y != target.rect.height)
            {
                rectTransformTarget.position = target.position;
                rectTransformTarget.sizeDelta = new Vector2(target.rect.width, target.rect.height);
                Mask(rectTransformTarget);
            }
            if (canPlay)
            {
                canvasGroupTarget.blocksRaycasts = true;
                // picPosTime and picAlphaTime are never reset here. Only the first step animates
                // from the start; later steps are already at the end of their lerp.
                if (currentNode.Value.guideImagePosition != " ")
                {
                    if (isRightToLeft)
                    {
                        goRightImage.SetActive(true);
                        // The lerp factors are not scaled by time, so slide speed depends on frame
                        // rate. With positionSpeed 0.05, the art reaches 774 after about 20
                        // frames. Lerp clamps the factor at 1, so the slide stops at 774.
                        picRight.localPosition = new Vector2(Mathf.Lerp(1438.0f, 774.0f, picPosTime += positionSpeed), picRight.localPosition.y);
                        imageRight.color = new Color(1, 1, 1, Mathf.Lerp(0, 1, picAlphaTime += picALerpSpeed));
                        if (picRight.localPosition.x <= 774.0f)
                        {
                            // The dialogue appears only when both the slide and the fade have
                            // finished. If picALerpSpeed is 0, alpha never reaches 1 and the
                            // dialogue never shows.
                            if (imageRight.color.a == 1.0f)
                            {
                                // SetPicAndDialoguePosition clears canPlay, so this branch runs
                                // once per step.
                                SetPicAndDialoguePosition();
                            }
                        }
                    }
                    else
                    {
                        goLeftImage.SetActive(true);
                        picLeft.localPosition = new Vector2(Mathf.Lerp(-1438.0f, -773.0f, picPosTime += positionSpeed), picLeft.localPosition.y);
                        imageLeft.color = new Color(1, 1, 1, Mathf.Lerp(0, 1, picAlphaTime += picALerpSpeed));
                        if (picLeft.localPosition.x >= -773.0f)
                        {
                            if (imageLeft.color.a == 1.0f)
                            {
                                SetPicAndDialoguePosition();
                            }
                        }
                    }

                }
            }
            // On a "Canvas" step the whole screen is the target, so any click while raycasts are
            // blocked closes the current guide.
            if (Input.GetMouseButtonDown(0) && canvasGroupTarget.blocksRaycasts == true && currentNode.Value.guideTargetName == "Canvas")
            {
                DestroyGuideImmidiately();

            }
        #endregion
        #region Catch
		}
        catch
        {
            Skip();
        }
        #endregion
	}
    /// <summary>
    /// 非头结点的配图和对话框出现情况
    /// </summary>
    public void SetPicAndDialoguePosition()
    {
        // An unknown position string shows no box, but the step still advances and its input rules
        // still apply.
        switch (currentNode.Value.guideDialoguePosition)
        {
            case "LeftTop":
                guideDialogueLeftTop.SetActive(true);
                guideDialogueLeftTop.GetComponentInChildren<Text>().text = currentNode.Value.content;
                break;
            case "LeftBottom":
                guideDialogueLeftBottom.SetActive(true);
                guideDialogueLeftBottom.GetComponentInChildren<Text>().text = currentNode.Value.content;
                break;
            case "RightTop":
                guideDialogueRightTop.SetActive(true);
                guideDialogueRightTop.GetComponentInChildren<Text>().text = currentNode.Value.content;
                break;
            case "RightBottom":
                guideDialogueRightBottom.SetActive(true);
                guideDialogueRightBottom.GetComponentInChildren<Text>().text = currentNode.Value.content;
                break;
        }
        // After the dialogue is shown, Update stops animating the art.
        canPlay = false;
        // Raycasts are let through the highlight frame so the real control beneath it can be
        // clicked. A "Canvas" step keeps blocking, so the click is caught in Update instead.
        if (currentNode.Value.guideTargetName != "Canvas")
        {
            canvasGroupTarget.blocksRaycasts = false;
        }
    }
    /// <summary>
    /// 消去本对话框，显示下一个对话框内容
    /// </summary>
    public void ContentReload()
    {
        // On the last node Next is null. ReadTxtLine treats that as the end and destroys the
        // guide.
        currentNode = currentNode.Next;
        ReadTxtLine();
    }
    void Mask(RectTransform tempTarget)
    {
        if (currentNode != null)
        {
            // The four dim panels surround the cutout: top and bottom are full width, left and
            // right are as tall as the target. With ScreenHeight 1152, a 200-high target at y 100
            // gives top = (1152-200)/2 - 100 = 376.
            top.rectTransform.sizeDelta = new Vector2(2048, (MyMonoBehaviour.ScreenHeight - tempTarget.rect.height) / 2 - tempTarget.localPosition.y);
            left.rectTransform.localPosition = new Vector3(left.rectTransform.localPosition.x, (tempTarget.localPosition.y), 0);
            // Side widths use the top panel's width of 2048. An 848-wide target at x 100 gives
            // left = (2048-848)/2 + 100 = 700 and right = 500.
            left.rectTransform.sizeDelta = new Vector2((top.rectTransform.rect.size.x - tempTarget.rect.width) / 2 + tempTarget.localPosition.x, tempTarget.rect.height);
            bottom.rectTransform.sizeDelta = new Vector2(2048, (MyMonoBehaviour.ScreenHeight - tempTarget.rect.height) / 2 + tempTarget.localPosition.y);
            right.rectTransform.localPosition = new Vector3(right.rectTransform.localPosition.x, (tempTarget.localPosition.y), 0);
            right.rectTransform.sizeDelta = new Vector2((top.rectTransform.rect.size.x - tempTarget.rect.width) / 2 - tempTarget.localPosition.x, tempTarget.rect.height);
            if (currentNode.Value.guideHandPosition == "none")
            {
                animatorLittleHand.gameObject.SetActive(false);
            }
            else
            {
                animatorLittleHand.gameObject.SetActive(true);
                switch (currentNode.Value.guideHandPosition)
                {
                    // The hand sits 80 units outside the edge of the highlight it points at.
                    // "LerpMove2" takes the right-hand position.
                    case "Up": animatorLittleHand.GetComponent<RectTransform>().localPosition = new Vector2(0, rectTransformTarget.rect.height / 2 + 80); break;
                    case "Right": animatorLittleHand.GetComponent<RectTransform>().localPosition = new Vector2(rectTransformTarget.rect.width / 2 + 80, 0); break;
                    case "Down": animatorLittleHand.GetComponent<RectTransform>().localPosition = new Vector2(0, -rectTransformTarget.rect.height / 2 - 80); break;
                    case "Left": animatorLittleHand.GetComponent<RectTransform>().localPosition = new Vector2(-rectTransformTarget.rect.width / 2 - 80, 0); break;
                    case "LerpMove2": animatorLittleHand.GetComponent<RectTransform>().localPosition = new Vector2(rectTransformTarget.rect.width / 2 + 80, 0); break;
                }
            }

        }
    }
    void GoOnNext()
    {
        ClearGuideDialogue();
        ContentReload();
    }
    void ClearGuideDialogue()
    {
        // ClearGuideDialogue may run after the singleton is gone. The null test on Instance stops
        // it touching objects that are already destroyed.
        if (Instance)
        {
            #region 更新一下对话框
            goLeftImage.SetActive(false);
            goRightImage.SetActive(false);
            guideDialogueLeftTop.SetActive(false);
            guideDialogueLeftBottom.SetActive(false);
            guideDialogueRightTop.SetActive(false);
            guideDialogueRightBottom.SetActive(false);
            #endregion
        }
    }
    public void OnClickSkipButton()
    {
        //这里多一个弹框
        CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.是否跳过全部的新手引导_93),Skip);
    }
    public void Skip()
    {
        // The battle guide may pause time. Skip restores normal speed so the game does not stay
        // frozen.
        Time.timeScale = 1;
        #region Button移除
        if (buttonTarget != null)
        {
            buttonTarget.onClick.RemoveListener(OnClickTargetButton);
            // These steps also subscribe to static DeploymentController events. Those handlers
            // must be removed here or they would keep calling a destroyed guide. The removal only
            // runs when a target button exists.
            if (currentNode.Value.guideTargetName == "DeploymentFriendlyTeamController")
            {

                DeploymentController.SelectTeamEvent -= OnClickDeploymentFriendlyTeam;
            }
            if (currentNode.Value.guideTargetName == "ShowTeamInfoEvent")
            {
                DeploymentController.ShowTeamInfoEvent -= OnClickShowTeamInfoEvent;
            }
            buttonTarget = null;
        }
        #endregion
        // Skipping during a formation tile step must clear the guide flag, or the formation screen
        // would stay in guide mode.
        if (currentNode.Value.guideTargetName == "TileGuide" || currentNode.Value.guideTargetName == "Button确定")
        {
            if (Application.loadedLevelName == "Formation")
            {
                FormationSettingController.Instance.isGuide = false;
            }
        }
        // Every guide stage is marked done, so skipping ends the whole tutorial and not only this
        // script.
        for (int i = 0; i < CommonGuideController.Instance.arrGuideStatus.Length; i++)
        {
            CommonGuideController.Instance.arrGuideStatus[i] = true;
        }
        // The guide objects are torn down later through currentAction, presumably after the
        // progress request below. The action clears itself so it runs only once.
        CommonGuideController.Instance.currentAction = () =>
        {
            Utility.Destroy(CommonGuideController.Instance.gameObject);
            DestroyImmediate(parent);
            CommonGuideController.Instance.currentAction = null;

        };
        MelvofenAndroidUserCenter.CompletedTutorial();
        CommonGuideController.Instance.RequestSetGuideInfo();
	}
    public class GuideDialogueData
    {
        public string guideImagePosition;
        public string guideDialoguePosition;
        public string content;
        public string guideTargetName;
        public string guideHandPosition;
    }
    /// <summary>
    /// Returns the text between the first leftstr and the next rightstr after it. With the same
    /// marker on both sides, Between("a#X#b","#","#") gives "X". A missing right marker makes
    /// Substring throw.
    /// </summary>
    public string Between(string str, string leftstr, string rightstr)
    {
        int startIndex = str.IndexOf(leftstr) + leftstr.Length;
        string tempStr = str.Substring(startIndex, str.IndexOf(rightstr, startIndex) - startIndex);
        return tempStr;
    }
    void ReadTxtLine()
    {
        #region Try

        // Any failure while moving to the next step, such as a missing object, skips the whole
        // tutorial.
        try                     //如果没过PASS的话，currentNode为空，会出问题
        {

            #region Skip
            // Each step restarts the 10-second delay before the skip button appears.
            CountSkipRestTime();

            #endregion
            // Three cases end the guide: the script has run out, a line has an empty target, or in
            // the second formation guide team 1 has fewer than 4 guns when the "TeamLabel 2" step
            // comes up.
            if (currentNode == null || currentNode.Value.guideTargetName == string.Empty||(currentGuide==GuideType.isFormation2Type1&&currentNode.Value.guideTargetName== "TeamLabel 2"&&GameData.listGun.FindAll(g=>g.teamId==1).Count<4))
            {
                DestroyGuideImmidiately();
            }
            else
            {
                if (currentNode.Value != null && currentNode.Value.guideTargetName != string.Empty)
                {

                    // The guide is raised to the top so it draws over panels that opened in the
                    // meantime.
                    parent.transform.SetAsLastSibling();
                    if (currentNode.Value.guideTargetName != null)
                        GetTargetByName(currentNode.Value.guideTargetName);

                    switch (currentNode.Value.guideImagePosition)
                    {
                        case "RightPic":
                            goRightImage.SetActive(true);
                            goLeftImage.SetActive(false);
                            break;
                        case "LeftPic":
                            goRightImage.SetActive(false);
                            goLeftImage.SetActive(true);
                            break;
                        case " ":
                            goRightImage.SetActive(false);
                            goLeftImage.SetActive(false);
                            break;
                    }
                    // Later steps show their dialogue at once. Only the first step waits for the
                    // art to slide in.
                    SetPicAndDialoguePosition();

                    #region GuideHand相关

                    if (currentNode.Value.guideHandPosition == "none")
                    {
                        animatorLittleHand.gameObject.SetActive(false);
                        Mask(rectTransformTarget);
                    }
                    else
                    {
                        animatorLittleHand.gameObject.SetActive(true);
                        // The mask is rebuilt before the hand is positioned, because Mask places
                        // the hand relative to the new frame.
                        Mask(rectTransformTarget);
                        switch (currentNode.Value.guideHandPosition)
                        {
                            case "Up": animatorLittleHand.transform.eulerAngles = new Vector3(0, 0, 180); animatorLittleHand.Play("LerpMove"); break;
                            case "Right": animatorLittleHand.transform.eulerAngles = new Vector3(0, 0, 90); animatorLittleHand.Play("LerpMove"); break;
                            case "Down": animatorLittleHand.transform.eulerAngles = new Vector3(0, 0, 0); animatorLittleHand.Play("LerpMove"); break;
                            case "Left": animatorLittleHand.transform.eulerAngles = new Vector3(0, 0, -90); animatorLittleHand.Play("LerpMove"); break;
                            case "LerpMove2": animatorLittleHand.transform.eulerAngles = new Vector3(0, 0, 90); animatorLittleHand.Play("LerpMove2"); break;
                            default: animatorLittleHand.Play("LerpMove"); break;
                        }
                    }
                    #endregion
                }
            }
        }

        #endregion
        #region Catch

        catch
        {
            Skip();     //只要出现了问题就所以回调函数的最后存在一个销毁，异常，单例，所有的异常都用一个Skip方法来应对
        }

        #endregion
    }

    public void OnClickNext()
    {
        // The Next button is only for steps with no real control to press, so it hides itself and
        // advances the same way a target click does.
        buttonNext.gameObject.SetActive(false);
        OnClickTargetButton();
    }

    public void GetTargetByName(string name)
    {
        #region Try

        try                 //由于敌人删除了或者没有生成对象找不到需要设的目标，所以会抛出异常
        {
            switch (name)
            {
                case "Canvas":
                    target = CommonController.MainCanvas.GetComponent<RectTransform>();
                    canvasGroupTarget.blocksRaycasts = true;
                    break;
                case "CanvasSpecial":
                    target = CommonController.MainCanvas.GetComponent<RectTransform>();
                    buttonYesIKnow.SetActive(true);
                    break;
                case "Labels":
                    // If team 1 already has 5 guns, team building is jumped straight to the last
                    // line.
                    if (currentGuide==GuideType.isFormation2Type1&&GameData.dictTeam[1].Count>=5)
                    {
                        currentNode = linkedListData.Last;
                        ReadTxtLine();
                    }
                    else if (currentGuide == GuideType.isFormation)
                    {
                        target = GameObject.Find("Labels").transform.GetChild(2).GetChild(0).GetComponent<RectTransform>();
                    }
                    else
                    {
                        target = GameObject.Find("Empty").transform.parent.GetComponent<RectTransform>();
                    }
                    break;
                case "ItemsFindFirstOne":
                    target = GameObject.Find("Items").transform.GetChild(1).GetComponent<RectTransform>();
                    break;
                case "GuideArea1":
                    buttonNext.gameObject.SetActive(true);
                    GameObject.Find("PauseButton").SetActive(false);
                    // These cases do their extra setup and then fall through to the lookup by name
                    // in default.
                    goto default;
                case "GuideArea2":
                    BattleController.Instance.SwitchFormationEvent += OnClickSwitchFormation;
                    goto default;
                case "GuideArea3":
                    // A null target stops the cutout. goMask1 covers the screen and Update skips
                    // tracking.
                    target = null;
                    goMask1.SetActive(true);
                    goMask.SetActive(false);
                    break;
                case "Items":
                    ClearGuideDialogue();
                    // Every character button, inactive ones included, advances the guide. "Items2"
                    // removes them again, but only from buttons that are active at that time.
                    List<Button> buttons = GameObject.Find("Canvas/CharacterList/Items").GetComponentsInChildren<Button>(true).ToList();

                    foreach (Button b in buttons)
                    {
                        b.onClick.AddListener(OnClickTargetButton);
                    }
                    // These steps reuse the frame itself as the target, with a fixed rectangle.
                    // Its height is converted from the 1152 reference height by ExchangeVector2Y.
                    target = rectTransformTarget;
                    target.localPosition = new Vector2(-151, -78);
                    target.sizeDelta = new Vector2(1745, ExchangeVector2Y(1000));
                    break;
                case "Items0":
                    if(currentGuide==GuideType.isFormation)
                    {
                        ClearGuideDialogue();//这里的Items是所有的CommonCharacterListLabelHolderController
                        CommonCharacterListLabelHolderController c = GameObject.Find("CharacterList").GetComponent<CommonCharacterListController>().listHolder.Find(holder => holder.gun.info.id == 2);
                        target = c.transform.GetComponent<RectTransform>();
                    }
                    break;
                case "Items2":
                    buttons = GameObject.Find("Canvas/CharacterList/Items").GetComponentsInChildren<Button>().ToList();
                    foreach (Button b in buttons)
                    {
                        b.onClick.RemoveListener(OnClickTargetButton);
                    }
                    // Feeding then advances only when the feed counter reaches exactly 4.
                    CommonGuideController.Instance.feedCount += CountFeedNum;
                    target = rectTransformTarget;
                    target.localPosition = new Vector2(-151, -78);
                    target.sizeDelta = new Vector2(1745, ExchangeVector2Y(1000));
                    break;
                case "Items3":
                    ClearGuideDialogue();
                    target = rectTransformTarget;
                    target.localPosition = new Vector2(-151, -78);
                    target.sizeDelta = new Vector2(1745, ExchangeVector2Y(1000));
                    break;
                case "Items4":
                    {
                        ClearGuideDialogue();
                        CommonCharacterListLabelHolderController c = new CommonCharacterListLabelHolderController();
                        // The gun to highlight depends on how many guns team 2 already has. With 3
                        // or more, c stays a component created with new and has no GameObject, so
                        // the line after the switch throws and the catch calls Skip.
                        switch (GameData.listGun.FindAll(g => g.teamId == 2).Count)
                        {
                            case 0:
                                c = GameObject.Find("CharacterList").GetComponent<CommonCharacterListController>().listHolder.Find(holder => holder.gun.info.id == 10);
                                break;
                            case 1:
                                c = GameObject.Find("CharacterList").GetComponent<CommonCharacterListController>().listHolder.Find(holder => holder.gun.info.id == 90);
                                break;
                            case 2:
                                c = GameObject.Find("CharacterList").GetComponent<CommonCharacterListController>().listHolder.Find(holder => holder.gun.info.id == 71);
                                break;
                        }
                        target = c.transform.GetComponent<RectTransform>();
                        break;
                    }
                case "Items5":
                    ClearGuideDialogue();
                    // Gun 29 is pointed at while team 1 has 3 or fewer guns, otherwise gun 25.
                    CommonCharacterListLabelHolderController holder1 = GameObject.Find("CharacterList").GetComponent<CommonCharacterListController>().listHolder.Find(holder => holder.gun.info.id == ((GameData.listGun.FindAll(g => g.teamId == 1).Count <= 3) ? 29 : 25));
                    target = holder1.transform.GetComponent<RectTransform>();
                    break;
                case "DeploymentFriendlyTeamController":
                    {
                        DeploymentController.SelectTeamEvent += OnClickDeploymentFriendlyTeam;
                        target = GameObject.Find("88").GetComponent<RectTransform>();
                        break;
                    }
                case "ShowTeamInfoEvent":
                    {
                        DeploymentController.ShowTeamInfoEvent += OnClickShowTeamInfoEvent;
                        target = GameObject.Find("88").GetComponent<RectTransform>();
                        break;
                    }
                case "TileGuide":
                    FormationSettingController.Instance.isGuide = true;
                    // The guide's parent moves under TileCanvas so the frame lines up with the
                    // formation tiles.
                    transform.parent.transform.SetParent(GameObject.Find("TileCanvas").transform, false);
                    target= rectTransformTarget;
                    target.localPosition = new Vector2(-797, 204);
                    target.sizeDelta = new Vector2(319, 642);
                    break;
                case "MissionBar(Clone)":
                    SetIntroduce();
                    target = GameObject.Find("MissionButton").GetComponent<RectTransform>();
                    Transform MissionBarBriships = GameObject.Find("Canvas/Combat/Mission/ToggleGroup").transform;
                    // Only the first three mission entries stay visible during the guide.
                    for (int i = 3; i < 6; i++)
                    {
                        MissionBarBriships.GetChild(i).gameObject.SetActive(false);
                    }
                    break;
                case "MissionBar2":
                    SetIntroduce();
                    Transform MissionBarBriships1 = GameObject.Find("Canvas/Combat/Mission/ToggleGroup").transform;
                    target = MissionBarBriships1.GetChild(2).GetComponentInChildren<Button>().GetComponent<RectTransform>();
                    for (int i = 3; i < 6; i++)
                    {
                        MissionBarBriships1.GetChild(i).gameObject.SetActive(false);
                    }
                    break;
                case "MissionBar3":
                    // This runs on the next invoke with a zero delay, so the mission panel has
                    // already been built when the guide moves on.
                    CommonController.Invoke(() => { SetIntroduce(); ContentReload(); }, 0, this);
                    break;
                case "SimCombatSelection":
                    _tBaseUIInstance<MissionSelectionController>.Instance.guideAction2 = InvokeSimulationAction;
                    goto default;
                case "IOPInProgress":
                    CommonController.Invoke(() =>
                    {
                        Transform slots = GameObject.Find("Slots").GetComponent<Transform>();
                        for (int i = 3; i <= 8; i++)
                        {
                            slots.GetChild(i).gameObject.SetActive(false);
                        }
                    }, 0, this);
                    goto default;
                case "Finished":
                    Transform itemsGrid2 = GameObject.Find("Items").GetComponent<Transform>();
                    for (int i = 4; i < itemsGrid2.childCount; i++)
                    {
                        itemsGrid2.GetChild(i).gameObject.SetActive(false);
                    }
                    goto default;
                case "Button立即完成":
                    transform.parent.SetAsLastSibling();
                    goto default;
                case "90":
                    DeploymentFriendlyTeamController deploymentFriendlyTeamController = GameObject.Find("Main/Active/Friendly/M1895").GetComponent<DeploymentFriendlyTeamController>();

                    if (!deploymentFriendlyTeamController.isSelected)
                        deploymentFriendlyTeamController.SelectFriendlyTeam();
                    DeploymentController.TriggerMoveCameraEvent(GameObject.Find("90").transform.localPosition);
                    goto default;
                case "Hotarea":
                    target = GameObject.Find("Hotarea").GetComponent<RectTransform>();
                    target.transform.SetAsLastSibling();
                    break;
                case "Campaign 1":
                    Transform campaign1 = GameObject.Find("Canvas/Sub/Campaign/ToggleGroup").transform;
                    target = campaign1.GetChild(1).GetComponent<RectTransform>();
                    break;
                case "TeamLabel 2":
                case "TeamLabelOperation":
                    Transform team = GameObject.Find("Team").transform;
                    target = team.GetChild(1).GetComponent<RectTransform>();
                    break;
                default:
                    // If the named object does not exist yet, the lookup is retried through Invoke
                    // until it appears. Meanwhile target keeps its old value.
                    if (GameObject.Find(currentNode.Value.guideTargetName) == null)
                    {
                        Invoke(InvokeStartAction, 0, false, name);
                    }
                    else
                    {
                        target = GameObject.Find(currentNode.Value.guideTargetName).GetComponent<RectTransform>();
                    }
                    break;


            }
            // A full-screen "Canvas" step has no button to hook. Any other target gets its first
            // child button wired so the guide advances.
            if (name != "Canvas" && target)     //有目标的话上面的灰色的Mask是会存在的
            {
                buttonTarget = target.GetComponentInChildren<Button>();
                if (buttonTarget != null)
                {
                    buttonTarget.onClick.AddListener(OnClickTargetButton);

                }
            }
            if (target)
            {
                goMask1.SetActive(false);
            }
        }

        #endregion
        #region Catch

        catch              //设置一个异常的话，因为GameObject都销毁了，目标销毁了，所以会抛出异常并由设置一个销毁函数来应对
        {
            Skip();
        }

        #endregion

    }

    public void OnClickTargetButton()
    {
        if (buttonTarget != null)
        {
            // The listener is removed before advancing so that a second press on the same button
            // does not skip a step.
            buttonTarget.onClick.RemoveListener(OnClickTargetButton);
            buttonTarget = null;
        }
        GoOnNext();
    }
    private void InvokeStartAction(object[] arrObject)
    {
        string name = (string)arrObject[0];
        GetTargetByName(name);
    }
    void InvokeSimulationAction()
    {
        Transform simMissionBarBriships2 = GameObject.Find("Canvas/SimCombat/Mission/ToggleGroup").transform;
        buttonTarget = simMissionBarBriships2.GetChild(1).GetComponentInChildren<Button>();
        target = buttonTarget.GetComponent<RectTransform>();
        buttonTarget = target.GetComponentInChildren<Button>();
        if (buttonTarget != null)
        {
            buttonTarget.onClick.AddListener(OnClickTargetButton);

        }
      
    }
    /// <summary>
    /// Feeding advances only at a count of exactly 4. Adds and removes both change the count, so
    /// reaching 4 again after a removal also advances.
    /// </summary>
    public void CountFeedNum(bool isAddOrSubtract)//这里加减都调用这个有可能减了又加到4
    {
        if (isAddOrSubtract)
        {
            feedNum++;
        }
        else
        {
            feedNum--;
        }
        if (feedNum == 4)
        {
            GoOnNext();
        }
    }
    #region 立即销毁引导函数，在对应按“下一步”的情况调用的
    /// <summary>
    /// Ending one guide script may start the next script of the chain, or record progress for it.
    /// Stages with no chain just close.
    /// </summary>
    public void DestroyGuideImmidiately()
    {
        if (guideAction != null)
            guideAction();
        switch (currentGuide)
        {
            case GuideType.isHomeToReinforcement:
                {
                    break;
                }
            
            case GuideType.isReinforcementStart:
                {
                    CommonGuideController.Instance.InstantiateGuideCanvas("TextData/Guide-ReinforcementQuickFinish", GuideType.isReinforcementQuickFinish);
                    break;
                }
            
            case GuideType.isReinforcementQuickFinish:
                {
                    break;
                }

            case GuideType.isHomeToFormation:
                {
                    break;
                }
            
            case GuideType.isFormation:
                {
                    CommonGuideController.Instance.InstantiateGuideCanvas("TextData/Guide-FormationBuildTeam", GuideType.isFormationBuildTeam);
                    break;
                }
            
            case GuideType.isFormationBuildTeam:
                {
                    CommonGuideController.Instance.InstantiateGuideCanvas("TextData/Guide-GoHome", GuideType.isGoHome);
                    break;
                }
            
            case GuideType.isHomeToFormation2:
                {
                    break;
                }
            
            case GuideType.isFormation2Type1:
                {
                    // The second formation guide only follows when team 1 already has 5 guns.
                    if (GameData.listGun.FindAll(g => g.teamId == 1).Count >= 5)
                    {                        
                        CommonGuideController.Instance.InstantiateGuideCanvas("TextData/Guide-Formation2Type2", GuideType.isFormation2Type2);                                              
                    }
                    break;
                }
            
            case GuideType.isFormation2Type2:
                {
                    break;
                }
            
            case GuideType.isFormation2:
                {
                    break;
                }
            
            case GuideType.isHomeToBuild:
                {
                    break;
                }
            
            case GuideType.isFactoryBuild:
                {
                    CommonGuideController.Instance.InstantiateGuideCanvas("TextData/Guide-GoHome", GuideType.isGoHome);
                    break;
                }
            
            case GuideType.isHomeToFeed:
                {
                    break;
                }
            
            case GuideType.isFeed:
                {
                    break;
                }
            
            case GuideType.isHomeToCombine:
                {
                    break;
                }
            
            case GuideType.isCombine:
                {
                    CommonGuideController.Instance.SetGuideFinish(GuideType.isCombine);
                    CommonGuideController.Instance.SetGuideFinish(GuideType.isHomeToCombine);
                    CommonGuideController.Instance.RequestSetGuideInfo();
                    break;
                }
            
            case GuideType.isHomeToMissionSelect:
                {
                    break;
                }
            
            case GuideType.isMissionSelect:
                {
                    break;
                }
            
            case GuideType.isDeployment:
                {
                    CommonGuideController.Instance.InstantiateGuideCanvas("TextData/Guide-DeploymentStartMission", GuideType.isDepolymentMissionBegin);
                    // The mission-start guide is opened and also marked finished right away.
                    CommonGuideController.Instance.SetGuideFinish(GuideType.isDepolymentMissionBegin);
                    break;
                }
            
            case GuideType.isAutoMissionToSub2Campaign1:
                {
                    MelvofenAndroidUserCenter.CompletedTutorial();
                    CommonGuideController.Instance.SetGuideFinish(GuideType.isAutoMissionToSub2Campaign1);
                    break;
                }
            
            case GuideType.isBattle:
                {
                    break;
                }
            
            case GuideType.isDeploymentFinishRound:
                {
                    CommonGuideController.Instance.SetGuideFinish(GuideType.isDeploymentFinishRound);
                    break;
                }
            
            case GuideType.isHomeToQuest:
                {
                    break;
                }
            
            case GuideType.isQuest1:
                {
                    break;
                }
            
            case GuideType.isQuest2:
                {
                    break;
                }
            
            case GuideType.isHomeToAutoMission:
                {
                    break;
                }
            
            case GuideType.isAutoMission:
                {
                    break;
                }
            
            case GuideType.isHomeToResearch:
                {
                    break;
                }
            
            case GuideType.isResearchStart:
                {
                    break;
                }
            
            case GuideType.isHomeToSimulationBattle:
                {
                    break;
                }
            
            case GuideType.isSimulationBattle:
                {
                    break;
                }
            
            case GuideType.isFactoryBuildQuickFinish:
                {
                    break;
                }
            
            case GuideType.isHomeToOperation:
                {
                    break;
                }
            
            case GuideType.isOperation:
                {
                    break;
                }
            
            case GuideType.isGoHome:
                {
                    break;
                }
            
            case GuideType.isReinforcementToHome:
                {
                    CommonGuideController.Instance.SetGuideFinish(GuideType.isReinforcementQuickFinish);
                    CommonGuideController.Instance.RequestSetGuideInfo();

                    break;
                }
		    //===========================onegun================================
            case GuideType.isFactoryDevelopEquip:
                {
                    CommonGuideController.Instance.currentAction = () =>
                    {
                        CommonGuideController.Instance.currentAction = null;
                    };

                    CommonGuideController.Instance.SetGuideFinish(GuideType.isHomeToFactoryDevelopEquip);

                    // 此时引导完成，正确设置当前引导进度
                    CommonGuideController.Instance.SetGuideFinish(GuideType.isFactoryDevelopEquip);

                    CommonGuideController.Instance.RequestSetGuideInfo();
                    break;
                }
            
            case GuideType.isMissionSelectToNewNightMission:
                {
                    // 此时引导完成，正确设置当前引导进度
                    CommonGuideController.Instance.SetGuideFinish(GuideType.isMissionSelectToNewNightMission);

                    CommonGuideController.Instance.RequestSetGuideInfo();
                    break;
                }
			//===========================首次时钟塔=============================
			case GuideType.isHomeToDefenseDrill:
                {
                    break;
                }
            
            case GuideType.isDefenseDrill:
                {
                    _tBaseUIInstanceDynamic<GuideImageGuideController>.Open("UGUIPrefabs/Guide/ImageGuide", null);
                    _tBaseUIInstance<GuideImageGuideController>.Instance.Init(GuidePattern.DefenseDrill);
                    break;
                }
            case GuideType.isDefenseDrillImage:
                {
                    break;
                }
            case GuideType.isOneWayPoint:
                {
                    break;
                }
			case GuideType.isOneSupply:
                {
                    break;
                }
			case GuideType.isDynamicAirport:
                {
                    break;
                }
            case GuideType.isDynamicEnemy:
                {
                    break;
                }

			//================================装备关联==================================
			case GuideType.isHomeToEquipStrengthen:
				{
					break;
				}
			case GuideType.isHomeToEquipCalibration:
				{
					break;
				}
			case GuideType.isEquipStrengthen:
				{
					_tBaseUIInstanceDynamic<GuideImageGuideController>.Open("UGUIPrefabs/Guide/ImageGuide", null);
					_tBaseUIInstance<GuideImageGuideController>.Instance.Init(GuidePattern.EquipStrengthen);
					break;
				}
			case GuideType.isEquipCalibration:
				{
 					_tBaseUIInstanceDynamic<GuideImageGuideController>.Open("UGUIPrefabs/Guide/ImageGuide", null);
					_tBaseUIInstance<GuideImageGuideController>.Instance.Init(GuidePattern.EquipCalibration);
					break;
				}
			case GuideType.isEquipStrengthenImage:
				{
					break;
				}
			case GuideType.isEquipCalibrationImage:
				{
					break;
				}
            //=================================特殊开因======================================
            case GuideType.isSpecialDevelop:
                {
                    CommonGuideController.Instance.SetGuideFinish(GuideType.isSpecialDevelop);
                    CommonGuideController.Instance.SetGuideFinish(GuideType.isHomeToSpecialDevelop);
                    CommonGuideController.Instance.RequestSetGuideInfo();
                    break;
                }
			default:

                {
                    // Guide types with no case of their own hand control back to
                    // CommonGuideController, so it can decide what runs next.
                    CommonGuideController.Instance.OnLevelWasLoaded();
                    break;
                }
                  
        }
        // goMask1 stays up so Update stops before the destroyed parent is used again.
        goMask1.gameObject.SetActive(true);
        DestroyImmediate(parent);
    }
	#endregion    
    #region 跳过的计时器
    /// <summary>
    /// Any pending timer is cancelled first, so there is only ever one countdown and the skip
    /// button shows 10 seconds after the latest step.
    /// </summary>
    public void CountSkipRestTime()
    {
        CommonController.CancelInvoke(this, InvokeShowSkip);
        buttonSkipRight.gameObject.SetActive(false);
        CommonController.Invoke(InvokeShowSkip, 10, this);
    }
    public void InvokeShowSkip()
    {
        buttonSkipRight.SetActive(true);
    }
    #endregion
    /// <summary>
    /// A CanvasGroup is added to Introduce, and only once, so it ignores clicks during the guide.
    /// </summary>
    public void SetIntroduce()
    {
        //如果存在CanvasGroup的话，不必添加组件
        if (!GameObject.Find("Introduce").GetComponent<CanvasGroup>())
        {
            CanvasGroup canvasGroup = GameObject.Find("Introduce").AddComponent<CanvasGroup>();
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
    }
    /// <summary>
    /// Converts a height given for a 1152-high layout to the current screen height, keeping the gap
    /// to the top. With ScreenHeight 1280, 1000 becomes 1128.
    /// </summary>
    public float ExchangeVector2Y(float y)
    {
        return ScreenHeight - (1152.0f - y);
    }
    public void OnClickSwitchFormation()
    {
        // Each of these event handlers unsubscribes itself, so a repeated event cannot advance the
        // guide twice.
        BattleController.Instance.SwitchFormationEvent -= OnClickSwitchFormation;
        Time.timeScale = 1;
        GoOnNext();
    }
    public void OnClickDeploymentFriendlyTeam(DeploymentFriendlyTeamController e)
    {
        DeploymentController.SelectTeamEvent -= OnClickDeploymentFriendlyTeam;
        GoOnNext();
    }
    public void OnClickShowTeamInfoEvent(int teamId)
    {
        DeploymentController.ShowTeamInfoEvent -= OnClickShowTeamInfoEvent;
        GoOnNext();
    }
    #endregion
    #endregion
}
