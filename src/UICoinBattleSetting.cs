/*
 * Panel opened before a simulator battle for the mission in GameData.currentSelectedMissionInfo.
 * It lays out five formation slots from BattleSimulatorDataHelper's gun list and shows the boss as
 * a looping spine model. It also offers ranking, formation editing, an explanation toggle and the
 * boss's reference stats. EnterBattle checks that the simulator is open today and the team isn't
 * empty, then asks for confirmation. On confirm it queues a SpotAction for each spot of the
 * mission and loads the Battle scene.
 */
using UnityEngine;
using UnityEngine.UI;
using GF.Battle;

public class UICoinBattleSetting : _tBaseUIInstanceDynamic<UICoinBattleSetting>
{
    public GameObject explainText;
    public GameObject[] dayNightIcon;
    public Transform teamRoot;
    public Transform gunRoot;
    public GameObject[] BGs;
    public GameObject teamItem;
    public GameObject refrenceButton;
    public GameObject refrenceRoot;
    public GameObject refrenceInfo;

    public UnityEngine.UI.Button btnRank
    {
        get { return uiHolder.GetUIElement<Button>("Panel/BGs/Rank"); }
    }

    public ExButton btnClose
    {
        get { return uiHolder.GetUIElement<ExButton>("Panel/Close"); }
    }

    protected override void InitUIElements()
    {
        // specialType is used directly as an index into dayNightIcon.
        dayNightIcon[(int)GameData.currentSelectedMissionInfo.specialType].SetActive(true);
        // With ranking turned off, the button is hidden instead of wired.
        if (GameFunctionSwitch.GetGameFuctionOpen(GameFunctionSwitch.GameFunction.Ranking))
        {
            btnRank.onClick.AddListener(GotoRank);
        }
        else
        {
            btnRank.gameObject.SetActive(false);
        }

        InitTeam();
        // InitTeam runs at once while the spine model is delayed 0.4 s; Show also calls both and
        // cancels the pending delayed model.
        Invoke("InitSpine", 0.4f);
        InitExTextElement();
    }

    public override void InitExTextElement()
    {
        base.InitExTextElement();
    }

    public override void Show()
    {
        Init();
        base.Show();
    }

    void Start()
    {
        btnClose.AddOnClickBack(Close, AudioUI.UI_cancel);
    }

    void Init()
    {
        // Destroy takes effect at the end of the frame, so the children stay in place while both
        // loops count them, and every index is reached.
        for (int i = 0; i < teamRoot.childCount; i++)
        {
            Destroy(teamRoot.GetChild(i).gameObject);
        }
        for (int i = 0; i < gunRoot.childCount; i++)
        {
            Destroy(gunRoot.GetChild(i).gameObject);
        }

        CancelInvoke("InitSpine");
        InitTeam();
        // Here the model is built at once instead of after the delay.
        InitSpine();
    }

    void InitSpine()
    {
        // The model is picked by the boss code and loops its wait animation on track 0. It is
        // placed under gunRoot at a fixed offset, scaled by 100 and drawn with sorting order 1.
        string code = GameData.currentSelectedMissionInfo.boss.code;
        GameObject prefab = CommonController.GetSpinePrefab(code);
        SkeletonAnimation spineAnimation = GameObject.Instantiate(prefab).GetComponent<SkeletonAnimation>();
        spineAnimation.state.SetAnimation(0, "wait", true);
        spineAnimation.transform.SetParent(gunRoot);
        spineAnimation.transform.localPosition = new Vector3(0.0f, -120.0f, -100.0f);
        spineAnimation.transform.localScale = new Vector3(100.0f, 100.0f, 1.0f);
        spineAnimation.GetComponent<Renderer>().sortingOrder = 1; 
    }

