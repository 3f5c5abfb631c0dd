// The scenes MissionSelection and SpecialOPS (JOBS F) as the editor saved them: the objects their controllers are joined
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
        MissionSelectionController ms = (MissionSelectionController)Root("MissionSelection", typeof(MissionSelectionController));
        Transform root = ms.transform;
        MissionAdd<MissionSelectionTopController>(root, "Top");
        MissionAdd<CommonToggleGroupController>(root, "SecondaryMenu/ToggleGroup");
        foreach (string tab in new[] { "CombatSelection", "OperationSelection", "SimCombatSelection", "SpecialOPSSelection" })
        {
            MissionAdd<ExToggle>(MissionAdd<ExButton>(root, "SecondaryMenu/ToggleGroup/" + tab).transform, "");
        }

        ms.goCombatMisson = root.Find("Combat").gameObject;
        ms.goOperationMisson = root.Find("Operation").gameObject;
        ms.goSimBattle = root.Find("SimCombat").gameObject;
        ms.goNormalCampaignSelect = root.Find("Sub/Campaign").gameObject;
        ms.goSimCampaignSelect = root.Find("Sub/SimCampaign").gameObject;
        ms.missionBarHolder = root.Find("Combat/MissionBars");
        ms.operationBarHolder = root.Find("Operation/OperationBars");
        ms.missionSimBarHolder = root.Find("SimCombat/MissionBars");
        ms.campaignBarHolder = root.Find("Sub/Campaign/Campaigns");
        ms.coin = root.Find("SimCombat/Coin").gameObject;
        ms.goOperationMisson.SetActive(false);
        ms.goSimBattle.SetActive(false);
        ms.goSimCampaignSelect.SetActive(false);

        MissionSelectionIntroduceController introduce = MissionAdd<MissionSelectionIntroduceController>(root, "Combat/Introduce");
        introduce.normal = root.Find("Combat/Introduce/Normal").gameObject;
        introduce.urgency = root.Find("Combat/Introduce/Urgency").gameObject;
        introduce.night = root.Find("Combat/Introduce/Night").gameObject;
        ms.introduceController = introduce;
        MissionAdd<MissionSelectionSimCombatInfoController>(root, "SimCombat/Info");

        // The simulator types 1-4 (Coin 1 .. Coin 4), each wired to OnClickSimCampaign, with one background each.
        ms.togglegroupSimCampaign = MissionAdd<CommonToggleGroupController>(root, "Sub/SimCampaign/ToggleGroup");
        ms.arrGobjSimBG = new GameObject[4];
        for (int i = 1; i <= 4; i++)
        {
            int type = i;
            ExButton coin = MissionAdd<ExButton>(root, "Sub/SimCampaign/ToggleGroup/Coin " + i);
            MissionAdd<ExToggle>(coin.transform, "");
            coin.onClick.AddListener(() => ms.OnClickSimCampaign(type));
            ms.arrGobjSimBG[i - 1] = root.Find("SimCombat/Background" + i).gameObject;
        }

        MissionSelectionOperationTeamInfoController teamInfo = MissionAdd<MissionSelectionOperationTeamInfoController>(root, "TeamInfo");
        ms.teamInfo = teamInfo;
        MissionButton(root, "TeamInfo/Button/Start", teamInfo.OnClickStart);

        MissionSelectionEchelonController echelon = MissionAdd<MissionSelectionEchelonController>(root, "EchelonSelection");
        echelon.goTeaminfo = teamInfo.gameObject;
        MissionButton(root, "EchelonSelection/Main/AutoMissionPart/StartMission", echelon.OnClickGotoBattle);
        echelon.gameObject.SetActive(false);

        MissionSelectionMissionDetailController detail = MissionAdd<MissionSelectionMissionDetailController>(root, "MissionInfo");
        ms.MSMDC = detail;
        detail.missionSelectionEchelonController = echelon;
        detail.goMissionBar = MissionBarArrays(MissionAdd<MissionSelectionMissionBarController>(root, "MissionInfo/UI/Main/MissionBar")).gameObject;
        detail.buttonMission = MissionButton(root, "MissionInfo/UI/Main/NormalCombat", detail.OnClickNormalMission);
        detail.buttonAutoMission = MissionButton(root, "MissionInfo/UI/Main/AutoMission", detail.OnClickAutoMission);
        detail.buttonEvacuate = MissionButton(root, "MissionInfo/UI/Main/Evacuate", detail.OnClickEvacuate);
        detail.buttonGotoBattle = MissionButton(root, "MissionInfo/UI/Main/GotoBattle", detail.GotoDeployment);
        MissionButton(root, "MissionInfo/UI/Main/Previous", () => detail.OnClickChangeSub(true));
        MissionButton(root, "MissionInfo/UI/Main/Next", () => detail.OnClickChangeSub(false));
        detail.gameObject.SetActive(false);
        MissionSelectionPrefabs();
    }

    // Root "SpecialOPS": the campaign tabs and time left (Left), the map with its size (MapBackground), and the mission
    // detail (MissionDetail) with its row and buttons.
    static void Scene_SpecialOPS()
    {
        Canvas();
        SpecialOPSController ops = (SpecialOPSController)Root("SpecialOPS", typeof(SpecialOPSController));
        Transform root = ops.transform;
        SpecialOPSMapBackground map = MissionAdd<SpecialOPSMapBackground>(root, "MapBackground");
        map.MapOriginalSize = new Vector2(2560, 1600);
        map.SelectMapSize = new Vector2(2560, 1600);
        MissionSelectionMissionDetailController detail = MissionAdd<MissionSelectionMissionDetailController>(root, "MissionDetail");
        detail.goMissionBar = MissionBarArrays(MissionAdd<MissionSelectionMissionBarController>(root, "MissionDetail/UI/Main/MissionBar")).gameObject;
        detail.buttonMission = MissionButton(root, "MissionDetail/UI/Main/NormalCombat", detail.OnClickNormalMission);
        detail.buttonAutoMission = MissionButton(root, "MissionDetail/UI/Main/AutoMission", detail.OnClickAutoMission);
        detail.buttonEvacuate = MissionButton(root, "MissionDetail/UI/Main/Evacuate", detail.OnClickEvacuate);
        detail.buttonGotoBattle = MissionButton(root, "MissionDetail/UI/Main/GotoBattle", detail.GotoDeployment);
    }

    // The prefabs the mission selection makes, with the objects their code indexes (their taps are `call` lines); the
    // references the code sets itself are left empty.
    static void MissionSelectionPrefabs()
    {
        MissionBarArrays(MissionPrefab<MissionSelectionMissionBarController>("UGUIPrefabs/MissionSelection/MissionBar"));
        SimulatorSelectionMissionBarController sim = MissionPrefab<SimulatorSelectionMissionBarController>("UGUIPrefabs/MissionSelection/SimulatorMissionBar");
        sim.arrBackground = MissionObjects(sim.transform, "Background", 2);
        sim.arrBackground[1].SetActive(false);
        sim.mMissionLevel = MissionObjects(sim.transform, "Level", 6);
        foreach (GameObject level in sim.mMissionLevel) level.SetActive(false);
        MissionSelectionOperationBarController operation = MissionPrefab<MissionSelectionOperationBarController>("UGUIPrefabs/MissionSelection/OperationBar");
        operation.arrImageIconHolder = new Image[3];
        for (int i = 0; i < 3; i++) operation.arrImageIconHolder[i] = MissionAdd<Image>(operation.transform, "Reward" + (i + 1));
        operation.parentController = MissionNone(operation.parentController);
        MissionPrefab<CommonTeamLabelController>("UGUIPrefabs/Common/TeamLabel").arrSprite = new Sprite[3];
        // The simulation's setting (day and night icons, two backgrounds) and its team of five, each card with its equipment.
        UICoinBattleSetting setting = MissionPrefab<UICoinBattleSetting>("UICoinBattleSetting");
        setting.dayNightIcon = MissionObjects(setting.transform, "DayNight", 2);
        setting.BGs = MissionObjects(setting.transform, "Panel/BGs/Background", 2);
        UISimulatorFormation formation = MissionPrefab<UISimulatorFormation>("UISimulatorFormation");
        formation.arrCharacterLabel = new FormationSimulatorCharacterLabelController[5];
        formation.arrEquipInfo = new FormationShowEquipInfoController[5];
        for (int i = 0; i < 5; i++)
        {
            formation.arrCharacterLabel[i] = MissionAdd<FormationSimulatorCharacterLabelController>(formation.transform, "Labels/Label" + (i + 1) + "/Character");
            formation.arrEquipInfo[i] = MissionAdd<FormationShowEquipInfoController>(formation.transform, "Labels/Label" + (i + 1) + "/EquipInfo");
        }
        // The character list the team's cards open scrolls its items (its scroll event, OnListMove, is a `call` line); its labels and their holders get their list and label from the code.
        foreach (string path in new[] { "UGUIPrefabs/Common/CharacterListLabel", "UGUIPrefabs/Common/CharacterListLabelEmpty" })
        {
            CommonCharacterListLabelControler label = MissionPrefab<CommonCharacterListLabelControler>(path);
            label.parentController = MissionNone(label.parentController);
        }
        CommonCharacterListController list = MissionPrefab<CommonCharacterListController>("UGUIPrefabs/Common/CharacterList");
        MissionAdd<ScrollRect>(list.transform, "").content = (RectTransform)list.transformItems;
        CommonCharacterListLabelHolderController holder = MissionPrefab<CommonCharacterListLabelHolderController>("UGUIPrefabs/Common/CharacterListLabelHolder");
        holder.parentController = MissionNone(holder.parentController);
        holder.currentLabel = MissionNone(holder.currentLabel);
        // The auto-battle's settlement shows each new character with its rank stars.
        CommonGetNewGunController newGun = Resources.Load<GameObject>("GetNewGun").GetComponent<CommonGetNewGunController>();
        newGun.spriteStar = new Image[5];
        for (int i = 0; i < 5; i++) newGun.spriteStar[i] = MissionAdd<Image>(newGun.transform, "Star" + (i + 1));
    }

    // A mission row's backgrounds (idle, running, locked, auto-battle, night) and medals.
    static MissionSelectionMissionBarController MissionBarArrays(MissionSelectionMissionBarController bar)
    {
        bar.arrBackground = MissionObjects(bar.transform, "Background", 5);
        bar.arrGoMedal = MissionObjects(bar.transform, "Medal", 4);
        return bar;
    }

    // The prefab at a resource path, as the game loads it, with its component T.
    static T MissionPrefab<T>(string path) where T : Component
    {
        return ((GameObject)ResManager.GetObjectByPath(path)).GetComponent<T>();
    }

    // A reference the prefab leaves empty (the code sets it): the placeholder that stood for it goes.
    static T MissionNone<T>(T placeholder) where T : Component
    {
        if (placeholder) Object.DestroyImmediate(placeholder.gameObject);
        return null;
    }

    // The children NAME1 .. NAMEn of a layout object.
    static GameObject[] MissionObjects(Transform parent, string name, int count)
    {
        GameObject[] objects = new GameObject[count];
        for (int i = 0; i < count; i++) objects[i] = parent.Find(name + (i + 1)).gameObject;
        return objects;
    }

    // The component T on the object at path under parent ("" for parent itself), made if missing.
    static T MissionAdd<T>(Transform parent, string path) where T : Component
    {
        Transform t = path.Length == 0 ? parent : parent.Find(path);
        return t.GetComponent<T>() ?? t.gameObject.AddComponent<T>();
    }

    // A button at path whose click the inspector wired to action.
    static Button MissionButton(Transform parent, string path, UnityEngine.Events.UnityAction action)
    {
        Button button = MissionAdd<Button>(parent, path);
        button.onClick.AddListener(action);
        return button;
    }
}
