// The scenes MissionSelection and SpecialOPS as the editor saved them: the objects their controllers are joined
// to, the array sizes their code indexes, the buttons the inspector wired, and the prefabs these screens make.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Root "MissionSelection": the tabs (SecondaryMenu), the campaign and simulator-type lists (Sub), the combat,
    // logistics and simulation panels, the mission detail (MissionInfo), the echelon picker (EchelonSelection) and
    // the team picker (TeamInfo).
    static void Scene_MissionSelection()
    {
        Canvas();
        // The camera a dragged tile of the simulator team's grid follows, and that grid's screen.
        Camera();
        TileSettingPrefab();
        MissionSelectionController ms = (MissionSelectionController)Root("MissionSelection", typeof(MissionSelectionController));
        GameObject root = ms.gameObject;
        // The scene's opening animation (its animator's default state) fills the lists as it ends.
        ClipAnimator(root, ("Open", 0.5f, "UpdateCampaignData", 0, null));
        root.AddComponent<DefaultState>();
        Part<MissionSelectionTopController>(root, "Top");
        Part<CommonToggleGroupController>(root, "SecondaryMenu/ToggleGroup");
        foreach (string tab in new[] { "CombatSelection", "OperationSelection", "SimCombatSelection", "SpecialOPSSelection" })
        {
            Part<ExButton>(root, "SecondaryMenu/ToggleGroup/" + tab).GetComponent<ExToggle>();
        }

        ms.goCombatMisson = Part(root, "Combat");
        ms.goOperationMisson = Part(root, "Operation");
        ms.goSimBattle = Part(root, "SimCombat");
        ms.goNormalCampaignSelect = Part(root, "Sub/Campaign");
        ms.goSimCampaignSelect = Part(root, "Sub/SimCampaign");
        ms.missionBarHolder = Part(root, "Combat/MissionBars").transform;
        ms.operationBarHolder = Part(root, "Operation/OperationBars").transform;
        ms.missionSimBarHolder = Part(root, "SimCombat/MissionBars").transform;
        ms.campaignBarHolder = Part(root, "Sub/Campaign/Campaigns").transform;
        ms.coin = Part(root, "SimCombat/Coin");
        ms.goOperationMisson.SetActive(false);
        ms.goSimBattle.SetActive(false);
        ms.goSimCampaignSelect.SetActive(false);

        MissionSelectionIntroduceController introduce = Part<MissionSelectionIntroduceController>(root, "Combat/Introduce");
        introduce.normal = Part(root, "Combat/Introduce/Normal");
        introduce.urgency = Part(root, "Combat/Introduce/Urgency");
        introduce.night = Part(root, "Combat/Introduce/Night");
        ms.introduceController = introduce;
        Part<MissionSelectionSimCombatInfoController>(root, "SimCombat/Info");

        // The simulator types 1-4 (Coin 1 .. Coin 4), each wired to OnClickSimCampaign, with one background each.
        ms.togglegroupSimCampaign = Part<CommonToggleGroupController>(root, "Sub/SimCampaign/ToggleGroup");
        ms.arrGobjSimBG = new GameObject[4];
        for (int i = 1; i <= 4; i++)
        {
            int type = i;
            ExButton coin = Part<ExButton>(root, "Sub/SimCampaign/ToggleGroup/Coin " + i);
            coin.GetComponent<ExToggle>();
            coin.onClick.AddListener(() => ms.OnClickSimCampaign(type));
            ms.arrGobjSimBG[i - 1] = Part(root, "SimCombat/Background" + i);
        }

        MissionSelectionOperationTeamInfoController teamInfo = Part<MissionSelectionOperationTeamInfoController>(root, "TeamInfo");
        ms.teamInfo = teamInfo;
        MissionButton(root, "TeamInfo/Button/Start", teamInfo.OnClickStart);

        MissionSelectionEchelonController echelon = Part<MissionSelectionEchelonController>(root, "EchelonSelection");
        echelon.goTeaminfo = teamInfo.gameObject;
        MissionButton(root, "EchelonSelection/Main/AutoMissionPart/StartMission", echelon.OnClickGotoBattle);
        echelon.gameObject.SetActive(false);

        MissionSelectionMissionDetailController detail = Part<MissionSelectionMissionDetailController>(root, "MissionInfo");
        ms.MSMDC = detail;
        detail.missionSelectionEchelonController = echelon;
        detail.goMissionBar = MissionBarArrays(Part<MissionSelectionMissionBarController>(root, "MissionInfo/UI/Main/MissionBar")).gameObject;
        detail.buttonMission = MissionButton(root, "MissionInfo/UI/Main/NormalCombat", detail.OnClickNormalMission);
        detail.buttonAutoMission = MissionButton(root, "MissionInfo/UI/Main/AutoMission", detail.OnClickAutoMission);
        detail.buttonEvacuate = MissionButton(root, "MissionInfo/UI/Main/Evacuate", detail.OnClickEvacuate);
        detail.buttonGotoBattle = MissionButton(root, "MissionInfo/UI/Main/GotoBattle", detail.GotoDeployment);
        MissionButton(root, "MissionInfo/UI/Main/Previous", () => detail.OnClickChangeSub(true));
        MissionButton(root, "MissionInfo/UI/Main/Next", () => detail.OnClickChangeSub(false));
        detail.gameObject.SetActive(false);
    }

    // Root "SpecialOPS": the campaign tabs and time left (Left), the map with its size (MapBackground), and the mission
    // detail (MissionDetail) with its row and buttons.
    static void Scene_SpecialOPS()
    {
        Canvas();
        SpecialOPSController ops = (SpecialOPSController)Root("SpecialOPS", typeof(SpecialOPSController));
        GameObject root = ops.gameObject;
        SpecialOPSMapBackground map = Part<SpecialOPSMapBackground>(root, "MapBackground");
        map.MapOriginalSize = new Vector2(2560, 1600);
        map.SelectMapSize = new Vector2(2560, 1600);
        MissionSelectionMissionDetailController detail = Part<MissionSelectionMissionDetailController>(root, "MissionDetail");
        detail.goMissionBar = MissionBarArrays(Part<MissionSelectionMissionBarController>(root, "MissionDetail/UI/Main/MissionBar")).gameObject;
        detail.buttonMission = MissionButton(root, "MissionDetail/UI/Main/NormalCombat", detail.OnClickNormalMission);
        detail.buttonAutoMission = MissionButton(root, "MissionDetail/UI/Main/AutoMission", detail.OnClickAutoMission);
        detail.buttonEvacuate = MissionButton(root, "MissionDetail/UI/Main/Evacuate", detail.OnClickEvacuate);
        detail.buttonGotoBattle = MissionButton(root, "MissionDetail/UI/Main/GotoBattle", detail.GotoDeployment);
    }

    // The prefabs the mission selection makes, with the objects their code indexes (their taps are `call` lines); the
    // references the code sets itself are left empty.
    static void Prefabs_Missions()
    {
        EngineHost.RegisterPrefab("UGUIPrefabs/MissionSelection/MissionBar", go => MissionBarArrays(go.AddComponent<MissionSelectionMissionBarController>()));
        EngineHost.RegisterPrefab("UGUIPrefabs/MissionSelection/SimulatorMissionBar", go =>
        {
            SimulatorSelectionMissionBarController sim = go.AddComponent<SimulatorSelectionMissionBarController>();
            sim.arrBackground = Parts(go, "Background", 2);
            sim.arrBackground[1].SetActive(false);
            sim.mMissionLevel = Parts(go, "Level", 6);
            foreach (GameObject level in sim.mMissionLevel) level.SetActive(false);
        });
        EngineHost.RegisterPrefab("UGUIPrefabs/MissionSelection/OperationBar", go =>
        {
            MissionSelectionOperationBarController operation = go.AddComponent<MissionSelectionOperationBarController>();
            operation.arrImageIconHolder = new Image[3];
            for (int i = 0; i < 3; i++) operation.arrImageIconHolder[i] = Part<Image>(go, "Reward" + (i + 1));
            EngineHost.KeepEmpty(operation, "parentController");
        });
        // The simulation's setting (day and night icons, two backgrounds) and its team of five, each card with its equipment.
        EngineHost.RegisterPrefab("UICoinBattleSetting", go =>
        {
            UICoinBattleSetting setting = go.AddComponent<UICoinBattleSetting>();
            setting.dayNightIcon = Parts(go, "DayNight", 2);
            setting.BGs = Parts(go, "Panel/BGs/Background", 2);
        });
        EngineHost.RegisterPrefab("UISimulatorFormation", go =>
        {
            UISimulatorFormation formation = go.AddComponent<UISimulatorFormation>();
            formation.arrCharacterLabel = new FormationSimulatorCharacterLabelController[5];
            formation.arrEquipInfo = new FormationShowEquipInfoController[5];
            for (int i = 0; i < 5; i++)
            {
                formation.arrCharacterLabel[i] = Part<FormationSimulatorCharacterLabelController>(go, "Labels/Label" + (i + 1) + "/Character");
                formation.arrEquipInfo[i] = Part<FormationShowEquipInfoController>(go, "Labels/Label" + (i + 1) + "/EquipInfo");
            }
        });
    }

    // A mission row's backgrounds (idle, running, locked, auto-battle, night) and medals.
    static MissionSelectionMissionBarController MissionBarArrays(MissionSelectionMissionBarController bar)
    {
        bar.arrBackground = Parts(bar.gameObject, "Background", 5);
        bar.arrGoMedal = Parts(bar.gameObject, "Medal", 4);
        return bar;
    }

    // A button at path whose click the inspector wired to action.
    static Button MissionButton(GameObject parent, string path, UnityEngine.Events.UnityAction action)
    {
        Button button = Part<Button>(parent, path);
        button.onClick.AddListener(action);
        return button;
    }
}
