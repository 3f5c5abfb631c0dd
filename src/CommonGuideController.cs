/*
 * Tracks which tutorial guides the player has finished and decides which guide overlay to show
 * next. OnLevelWasLoaded runs a priority chain for the loaded scene: each block checks a flag and
 * some player data, and the first one that spawns a guide exits the switch, so later guides wait
 * for a later visit. ChangeGuideStatus gets request paths, marks groups of flags as finished, and
 * sometimes spawns the next guide. InstantiateGuideCanvas builds the overlay, and the
 * DelayFindGameObject coroutines wait for a target before initializing it. GetGuideInfo loads the
 * flags from GameData's JSON, and RequestSetGuideInfo sends them back as a 0/1 array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using GF.Battle;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class CommonGuideController : MonoBehaviour
{
    /// <summary>
    /// One flag per GuideType, indexed by casting the enum to int, so every GuideType used here
    /// must be below 75 or the access throws. A true flag makes CheckGuide block that guide. Awake
    /// sets every flag to true, so nothing shows until GetGuideInfo or ResetGuide changes them.
    /// </summary>
    [HideInInspector]
    public bool[] arrGuideStatus = new bool[75];
    public bool battleGuideStart;
    public static bool alwaysOn;
    public static bool alwaysClose = true;
    /// <summary>
    /// Caches the gashapon close button hooked in "Dorm/gasha_draw". While it is non-null, the null
    /// test there stops a second listener from being added.
    /// </summary>
    public Button guideButton;
    public GuideType currentGuide;

    /// <summary>
    /// Set in Awake. If it is lost, the Instance getter finds it again by object name.
    /// </summary>
    private static CommonGuideController instance;

    /// <summary>
    /// Called by SetGuideHandle after the save request answers, whatever the response holds.
    /// </summary>
    public System.Action currentAction;
    public delegate void FeedCount(bool addOrSubtract);
    /// <summary>
    /// Multicast callback raised by TriggerGuideFeedCount. With no subscribers the call does
    /// nothing.
    /// </summary>
    public FeedCount feedCount;

    /// <summary>
    /// Indexes the flag array by the enum's integer value. A value of 75 or more throws
    /// IndexOutOfRangeException.
    /// </summary>
    public bool CheckGuide(GuideType type)
    {
        return arrGuideStatus[(int)type];
    }
    /// <summary>
    /// Queues flags in a local list and sets them all to true after the switch, so a break inside a
    /// case still commits what was queued. Flags set here or by SetGuideFinish take effect at once,
    /// while queued ones only apply at the end. Paths with no case change nothing.
    /// </summary>
    public void ChangeGuideStatus(string url)
    {
        List<GuideType> list = new List<GuideType>();        
        switch (url)
        {
            // Quest1 comes first and needs a daily or weekly quest mail. When it spawns, the break
            // keeps Quest2 from spawning on top of it in the same call.
            case "Index/Quest":
                if (!CheckGuide(GuideType.isQuest1))
                {
                    if (GameData.listMail.Exists(m => m.type == MailType.dailyQuest || m.type == MailType.WeeklyQuest))
                    {
                        // Passes canInit false and lets DelayFindGameObject call InitializeData
                        // once an object named "Finished" exists, so the guide starts only after
                        // its target is in the scene.
                        InstantiateGuideCanvas("TextData/Guide-Quest1", GuideType.isQuest1, false);
                        StartCoroutine(DelayFindGameObject("Finished"));
                        break;
                    }
                }
                if (!CheckGuide(GuideType.isQuest2))
                {
                    if (GameData.listMail.Exists(m => m.type == MailType.main))
                    {
                        InstantiateGuideCanvas("TextData/Guide-Quest2", GuideType.isQuest2);
                        break;
                    }
                }
                break;
            case "Index/ifNewMail":
                if (!CheckGuide(GuideType.isFirstLogin))
                {
                    list.Add(GuideType.isFirstLogin);
                }
                break;
            // The first repair marks the start, quick-finish and home-to-reinforcement steps done
            // and shows the quick-finish guide, waiting for the character label clone. Later
            // repairs only close the return-home step.
            case "Gun/fixGuns":
                if (!CheckGuide(GuideType.isReinforcementStart))
                {
                    list.Add(GuideType.isReinforcementStart);
                    list.Add(GuideType.isReinforcementQuickFinish);
                    InstantiateGuideCanvas("TextData/Guide-ReinforcementQuickFinish", GuideType.isReinforcementQuickFinish, false);
                    StartCoroutine(DelayFindGameObject("ReinforcementCharacterLabel(Clone)"));
                    list.Add(GuideType.isHomeToReinforcement);
                }
                else if (!CheckGuide(GuideType.isReinforcementToHome))
                {
                    SetGuideFinish(GuideType.isReinforcementToHome);
                }
                break;
            // If the player is still in Reinforcement with an overlay open, it is replaced by the
            // return-home guide. The flag is only queued there, so the check below still sees it
            // as false and sets it at once. Either way the flag ends true.
            case "Gun/fixFinish":
                if (Application.loadedLevelName == "Reinforcement" && GuideManagerController.Instance && !CheckGuide(GuideType.isReinforcementToHome))
                {
                    GuideManagerController.Instance.DestroyGuideImmidiately();
                    InstantiateGuideCanvas("TextData/Guide-ReinforcementToHome", GuideType.isReinforcementToHome);
                    list.Add(GuideType.isReinforcementToHome);
                }

                if (!CheckGuide(GuideType.isReinforcementToHome))
                {
                    SetGuideFinish(GuideType.isReinforcementToHome);
                }
                break;
           
            case "Gun/quickFix":
                // Only after the reinforcement start guide: shows the return-home guide and queues
                // its flag.
                if (CheckGuide(GuideType.isReinforcementStart) && !CheckGuide(GuideType.isReinforcementToHome))
                {
                    list.Add(GuideType.isReinforcementToHome);
                    InstantiateGuideCanvas("TextData/Guide-ReinforcementToHome", GuideType.isReinforcementToHome);
                }
                break;
            case "Gun/teamGun":
                // Before a B rank on campaign 1 sub 1, forming a team only closes the first
                // formation guide. After that rank, the second-team guide moves on by team size.
                // Team 1 under 5 guns shows Type1. Team 2 with 3 or more guns finishes it and
                // shows the return-home guide. Otherwise, if team 2 is selected, it shows Type2.
                if (!CheckCampaignRank(1, 1, Rank.B))
                {
                    list.Add(GuideType.isFormation);
                }
                else if (!CheckGuide(GuideType.isFormation2))
                {
                    if (GameData.listGun.FindAll(g => g.teamId == 1).Count < 5)
                    {
                        InstantiateGuideCanvas("TextData/Guide-Formation2Type1", GuideType.isFormation2Type1, true);
                    }
                    else if (GameData.listGun.FindAll(g => g.teamId == 2).Count >= 3)
                    {
                        InstantiateGuideCanvas("TextData/Guide-FormationToHome", GuideType.isGoHome, true);
                        list.Add(GuideType.isFormation2);
                        list.Add(GuideType.isHomeToFormation2);
                    }
                    else if (FormationController.Instance.currentSelectedTeam == 2)
                    {
                        InstantiateGuideCanvas("TextData/Guide-Formation2Type2", GuideType.isFormation2Type2, true);
                    }
                }
                break;
            case "Gun/setPosition":
                // Setting a position closes the build-team, home-to-formation and formation steps
                // together, so the Home and Formation scenes stop offering them.
                if (!CheckGuide(GuideType.isFormationBuildTeam))
                {
                    list.Add(GuideType.isFormationBuildTeam);
                    list.Add(GuideType.isHomeToFormation);
                    list.Add(GuideType.isFormation);
                }
                
                break;
            case "Gun/developGun":
                // The first development closes the factory and home-to-build steps. The coroutine
                // waits for "IOPInProgress" before initializing the overlay.
                if (!CheckGuide(GuideType.isFactoryBuild))
                {
                    list.Add(GuideType.isFactoryBuild);
                    list.Add(GuideType.isHomeToBuild);
                    StartCoroutine(DelayFindGameObject("IOPInProgress"));
                }
                break;
            case "Gun/eatGun":
                // Feeding and combining close their guide pairs on every call. Repeating this is
                // harmless because the flags are only ever set to true.
                list.Add(GuideType.isFeed);
                list.Add(GuideType.isHomeToFeed);
                break;
            case "Gun/combineGun":
                list.Add(GuideType.isCombine);
                list.Add(GuideType.isHomeToCombine);
                break;
            case "Mission/startMission":
                // Starting a simulation closes all three simulation steps. Any other mission type
                // closes the deployment guide.
                if (GameData.missionAction.missionInfo.missionType == MissionType.simulation)
                {
                    list.Add(GuideType.isHomeToSimulationBattle);
                    list.Add(GuideType.isSimulationBattle);
                    list.Add(GuideType.isNewSimulationBattle);
                }
                else
                {
                    list.Add(GuideType.isDeployment);
                }
                break;
           
            case "Mission/teamMove":
                // Only in campaign 1 sub 1 with a deployment screen open. Exists runs before Find
                // so that Find never returns null here. Team 1 on spot 89 closes the mission-begin
                // step, and team 1 on spot 90 closes the second-move step.
                if (GameData.missionAction.missionInfo.sub == 1 && GameData.missionAction.missionInfo.campaign == 1 && DeploymentController.Instance)
                {
                    if (DeploymentController.Instance.listSpot.Exists(spot => spot.spotInfo.id == 89))
                    {
                        if (DeploymentController.Instance.listSpot.Find(spot => spot.spotInfo.id == 89).spotAction.friendlyTeamId == 1)
                        {
                            list.Add(GuideType.isDepolymentMissionBegin);
                        }
                    }
                    if (DeploymentController.Instance.listSpot.Exists(spot => spot.spotInfo.id == 90))
                    {
                        if (DeploymentController.Instance.listSpot.Find(spot => spot.spotInfo.id == 90).spotAction.friendlyTeamId == 1)
                        {
                            list.Add(GuideType.isDeploymentMove2);
                        }
                    }
                }

                // Opens the interchange image guide when there are two or more player teams and
                // some other team's spot has a route leading to the first team's spot, meaning the
                // two teams are adjacent. An ongoing engagement suppresses it.
                if (!CheckGuide(GuideType.isInterChange) && !GameData.CheckEngage() && GameData.missionAction != null && DeploymentController.Instance != null
                    && DeploymentController.Instance.playerTeams.Count > 1)
                {
                    var currentPlayerTeam = DeploymentController.Instance.playerTeams[0];
                    if (DeploymentController.Instance.playerTeams.Exists(t => t.currentSpot != currentPlayerTeam.currentSpot && t.currentSpot.listRoute.Exists(route=>route.spotInfo.id==currentPlayerTeam.currentSpot.spotInfo.id)))
                    {
                        GuideImageGuideController.Open();
                        GuideImageGuideController.Instance.Init(GuidePattern.InterChange);
                    }
                }
                break;
            case "Mission/battleFinish":
                // The battle guide counts as done, and any battle overlay still on screen is
                // removed at once.
                list.Add(GuideType.isBattle);
                if (GuideManagerController.Instance && GuideManagerController.Instance.currentGuide == GuideType.isBattle)
                {
                    GuideManagerController.Instance.DestroyGuideImmidiately();
                }
                break;
            case "Mission/endTurn":
                // Ending the turn with team 1 on spot 90 closes the finish-round step and both
                // mission-select steps together.
                if (DeploymentController.Instance.listSpot.Exists(spot =>spot.spotInfo.id==90))
                {
                    if (DeploymentController.Instance.listSpot.Find(spot=>spot.spotInfo.id==90).spotAction.friendlyTeamId == 1)
                    {
                        list.Add(GuideType.isDeploymentFinishRound);
                        list.Add(GuideType.isHomeToMissionSelect);
                        list.Add(GuideType.isMissionSelect);
                    }
                }
                break;
            case "Index/getResourceInMail":
                // Only in the Quests scene. The first collection sets Quest1 at once and shows
                // Quest2, then breaks, which queues nothing. A later collection queues Quest2,
                // Quest1 and home-to-quest.
                if (Application.loadedLevelName == "Quests")
                {
                    if (!arrGuideStatus[(int)GuideType.isQuest1])
                    {
                        SetGuideFinish(GuideType.isQuest1);
                        InstantiateGuideCanvas("TextData/Guide-Quest2", GuideType.isQuest2);
                        break;
                    }
                    else if (!arrGuideStatus[(int)GuideType.isQuest2])
                    {
                        list.Add(GuideType.isQuest2);
                        list.Add(GuideType.isQuest1);
                        list.Add(GuideType.isHomeToQuest);
                    }
                }
                break;
            case "Automission/startAutomission":
                // Both auto-mission flags are queued in every case, but CheckGuide runs before the
                // list is applied, so the follow-up guide to 1-2 appears only on the first start.
                list.Add(GuideType.isAutoMission);
                list.Add(GuideType.isHomeToAutoMission);
                if (!CheckGuide(GuideType.isAutoMission))
                {
                    InstantiateGuideCanvas("TextData/Guide-AutoMissionTo1-2", GuideType.isAutoMissionToSub2Campaign1, true);
                }
                break;
            case "Gun/skillUpgrade":
                // The first skill upgrade closes the research start steps and shows the
                // quick-finish guide, which initializes itself because canInit is true.
                if (!CheckGuide(GuideType.isResearchStart))
                {
                    list.Add(GuideType.isHomeToResearch);
                    list.Add(GuideType.isResearchStart);
                    InstantiateGuideCanvas("TextData/Guide-ResearchQuickFinish", GuideType.isResearchQuickFinish, true);
                    list.Add(GuideType.isResearchQuickFinish);
                }
                
                break;
            case "Operation/startOperation":
                list.Add(GuideType.isHomeToOperation);
                list.Add(GuideType.isOperation);
                break;
            case "Mission/reinforceTeam":
                // Same adjacency test as "Mission/teamMove", without the engagement check.
                if (!CheckGuide(GuideType.isInterChange) && GameData.missionAction != null && DeploymentController.Instance != null
                    && DeploymentController.Instance.playerTeams.Count > 1)
                {
                    var currentPlayerTeam = DeploymentController.Instance.playerTeams[0];
                    if (DeploymentController.Instance.playerTeams.Exists(t => t.currentSpot != currentPlayerTeam.currentSpot && t.currentSpot.listRoute.Exists(route => route.spotInfo.id == currentPlayerTeam.currentSpot.spotInfo.id)))
                    {
                        GuideImageGuideController.Open();
                        GuideImageGuideController.Instance.Init(GuidePattern.InterChange);
                    }
                }
                break;
            case "Dorm/gasha_draw":
                // Hooks the gashapon close button once, so closing it opens the dorm-edit image
                // guide. Unity objects compare equal to null once destroyed, so if the panel is
                // destroyed and drawn again, the new button is hooked.
                if (!CheckGuide(GuideType.isDormEdit) && guideButton == null)
                {
                    guideButton = GameObject.Find("GashaponController(Clone)/Top/CloseBtn").GetComponent<Button>();
                    guideButton.onClick.AddListener(GuideGashpon);
                }
                break;
        }
        // Setting a flag to true is idempotent, so duplicate entries in the list are harmless.
        if (list.Count != 0)
        {
            foreach (GuideType type in list)
            {
                if (!arrGuideStatus[(int)type])
                {
                    arrGuideStatus[(int)type] = true;
                }
            }

        }
        list.Clear();
    }
    /// <summary>
    /// Opens the dorm-edit image guide and removes itself, so it runs on one click only.
    /// guideButton stays assigned, which keeps the null guard in "Dorm/gasha_draw" closed.
    /// </summary>
    private void GuideGashpon()
    {
        GuideImageGuideController.Open();
        GuideImageGuideController.Instance.Init(GuidePattern.DormEdit);
        guideButton.onClick.RemoveListener(GuideGashpon);

    }
    /// <summary>
    /// Sets the flag at once, unlike the list that ChangeGuideStatus applies at its end.
    /// </summary>
    public void SetGuideFinish(GuideType type)
    {
        arrGuideStatus[(int)type] = true;

    }

    /// <summary>
    /// Falls back to a scene search for an object named "GuideSystem" when the cached reference is
    /// missing or destroyed. Returns null if there is no such object or it has no component.
    /// </summary>
    public static CommonGuideController Instance
    {
        get
        {
            if (!instance)
            {
                GameObject go = GameObject.Find("GuideSystem");
                if (go)
                {
                    instance = go.GetComponent<CommonGuideController>();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Clears every flag, making every guide eligible again. Does nothing if no instance can be
    /// found.
    /// </summary>
    public static void ResetGuide()
    {
        if (Instance != null)
        {
            for (int i = 0; i < Instance.arrGuideStatus.Length; i++)
            {
                Instance.arrGuideStatus[i] = false;
            }
        }
    }

    /// <summary>
    /// The object survives scene loads, so OnLevelWasLoaded runs for each scene. All flags start
    /// true, so no guide appears before the stored status is loaded.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        instance = this;
        for (int i = 0; i < arrGuideStatus.Length; i++)
        {
            arrGuideStatus[i] = true;
        }
    }

    /// <summary>
    /// Each case checks guides in priority order. The first that spawns exits with break, so at
    /// most one guide per scene visit comes from these checks.
    /// </summary>
    public void OnLevelWasLoaded()
    {
        switch (Application.loadedLevelName)
        {
            case "Battle":
                // Skipped inside the battle simulator. It waits until the loading gate closes,
                // then freezes time by setting timeScale to 0 and shows the battle guide.
                if (!CheckGuide(GuideType.isBattle) && !BattleSimulatorController.Instance)
                {
                    StartCoroutine(DoAfterLoadingOver(() =>
                    {
                        Time.timeScale = 0;
                        InstantiateGuideCanvas("TextData/Guide-Battle", GuideType.isBattle);
                    }));
                }
                break;
            case "Home":
                // Shown while any gun has teamId 0 or the build-team step is unfinished.
                if (!CheckGuide(GuideType.isHomeToFormation))
                {
                    if (GameData.listGun.Exists(g => g.teamId == 0) || (!CheckGuide(GuideType.isFormationBuildTeam)))
                    {
                        InstantiateGuideCanvas("TextData/Guide-HomeFormation", GuideType.isHomeToFormation);
                        break;
                    }
                }
                if (!CheckGuide(GuideType.isHomeToMissionSelect))
                {
                    if (!CheckCampaignRank(1, 1, Rank.B))
                    {
                        InstantiateGuideCanvas("TextData/Guide-HomeMission", GuideType.isHomeToMissionSelect);
                        break;
                    }
                }
                // If quest mail is not loaded yet, InstantiateQuest is subscribed to the mail-list
                // event to retry later. The break runs in both branches, so guides lower in this
                // chain wait.
                if (!CheckGuide(GuideType.isHomeToQuest))
                {
                    if (GameData.listMail.Exists(m => m.type == MailType.dailyQuest || m.type == MailType.WeeklyQuest || m.type == MailType.main))
                    {
                        InstantiateGuideCanvas("TextData/Guide-HomeQuest", GuideType.isHomeToQuest);
                    }

                    else
                    {
                        HomeController.RequestMailListHandleEvent += InstantiateQuest;
                    }
                    break;
                }
                // Needs level 3, the resource check for 130, at least one contract and one
                // quick-develop item, the same gates as the factory guide in the Factory scene.
                if (!CheckGuide(GuideType.isHomeToBuild))

                {
                    if (GameData.userInfo.level >= 3)
                    {
                        if (GameData.IsGameDataResourceEnough(130))
                        {
                            if (GameData.userInfo.contract >= 1)
                            {
                                if (GameData.userInfo.quickDevelop >= 1)
                                {
                                    InstantiateGuideCanvas("TextData/Guide-HomeDevelop", GuideType.isHomeToBuild);
                                    break;
                                }
                            }
                        }
                    }
                }
                if (!CheckGuide(GuideType.isHomeToFormation2))
                {
                    if (CheckCampaignRank(1, 1, Rank.B))
                    {
                        if (GameData.listGun.Count >= 6)
                        {
                            InstantiateGuideCanvas("TextData/Guide-HomeFormation2", GuideType.isHomeToFormation2);
                            break;
                        }
                    }
                }
                if (!CheckGuide(GuideType.isHomeToReinforcement))
                {
                    // Shown when any normal-status gun has less than its maximum life.
                    if (GameData.listGun.Exists(g => ((g.life < g.maxLife) && g.status == GunStatus.normal)))
                    {
                        InstantiateGuideCanvas("TextData/Guide-HomeReinforcement", GuideType.isHomeToReinforcement);
                        break;
                    }
                }
                if (!CheckGuide(GuideType.isHomeToOperation))
                {
                    if (CheckCampaignRank(2, 1, Rank.B))
                    {
                        // Count > 2 means team 2 needs at least 3 living, normal-status guns,
                        // after a B rank on campaign 2 sub 1.
                        if (GameData.listGun.FindAll(g => g.teamId == 2 && g.life > 0 && g.status == GunStatus.normal).Count > 2)
                        {
                            InstantiateGuideCanvas("TextData/Guide-HomeOperation", GuideType.isHomeToOperation);
                            break;
                        }
                    }
                }
                if (!CheckGuide(GuideType.isHomeToFeed))
                {
                    if (GameData.userInfo.level >= 3)
                    {
                        if (GameData.listGun.Exists(g => ((g.level >= 5) && g.status == GunStatus.normal)))
                        {
                            // Needs a normal gun at level 5 or higher and at least 5 unlocked
                            // normal guns with teamId 0 to use as material.
                            if (GameData.listGun.FindAll(g => g.status == GunStatus.normal && g.isLocked == false && g.teamId == 0).Count >= 5)
                            {
                                InstantiateGuideCanvas("TextData/Guide-HomeFeed", GuideType.isHomeToFeed);
                                break;
                            }
                        }
                    }
                }
                if (!CheckGuide(GuideType.isHomeToCombine))
                {
                    // Uses each gun's number minus one as an index into the level-limit table, so
                    // every gun's number must be at least 1 and within the table.
                    if (GameData.listGun.Exists(g => ((g.level >= Ratio.arrLevelLimitNumber[g.number - 1]) && g.status == GunStatus.normal)))
                    {
                        if (GameData.userInfo.level >= 3)
                        {
                            InstantiateGuideCanvas("TextData/Guide-HomeCombine", GuideType.isHomeToCombine);
                            break;
                        }
                    }
                }
                if (!CheckGuide(GuideType.isHomeToResearch))
                {
                    if (GameData.userInfo.level >= 12)
                    {
                        if (GameData.userInfo.coin1 >= 100)
                        {
                            if (GameData.listGun.FindAll(g => g.status == GunStatus.normal).Count > 0)
                            {
                                InstantiateGuideCanvas("TextData/Guide-HomeResearch", GuideType.isHomeToResearch);
                                break;
                            }
                        }
                    }
                }
                // Also needs a free gun slot, meaning the gun count is below maxGun.
                if (!CheckGuide(GuideType.isHomeToAutoMission))
                {
                    if (CanStartAutoMission())
                    {
                        if (GameData.listGun.Count < GameData.userInfo.maxGun)
                        {
                            InstantiateGuideCanvas("TextData/Guide-HomeAutoMission", GuideType.isHomeToAutoMission);
                            break;
                        }
                    }
                }
                if (!CheckGuide(GuideType.isHomeToSimulationBattle))
                {
                    if (GameData.userInfo.level >= 12)
                    {
                        // isTeamPointEnough with no team id checks teams 1 to 8 for a combined
                        // point total of 1500 or more.
                        if (isTeamPointEnough(1500))
                        {
                            InstantiateGuideCanvas("TextData/Guide-HomeSimulationBattle", GuideType.isHomeToSimulationBattle);
                            break;
                        }
                    }
                }

                // The equipment guides apply only after equipment is unlocked. "> 1" means at
                // least 2 contracts, or at least 2 equipment items.
                if (GameData.userInfo.unlockEquipment)
                {
                    if (!CheckGuide(GuideType.isHomeToFactoryDevelopEquip))
                    {
                        if (GameData.userInfo.equipContract > 1)
                        {
                            InstantiateGuideCanvas("TextData/Guide-HomeToFactoryEquip", GuideType.isHomeToFactoryDevelopEquip);
                            break;
                        }
                    }
                    if (!CheckGuide(GuideType.isHomeToFormationEquip))
                    {
                        if (GameData.listEquip.Count > 1)
                        {
                            InstantiateGuideCanvas("TextData/Guide-HomeToFormationEquip", GuideType.isHomeToFormationEquip);
                            break;
                        }
                    }
                }

                if (!CheckGuide(GuideType.isHomeToSpecialDevelop))
                {
                    if (Data.CanSpecialDevelopUnlock())
                    {
                        InstantiateGuideCanvas("TextData/Guide-HomeToSpDevelop", GuideType.isHomeToSpecialDevelop);
                        break;
                    }
                }
                // These later guides also depend on GameFunctionSwitch being open for the feature
                // and on the Data unlock checks.
                if (GameFunctionSwitch.GetGameFuctionOpen(GameFunctionSwitch.GameFunction.EquipStrengthen) && !CheckGuide(GuideType.isEquipStrengthen))
                {
                    if (Data.EquipStrenghthenUnlocked())
                    {
                        InstantiateGuideCanvas("TextData/Guide-HomeToEquipStrengthen", GuideType.isHomeToEquipStrengthen);
                        break;
                    }
                }
                if (!CheckGuide(GuideType.isHomeToDefenseDrill))
                {
                    if (Data.DefenseTrialUnlocked())
                    {
                        InstantiateGuideCanvas("TextData/Guide-HomeToDefenseDrill", GuideType.isHomeToDefenseDrill);
                        break;
                    }
                }
                if (GameFunctionSwitch.GetGameFuctionOpen(GameFunctionSwitch.GameFunction.EquipCalibration) && !CheckGuide(GuideType.isEquipCalibration))
                {
                    if (Data.EquipCalibrationUnlocked())
                    {
                        InstantiateGuideCanvas("TextData/Guide-HomeToEquipCalibration", GuideType.isHomeToEquipCalibration);
                        break;
                    }
                }
                break;
            case "Reinforcement":
                // Shown on entering repair while any normal gun is damaged. The break only ends
                // this case.
                if (!CheckGuide(GuideType.isReinforcementStart))
                {
                    if (GameData.listGun.Exists(g => ((g.life < g.maxLife) && g.status == GunStatus.normal)))
                    {
                        InstantiateGuideCanvas("TextData/Guide-Reinforcement", GuideType.isReinforcementStart);
                        break;
                    }
                }
                break;
            case "Formation":
                // Needs an unassigned gun, meaning teamId 0, and fewer than 5 guns in team 1.
                if (!CheckGuide(GuideType.isFormation))
                {
                    if (GameData.listGun.Exists(g => g.teamId == 0) && (GameData.listGun.FindAll(g => g.teamId == 1).Count) < 5)
                    {
                        if (GameData.listGun.Exists(g => g.teamId == 0) || (!CheckGuide(GuideType.isFormationBuildTeam)))
                        {
                            InstantiateGuideCanvas("TextData/Guide-Formation", GuideType.isFormation);
                            break;
                        }

                    }
                }
                // If the formation guide did not spawn, the build-team guide is shown as long as
                // its own flag is unset.
                if (!CheckGuide(GuideType.isFormationBuildTeam))
                {
                    InstantiateGuideCanvas("TextData/Guide-FormationBuildTeam", GuideType.isFormationBuildTeam);
                    break;
                }
                // After a B rank on 1-1 with at least 6 guns, Type1 is shown until team 2 is
                // selected, then Type2 while team 2 has fewer than 3 guns.
                if (!CheckGuide(GuideType.isFormation2))
                {
                    if (CheckCampaignRank(1, 1, Rank.B) && GameData.listGun.Count >= 6) 
                    {
                        if (FormationController.Instance.currentSelectedTeam != 2)
                        {
                            InstantiateGuideCanvas("TextData/Guide-Formation2Type1", GuideType.isFormation2Type1, true);
                            break;
                        }
                        else if (GameData.listGun.FindAll(g => g.teamId == 2).Count < 3)
                        {
                            InstantiateGuideCanvas("TextData/Guide-Formation2Type2", GuideType.isFormation2Type2, true);
                            break;
                        }
                    }

                }
                if (!CheckGuide(GuideType.isFormationEquip))
                {
                    if(GameData.listEquip.Count>1 && GameData.userInfo.unlockEquipment)
                    {
                        GuideImageGuideController.Open();
                        GuideImageGuideController.Instance.Init(GuidePattern.EquipGuide);
                        break;
                    }
                }
                if(GameFunctionSwitch.GetGameFuctionOpen(GameFunctionSwitch.GameFunction.Marry) && !CheckGuide(GuideType.isMarry))
                {
                    // Offered when some gun without a soul bond has favor equal to its current
                    // maximum.
                    if(GameData.listGun.Exists(g=>g.soulBond==false&&g.currentMaxFavor==g.favor))
                    {
                        GuideImageGuideController.Open();
                        GuideImageGuideController.Instance.Init(GuidePattern.Marry);
                        break;
                    }

                }
                break;
            case "Factory":
                // Same gates as the Home develop guide.
                if (!CheckGuide(GuideType.isFactoryBuild))
                {
                    if (GameData.userInfo.level >= 3)
                    {
                        if (GameData.IsGameDataResourceEnough(130))
                        {
                            if (GameData.userInfo.contract >= 1)
                            {
                                if (GameData.userInfo.quickDevelop >= 1)
                                {
                                    InstantiateGuideCanvas("TextData/Guide-Develop", GuideType.isFactoryBuild);
                                    break;
                                }
                            }

                        }
                    }
                }
                if (!CheckGuide(GuideType.isFeed))
                {
                    if (GameData.userInfo.level >= 3)
                    {
                        if (GameData.listGun.Exists(g => ((g.level >= 5) && g.status == GunStatus.normal)))
                        {
                            if (GameData.listGun.FindAll(g => g.status == GunStatus.normal && g.isLocked == false && g.teamId == 0).Count >= 5)
                            {
                                InstantiateGuideCanvas("TextData/Guide-Feed", GuideType.isFeed);
                                break;
                            }
                        }
                    }
                }
                if (!CheckGuide(GuideType.isCombine))
                {
                    if (GameData.listGun.Exists(g => ((g.level >= Ratio.arrLevelLimitNumber[g.number - 1]) && g.status == GunStatus.normal)))
                    {
                        InstantiateGuideCanvas("TextData/Guide-Combine", GuideType.isCombine);
                        break;
                    }
                }

                if (GameData.userInfo.unlockEquipment)
                {
                    if (!CheckGuide(GuideType.isFactoryDevelopEquip))
                    {
                        if (GameData.userInfo.equipContract > 1)
                        {
                            InstantiateGuideCanvas("TextData/Guide-DevelopEquip", GuideType.isFactoryDevelopEquip);
                            break;
                        }
                    }
                }

                if (!CheckGuide(GuideType.isSpecialDevelop))
                {
                    if (Data.CanSpecialDevelopUnlock())
                    {
                        InstantiateGuideCanvas("TextData/Guide-SpDevelop", GuideType.isSpecialDevelop);
                        break;
                    }
                }
                break;
            case "Deployment":
                // No missionAction means no mission is running yet. The deployment guide is
                // created and the overlay's parent object is hidden straight after.
                if (!CheckCampaignRank(1, 1, Rank.B) && GameData.missionAction == null)
                {
                    InstantiateGuideCanvas("TextData/Guide-Deployment", GuideType.isDeployment);
                    if (GuideManagerController.Instance)
                    {
                        GuideManagerController.Instance.transform.parent.gameObject.SetActive(false);
                    }
                    break;
                }
                if (!CheckGuide(GuideType.isDepolymentMissionBegin) && !CheckCampaignRank(1, 1, Rank.B) && GameData.missionAction != null)
                {
                    InstantiateGuideCanvas("TextData/Guide-DeploymentStartMission", GuideType.isDepolymentMissionBegin, false);
                    StartCoroutine(DelayFindGameObject("88"));
                    SetGuideFinish(GuideType.isDepolymentMissionBegin);
                    break;
                }
                if (!CheckGuide(GuideType.isDeploymentMove2) && !CheckCampaignRank(1, 1, Rank.B) && GameData.missionAction.missionInfo.sub == 1 && GameData.missionAction.missionInfo.campaign == 1)
                {
                    InstantiateGuideCanvas("TextData/Guide-DeploymentMove2", GuideType.isDeploymentMove2, false);
                    StartCoroutine(DelayFindGameObject("Main/Active/Friendly/M1895"));
                    SetGuideFinish(GuideType.isDeploymentMove2);
                    break;
                }
                if (!CheckGuide(GuideType.isDeploymentFinishRound) && GameData.currentSelectedMissionInfo.sub == 1 && GameData.currentSelectedMissionInfo.campaign == 1)
                {
                    // Acts when no spot action has an enemy team. It breaks even when mission
                    // select is already done, so the night guide is not checked in that case.
                    if (GameData.listSpotAction.FindAll(SA => (SA.enemyTeamId != 0)).Count == 0)
                    {
                        if (!CheckGuide(GuideType.isMissionSelect))
                        {
                            InstantiateGuideCanvas("TextData/Guide-DeploymentFinishRound", GuideType.isDeploymentFinishRound, false);
                            StartCoroutine(DelayFindGameObject("ButtonTurnEndLight"));
                        }
                        break;
                    }
                }
                if (!CheckGuide(GuideType.isNightMission) && GameData.currentSelectedMissionInfo.missionType == MissionType.Night)
                {
                    GuideImageGuideController.Open();
                    GuideImageGuideController.Instance.Init(GuidePattern.NightMission);
                    break;
                }
                break;
            case "MissionSelection":
                // Mission-selection overlays go through InstantiateMissionSelectionGuide, which
                // hands initialization to MissionSelectionController.
                if (!CheckGuide(GuideType.isMissionSelect))
                {
                    if (!CheckCampaignRank(1, 1, Rank.B))
                    {
                        InstantiateMissionSelectionGuide(GuideType.isMissionSelect);
                        break;
                    }
                }
                if (!CheckGuide(GuideType.isAutoMission))
                {
                    if (CanStartAutoMission())
                    {
                        InstantiateMissionSelectionGuide(GuideType.isAutoMission);
                        break;
                    }
                }
                if (!CheckGuide(GuideType.isOperation))
                {
                    if (CheckCampaignRank(2, 1, Rank.B))
                    {
                        if (GameData.listGun.FindAll(g => g.teamId == 2 && g.life > 0 && g.status == GunStatus.normal).Count > 2)
                        {
                            InstantiateGuideCanvas("TextData/Guide-Operation", GuideType.isOperation);
                            break;
                        }
                    }
                }
                if (!CheckGuide(GuideType.isNewSimulationBattle))
                {
                    if (GameData.userInfo.level >= 12)
                    {
                        if (isTeamPointEnough(1500))
                        {
                            GuideImageGuideController.Open();
                            GuideImageGuideController.Instance.Init(GuidePattern.NewSimulationBattle);
                            break;
                        }
                    }
                }
                if (!CheckGuide(GuideType.isMissionSelectToNewNightMission))
                {
                    // Triggered once a night-type mission for campaign 1 sub 1 is in the mission
                    // list.
                    if (GameData.listMission.Exists(m => m.missionInfo.campaign == 1 && m.missionInfo.sub == 1 && m.missionInfo.missionType == MissionType.Night))
                    {
                        InstantiateGuideCanvas("TextData/Guide-MissionSelectToNightMission", GuideType.isMissionSelectToNewNightMission, true);
                        break;
                    }
                }
                if (GameFunctionSwitch.GetGameFuctionOpen(GameFunctionSwitch.GameFunction.DefenseTrial) && !CheckGuide(GuideType.isDefenseDrill))
                {
                    if (Data.DefenseTrialUnlocked())
                    {
                        InstantiateGuideCanvas("TextData/Guide-DefenseDrill", GuideType.isDefenseDrill, true);
                        break;
                    }
                }
                break;
            case "Research":
                // Same gates as the Home research guide. The overlay initializes after a fixed 0.5
                // second delay, not after an object search.
                if (!CheckGuide(GuideType.isResearchStart))
                {

                    if (GameData.userInfo.level >= 12)
                    {
                        if (GameData.userInfo.coin1 >= 100)
                        {
                            if (GameData.listGun.FindAll(g => g.status == GunStatus.normal).Count > 0)
                            {
                                InstantiateGuideCanvas("TextData/Guide-Research", GuideType.isResearchStart, false);
                                StartCoroutine(DelayFindGameObject(0.5f));
                                break;
                            }
                        }
                    }
                }
                if(GameFunctionSwitch.GetGameFuctionOpen(GameFunctionSwitch.GameFunction.EquipStrengthen)&&!CheckGuide(GuideType.isEquipStrengthen))
                {
                    if (Data.EquipStrenghthenUnlocked())
                    {
                        InstantiateGuideCanvas("TextData/Guide-EquipStrengthen", GuideType.isEquipStrengthen);
                        break;
                    }
                }
                if (GameFunctionSwitch.GetGameFuctionOpen(GameFunctionSwitch.GameFunction.EquipCalibration) && !CheckGuide(GuideType.isEquipCalibration))
                {
                    if (Data.EquipCalibrationUnlocked())
                    {
                        InstantiateGuideCanvas("TextData/Guide-EquipCalibration", GuideType.isEquipCalibration);
                        break;
                    }
                }
                break;
            case "Dorm":
                // Opens the dorm image guide while the dorm flag is unset.
                if (!CheckGuide(GuideType.isDorm))
                { 
                    GuideImageGuideController.Open();
                    GuideImageGuideController.Instance.Init(GuidePattern.DormGuide);
                }
                break;
        }
    }
    /// <summary>
    /// 教程信息发送
    /// </summary>
    public void RequestSetGuideInfo()
    {
        // Builds {"course":[...]} with one 0 or 1 per flag in array order, then writes that text
        // as a string value under "guide". For flags [true,false] the body is
        // {"guide":"{\"course\":[1,0]}"}, with the inner quotes escaped by LitJson.
        StringBuilder init1 = new StringBuilder();
        JsonWriter writer = new JsonWriter(init1);
        writer.WriteObjectStart();
        writer.WritePropertyName("course");
        writer.WriteArrayStart();
        for (int i = 0; i < arrGuideStatus.Length; i++)
        {
            writer.Write(Convert.ToInt32(arrGuideStatus[i]));
        }
        writer.WriteArrayEnd();
        writer.WriteObjectEnd();
        StringBuilder init = new StringBuilder();
        JsonWriter writer1 = new JsonWriter(init);
        writer1.WriteObjectStart();
        writer1.WritePropertyName("guide");
        writer1.Write(init1.ToString());
        writer1.WriteObjectEnd();
        ConnectionController.CreateConnection(RequestUrls.SetGuideInfo, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.更新教程信息_2), init, this.SetGuideHandle);
    }
    /// <summary>
    /// Ignores the response content and only runs currentAction, if one is set.
    /// </summary>
    void SetGuideHandle(WWW www)
    {
        if (currentAction!=null)
        {
            currentAction();
        }
    }
    ///<summary>
    ///初始化教程系统
    /// </summary>
    public void GetGuideInfo()
    {
        // A null or empty string leaves the flags unchanged. Otherwise the text must be a JSON
        // array with at least 75 boolean elements, read by position.
        string s = GameData.stringGuideJson;
        if (s != null && s != string.Empty)
        {
            JsonData json = JsonMapper.ToObject(s);
            for (int i = 0; i < arrGuideStatus.Length; i++)
            {
                arrGuideStatus[i] = json[i].Bool;
            }
        }
    }

    /// <summary>
    /// Creates the overlay, records the guide type on both this controller and the overlay, and
    /// loads the guide text from Resources.
    /// </summary>
    public void InstantiateGuideCanvas(string txtPath, GuideType currentGuide, bool canInit = true)
    {
        this.currentGuide = currentGuide;
        GameObject init = GameObject.Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/Guide/GuideManager", ".prefab", null));
        Transform mainCanvas = CommonController.MainCanvas.transform;
        // Passing false as the second argument keeps the prefab's local UI layout instead of its
        // world position.
        init.transform.SetParent(mainCanvas, false);
        // In Home, or while the new-gun animation is open, the overlay is not placed on top. For
        // example, with 5 children after parenting it goes to index 3, which leaves the previous
        // top child above it. Mathf.Max keeps the index from going below 0.
        if (Application.loadedLevelName == "Home")
        {
            init.transform.SetSiblingIndex(Mathf.Max(mainCanvas.childCount - 2, 0));
        }
        //When new gun hit, gun getting animation need to be displayed first.
        else if (GameObject.Find("GetNewGun(Clone)"))
        {
            init.transform.SetSiblingIndex(Mathf.Max(mainCanvas.childCount - 2, 0));
        }
        else
        {
            init.transform.SetAsLastSibling();
        }

        var guideManagerController = init.GetComponentInChildren<GuideManagerController>();
        // If the path has no TextAsset, the as-cast leaves txt null.
        guideManagerController.txt = Resources.Load(txtPath) as TextAsset;
        guideManagerController.currentGuide = currentGuide;
        guideManagerController.canInit = canInit;
        GuideManagerController.Instance.dontDestroyInstance = true;
    }

    /// <summary>
    /// True when the selected mission matches the given campaign, sub and normal or emergency type,
    /// when medal1 is missing or replay is enabled, and when no mission is in progress. The
    /// selected mission must be in listMission, or the Find result is null.
    /// </summary>
    private bool IsCurrentMissionStartHaveAVG(int campaignId, int subId, bool isEmergencyMission)
    {
        MissionType missionTypeStatus = isEmergencyMission ? MissionType.emergency : MissionType.normal;
        Mission currentMission = GameData.listMission.Find(m => m.missionInfo.id == GameData.currentSelectedMissionInfo.id);
        return currentMission.missionInfo.campaign == campaignId && currentMission.missionInfo.sub == subId
            && currentMission.missionInfo.missionType == missionTypeStatus && (!currentMission.medal1 || ConfigData.playReplay)
            && GameData.missionAction == null;
    }

    private bool CanStartAutoMission()
    {
        // Requires at least 3 guns in team 2 and all three medals on campaign 1 sub 1.
        if (GameData.listGun.FindAll(g => g.teamId == 2).Count >= 3)
        {
            if (!GameData.listMission.Exists(mi => mi.missionInfo.campaign == 1 && mi.missionInfo.sub == 1 && mi.medal1 && mi.medal2 && mi.medal3))
                return false;
            // Walks teams 1 to maxTeam. The threshold is the minPoint of the auto-mission entry
            // for 1-1's mission id.
            for (int i = 1; i <= GameData.userInfo.maxTeam; i++)
            {
                int teamPoint = 0;
                foreach (Gun gun in GameData.listGun)
                {
                    if (gun.teamId == i)
                    {
                        teamPoint += gun.GetPoint();
                    }
                    // This test sits inside the gun loop, so it returns as soon as a team's
                    // running total passes minPoint. For example, with minPoint 100, team guns
                    // worth 60 and 50 give 110 > 100, which returns true. A total exactly equal to
                    // minPoint is not enough.
                    if (teamPoint > (GameData.listAutoMissionInfo.Find(ami => ami.missionId == GameData.listMission.Find(mi => (mi.missionInfo.campaign == 1 && mi.missionInfo.sub == 1)).missionInfo.id)).minPoint)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// teamId 0 means any team from 1 to 8 qualifies. Only normal-status guns count, and a total
    /// equal to minPoint passes. For example, 800 + 700 meets 1500.
    /// </summary>
    private bool isTeamPointEnough(int minPoint, int teamId = 0)
    {
        if (teamId == 0)
        {
            for (int i = 1; i <= 8; i++)
            {
                int teamPoint = 0;
                foreach (Gun gun in GameData.listGun)
                {
                    if (gun.teamId == i && gun.status == GunStatus.normal)
                    {
                        teamPoint += gun.GetPoint();
                    }
                }
                if (teamPoint >= minPoint)
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            int teamPoint = 0;
            foreach (Gun gun in GameData.listGun)
            {
                if (gun.teamId == teamId && gun.status == GunStatus.normal)
                {
                    teamPoint += gun.GetPoint();
                }
            }
            if (teamPoint >= minPoint)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Polls once per frame until the loading gate closes, then runs the action.
    /// </summary>
    private IEnumerator DoAfterLoadingOver(System.Action action)
    {
        while (CommonLoadController.isGateOn)
        {
            yield return null;
        }
        action();
    }

    /// <summary>
    /// GameObject.Find accepts a name or a hierarchy path and only finds active objects. The loop
    /// polls once per frame until a match appears, then initializes the current overlay.
    /// </summary>
    public IEnumerator DelayFindGameObject(string gameObjectName)
    {
        while (!GameObject.Find(gameObjectName))
        {
            yield return null;
        }
        GuideManagerController.Instance.InitializeData();
    }
    /// <summary>
    /// Waits in scaled time, which a timeScale of 0 would stall. For the research start guide, it
    /// also sends the character list's guide action to the overlay's target click.
    /// </summary>
    public IEnumerator DelayFindGameObject(float time)
    {
        yield return new WaitForSeconds(time);
        GuideManagerController.Instance.InitializeData();
        if (currentGuide == GuideType.isResearchStart)
        {
            CommonCharacterListController.Instance.guideAction = GuideManagerController.Instance.OnClickTargetButton;
        }

    }

    /// <summary>
    /// Unsubscribes only after the guide spawns, so each later mail-list response retries until
    /// quest mail exists.
    /// </summary>
    public void InstantiateQuest()
    {
        if (GameData.listMail.Exists(m => m.type == MailType.dailyQuest || m.type == MailType.WeeklyQuest || m.type == MailType.main))
        {
            InstantiateGuideCanvas("TextData/Guide-HomeQuest", GuideType.isHomeToQuest);
            HomeController.RequestMailListHandleEvent -= InstantiateQuest;
        }

    }

    /// <summary>
    /// Arguments run sub first, then campaign. Ranks are compared by enum order, and only missions
    /// of the given type count, normal by default.
    /// </summary>
    public bool CheckCampaignRank(int sub, int campaign, Rank minRank, MissionType type = MissionType.normal)
    {
        return GameData.listMission.Exists(mission =>
        mission.missionInfo.sub == sub && mission.missionInfo.campaign == campaign
        && mission.bestRank >= minRank && mission.missionInfo.missionType == type);
    }

    public void TriggerGuideFeedCount(bool addOrSubtract)
    {
        if (feedCount != null)
        {
            feedCount(addOrSubtract);
        }
    }

    /// <summary>
    /// Clears any open overlay first. Each guide is created with canInit false, and
    /// MissionSelectionController gets the path and InitGuide as its guideAction. Other types
    /// create no overlay but still set guideAction.
    /// </summary>
    public void InstantiateMissionSelectionGuide(GuideType type)
    {
        if (GuideManagerController.Instance)
        {
            GuideManagerController.Instance.DestroyGuideImmidiately();
        }
        switch (type)
        {
            case GuideType.isMissionSelect:
                string missionSelectGuidePath = "TextData/Guide-Mission";
                InstantiateGuideCanvas(missionSelectGuidePath, GuideType.isMissionSelect, false);
                MissionSelectionController.Instance.guidePath = missionSelectGuidePath;
                break;
            case GuideType.isAutoMission:
                missionSelectGuidePath = "TextData/Guide-AutoMission";
                InstantiateGuideCanvas(missionSelectGuidePath, GuideType.isAutoMission, false);
                MissionSelectionController.Instance.guidePath = missionSelectGuidePath;
                break;
            case GuideType.isAutoMissionToSub2Campaign1:
                missionSelectGuidePath = "TextData/Guide-AutoMissionTo1-2";
                InstantiateGuideCanvas(missionSelectGuidePath, GuideType.isAutoMissionToSub2Campaign1, false);
                MissionSelectionController.Instance.guidePath = missionSelectGuidePath;
                break;
        }
        MissionSelectionController.Instance.guideAction = InitGuide;
    }

    /// <summary>
    /// Starts the current overlay if one exists. Does nothing otherwise.
    /// </summary>
    public void InitGuide()
    {
        if (GuideManagerController.Instance)
        {
            GuideManagerController.Instance.InitializeData();
        }
    }
}