    void InitTeam()
    {
        // Builds slots 1 to 5 in order, so child order under teamRoot matches location. Each list
        // entry is cast to ExGun to read its simulator location, and a free slot gets a clone of
        // teamItem.
        for (int i = 0; i < 5; i++)
        {
            Gun gun = BattleSimulatorDataHelper.Instance.listGun.Find(j => ((ExGun)j).Getlocation(SubGunType.Simultor) == i + 1);
            if (gun == null)
            {
                GameObject go = GameObject.Instantiate(teamItem);
                go.SetActive(true);
                go.transform.SetParent(teamRoot, false);
            }
            else
            {
                CommonIconController controller = CommonController.InstantiateGunIcon(gun.info).GetComponent<CommonIconController>();
                foreach (Image img in controller.GetComponentsInChildren<Image>())
                {
                    // Raycasts are turned off so these icons don't catch touches.
                    img.raycastTarget = false;
                }
                // The star and limit marks are hidden on these icons.
                controller.transform.FindChild("stars").gameObject.SetActive(false);
                controller.transform.FindChild("limit").gameObject.SetActive(false);
                controller.transform.SetParent(teamRoot, false);
            }
        }
    }

    public void OpenSettingView()
    {
        UISimulatorFormation.Open("UISimulatorFormation");
        // The panel is only hidden, not closed, while the formation editor is open.
        Hide();
    }

    public void EnterBattle()
    {
        // If this simulator type is closed today, confirming the message leaves for Home.
        if (!BattleSimulatorDataHelper.Instance.DayOpened(BattleSimulatorDataHelper.Instance.simulatorType))
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.副本已关闭请返回_97), () =>
            {
                CommonController.GotoScene("Home");
            });
            return;
        }
        if (BattleSimulatorDataHelper.Instance.listGun.Count == 0)
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.请先配置队伍_109));
            return;
        }
        // The cost fills {0} inside the colored span of the confirmation text.
        CommonController.ConfirmBox(
            string.Format(
                Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.模拟作战中途无法暂停或_99) + "\r\n" + Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.战斗结束后将扣除_110) + "<color=#FFB400FF>{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.点模拟作战点数_101) + "\r\n" + Data.GetLang(LanguageConfig.ELANS_TYPE_GASHAPON.是否继续_7), 
                GameData.currentSelectedMissionInfo.costbp),
            () =>
            {
                // Each spot belonging to the chosen mission gets a new SpotAction. The panel
                // closes before the Battle scene loads.
                foreach (SpotInfo spotInfo in GameData.listSpotInfo.FindAll(si => si.missionInfo == GameData.currentSelectedMissionInfo))
                {
                    SpotAction sa = new SpotAction();
                    sa.spotInfo = spotInfo;
                    GameData.listSpotAction.Add(sa);
                }
                Close();
                CommonController.GotoScene("Battle");
            },
            null, false);
    }

    public void ShowExplainText()
    {
        // Turning the explanation on hides BGs[0] and the reference root and shows BGs[1]; turning
        // it off reverses all three.
        explainText.SetActive(!explainText.activeSelf);
        BGs[0].SetActive(!explainText.activeSelf);
        BGs[1].SetActive(explainText.activeSelf);
        refrenceRoot.SetActive(!explainText.activeSelf);
    }

    public void ShowRefrenceValue()
    {
        // The stats come from a new enemy built from the first entry of the boss team and
        // initialised as neutral, so they are recomputed on every tap.
        EnemyGun enemyGun = new EnemyGun(GameData.dictTeamIdEnemyTeamInfo[GameData.currentSelectedMissionInfo.bossTeamId][0]);
        enemyGun.Init(Belong.neutral);
        refrenceInfo.transform.FindChild("LifeValue").GetComponent<Text>().text = enemyGun.maxLife.ToString();
        refrenceInfo.transform.FindChild("DodgeValue").GetComponent<Text>().text = enemyGun.dodge.ToString();
        refrenceInfo.transform.FindChild("ArmorValue").GetComponent<Text>().text = enemyGun.armor.ToString();
        refrenceInfo.transform.FindChild("ShieldValue").GetComponent<Text>().text = enemyGun.shield.ToString();
        // gunRoot takes the info panel's visibility from before the flip. The boss model therefore
        // hides while the stats show and returns when they close.
        gunRoot.gameObject.SetActive(refrenceInfo.activeSelf);
        refrenceInfo.SetActive(!refrenceInfo.activeSelf);
    }

    void GotoRank()
    {
        // Opens the ranking list with list type 2 and the mission's sub as the difficulty.
        RankingListUIController.currentListType = 2;
        RankingListUIController.currentDiffcultyType = GameData.currentSelectedMissionInfo.sub;
        CommonController.GotoScene("RankingList");
    }
}
