// The scenes of the map and the battle, as the editor would have saved them: the map's layers and panels, the
// battle field with its team holders, the buttons the missing layout wires in the inspector, and the saved values of the
// map's and battle's prefabs (Prefabs_Battle).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GF.Battle;

public static partial class Scenes
{
    static void Scene_Deployment()
    {
        Canvas();
        Camera();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // The map: the ground (picture, route lines, spots, teams) that the drag controller pans and zooms.
        GameObject canvasMap = new GameObject("CanvasMap");
        EngineHost.MarkLayout(canvasMap);
        GameObject map = MapAndBattle.Child(canvasMap, "Map");
        map.AddComponent<DeploymentBackgroundController>();
        canvasMap.AddComponent<DeploymentMapDragController>().map = map;

        // The map's script and the options beside a spot hold the spots and teams the player picks: plain objects (a
        // placeholder would make stand-ins for those references), with the parts they use.
        GameObject deploymentObject = new GameObject("Deployment");
        // The story trigger first: it takes the mission's end before the map's settlement does.
        deploymentObject.AddComponent<AVGTrigger>();
        DeploymentController deployment = deploymentObject.AddComponent<DeploymentController>();
        deployment.transfromSpots = MapAndBattle.Child(map, "Spots").transform;
        deployment.transformFriendly = MapAndBattle.Child(map, "Friendly").transform;
        deployment.transformEnemy = MapAndBattle.Child(map, "Enemy").transform;
        deployment.randomEventController = Child(deploymentObject, "RandomEvent").AddComponent<DeploymentRandomEventController>();
        deployment.textRestTime = Child(deploymentObject, "RestTime").AddComponent<Text>();
        deployment.barRestTime = Child(deploymentObject, "RestTimeBar").AddComponent<Image>();
        deployment.objectNightTurn = Child(deploymentObject, "NightTurn");
        deployment.objectAbortMissionButton = Child(deploymentObject, "AbortMissionButton");
        deployment.objectReturnSelectButton = Child(deploymentObject, "ReturnSelectButton");

        GameObject movingOptionObject = new GameObject("MovingOption");
        GameObject movingOptionTweens = Child(movingOptionObject, "Tweens");
        DeploymentMovingOptionController movingOption = movingOptionObject.AddComponent<DeploymentMovingOptionController>();
        movingOption.tweenFade = movingOptionTweens.AddComponent<TweenFade>();
        movingOption.tweenScale = movingOptionTweens.AddComponent<TweenScale>();
        movingOption.background = Child(movingOptionObject, "Background").transform;
        MapAndBattle.PanelButton(Child(movingOptionObject, "DeployMove"), "MoveButton", x => movingOption.OnClickMove(), null);
        MapAndBattle.PanelButton(movingOptionObject.transform.Find("DeployMove").gameObject, "DeployButton", x => movingOption.OnClickDeploy(), null);
        MapAndBattle.PanelButton(Child(movingOptionObject, "ChangeChoose"), "ExchangeButton", x => movingOption.OnClickExchange(), null);
        MapAndBattle.PanelButton(movingOptionObject.transform.Find("ChangeChoose").gameObject, "ChooseButton", x => movingOption.OnClickChoose(), null);

        // The overlay: start, end turn and abort (DeploymentUIController), and the echelon panel whose buttons it wires.
        GameObject canvas = GameObject.Find("Canvas");
        GameObject ui = MapAndBattle.Child(canvas, "UI");
        ui.AddComponent<DeploymentUIController>();
        deployment.objectUI = ui;
        // The turn banner: its clip moves in, calls for its way out, moves out and ends the performance.
        GameObject turnBanner = MapAndBattle.Child(canvas, "TurnAnimation");
        turnBanner.AddComponent<DeploymentTurnAnimationController>().animatorTurnChange =
            ClipAnimator(turnBanner, ("MoveIn", 1f, "PlayChangeTurnEndAnime", 0, null), ("MoveOut", 0.5f, "DisactiveMain", 0, null));

        // The echelon panel (its script hides it as it wakes, shows it for a spot or an echelon): a plain object, its script
        // holding the spot and echelon the player picks; its echelon labels, character labels and buttons.
        GameObject panel = new GameObject("TeamPanel");
        Child(panel, "txMissionFixHint").AddComponent<Text>();
        MapAndBattle.Child(Child(panel, "TeamLabelScroller"), "Team").AddComponent<CommonToggleGroupController>();
        Child(panel, "CharacterLabelHolder");
        DeploymentTeamInfoController teamInfo = panel.AddComponent<DeploymentTeamInfoController>();
        teamInfo.goMain = panel;
        teamInfo.goDeployButton = MapAndBattle.PanelButton(panel, "DeployButton", teamInfo.OnClickButton, "Deploy").gameObject;
        teamInfo.goLeaveButton = MapAndBattle.PanelButton(panel, "LeaveButton", teamInfo.OnClickButton, "Leave").gameObject;
        teamInfo.buttonSupply = MapAndBattle.PanelButton(panel, "SupplyButton", teamInfo.OnClickButton, "Supply");
        MapAndBattle.PanelButton(panel, "CloseButton", teamInfo.OnClickButton, "Close");
        teamInfo.goTeamLabel = MapAndBattle.Child(panel, "TeamLabel");
        teamInfo.textTotalPoint = MapAndBattle.Child(panel, "TotalPoint").AddComponent<Text>();
        teamInfo.textNightPoint = MapAndBattle.Child(panel, "NightPoint").AddComponent<Text>();
    }

    static void Scene_Battle()
    {
        Canvas();
        // The camera's rig, which the battle moves with the army; its view angle above and behind it, tilted down onto the
        // field, holds the camera.
        GameObject rig = new GameObject("CameraPosition");
        GameObject viewAngle = MapAndBattle.Child(rig, "ViewAngle");
        viewAngle.transform.localPosition = new Vector3(0f, 10f, -14f);
        viewAngle.transform.localEulerAngles = new Vector3(40f, 0f, 0f);
        GameObject camera = Camera();
        camera.transform.SetParent(viewAngle.transform, false);
        new GameObject("EventSystem").AddComponent<EventSystem>();

        Root("BattleFrameManager", typeof(BattleFrameManager));
        Root("BattleRecorder", typeof(BattleRecorderController));

        // The field: the friendly area moves forward with its squads, the enemies stand on the field itself.
        BattleController battle = (BattleController)Root("BattleController", typeof(BattleController));
        battle.friendlyArea = MapAndBattle.Child(battle.gameObject, "FriendlyArea").transform;
        battle.friendlyTeamHolder = MapAndBattle.Child(battle.friendlyArea.gameObject, "FriendlyTeam").AddComponent<BattleFieldTeamHolder>();
        battle.enemyTeamHolder = MapAndBattle.Child(battle.gameObject, "EnemyTeam").AddComponent<BattleFieldTeamHolder>();
        battle.prefabFriendlyCharacter = Prefab<BattleFriendlyCharacterController>("Battle/FriendlyCharacter").gameObject;
        battle.prefabEnemyCharacter = Prefab<BattleEnemyCharacterController>("Battle/EnemyCharacter").gameObject;
        // The characters' skeletons (one a member of a squad, its script on the skeleton's object), as the data names them.
        for (int i = 0; i < GameData.listGunInfo.Count; i++) MapAndBattle.Member("Spine/" + GameData.listGunInfo.GetDataByIndex(i).code);
        for (int i = 0; i < GameData.listEnemyCharacterTypeInfo.Count; i++) MapAndBattle.Member("Spine/" + GameData.listEnemyCharacterTypeInfo.GetDataByIndex(i).code);
        battle.prefabFloatLifeBar = Prefab<BattleUILifeBarController>("Battle/LifeBar").gameObject;
        battle.prefabDamagedPerformance = Prefab<BattleDamagedPerformanceController>("Battle/DamagedPerformance").gameObject;

        // The canvas holds the result screens; the battle's own overlay (hidden when the battle ends) is a part of it.
        GameObject canvas = GameObject.Find("Canvas");
        canvas.AddComponent<BattleUIController>();
        GameObject ui = MapAndBattle.Child(canvas, "UI");
        battle.objectUI = ui;
        MapAndBattle.Child(ui, "ManualSkill").AddComponent<BattleUIManualSkillController>();
        MapAndBattle.Child(ui, "Pause").AddComponent<BattleUIPauseController>();
        MapAndBattle.Child(ui, "Damage").AddComponent<BattleUIDamageController>();
        MapAndBattle.Child(ui, "SkillText").AddComponent<SkillTextController>();

        // The data sampling battle (a combat simulation) is fought by the simulator's echelon against the mission's boss team
        // on a simulation field, against the clock; its simulator stands down in any other battle.
        GameObject simulatorObject = new GameObject("BattleSimulator");
        MapAndBattle.Child(simulatorObject, "FriendlyData");
        BattleSimulatorController simulator = simulatorObject.AddComponent<BattleSimulatorController>();
        simulator.simulatorId = -1000;
        simulator.singleBattleType = SingleBattleType.Simulator;
        simulator.friendlyTeamId = 99;
        simulator.mapType = MapType.sim;
        simulator.prefabHotUpdateSystem = Resources.Load<GameObject>("HotUpdateSystem");
        // The tutorial's battle (TutorialController.GotoBattle(1)): a handgun and a submachine gun against the enemy team 1.
        GameObject tutorialObject = new GameObject("TutorialBattle1");
        GameObject tutorialGuns = MapAndBattle.Child(tutorialObject, "FriendlyData");
        BattleSimulatorController tutorial = tutorialObject.AddComponent<BattleSimulatorController>();
        tutorial.simulatorId = 1;
        // Not the combat simulator's kind of battle, whose check sends away a simulator outside a data sampling mission.
        tutorial.singleBattleType = SingleBattleType.AutoChess;
        tutorial.enemyTeamId = 1;
        tutorial.mapType = MapType.village;
        tutorial.prefabHotUpdateSystem = simulator.prefabHotUpdateSystem;
        foreach ((string code, int position) in new[] { ("Handgun1", 13), ("Smg1", 7) })
        {
            BattleSimulatorGun gun = MapAndBattle.Child(tutorialGuns, code).AddComponent<BattleSimulatorGun>();
            gun.code = code;
            gun.position = position;
            gun.level = 10;
            gun.number = 1;
            gun.ammo = gun.mre = 10;
        }
        GameObject timer = MapAndBattle.Child(ui, "CoinBattleTimer");
        timer.AddComponent<Text>();
        timer.AddComponent<UICoinBattleTimer>();

        // The panel of a character the player taps and the skill cut-in hold the character they show: plain objects.
        GameObject status = new GameObject("FloatingStatus");
        BattleUIFloatingStatusController floatingStatus = status.AddComponent<BattleUIFloatingStatusController>();
        floatingStatus.textLife = Child(status, "Life").AddComponent<Text>();
        floatingStatus.textAmmo = Child(status, "Ammo").AddComponent<Text>();
        floatingStatus.lineRenderer = Child(status, "Line").AddComponent<LineRenderer>();
        floatingStatus.sourceFrame = Child(status, "Frame").transform;
        floatingStatus.picHolder = Child(status, "Pic").transform;
        MapAndBattle.PanelButton(Child(status, "ButtonWithdraw"), "Button", x => floatingStatus.OnClickWithdraw(), null);

        GameObject cutIn = new GameObject("SkillPerformance");
        BattleSkillPerformanceController skillPerformance = cutIn.AddComponent<BattleSkillPerformanceController>();
        skillPerformance.transformCamera = rig.transform;
        skillPerformance.animator = Child(cutIn, "Animator").AddComponent<Animator>();
        skillPerformance.picHolder = Child(cutIn, "Pic").transform;
        skillPerformance.textGunCode = Child(cutIn, "GunCode").AddComponent<Text>();
        skillPerformance.textSkillName = Child(cutIn, "SkillName").AddComponent<Text>();
        skillPerformance.textGunType = Child(cutIn, "GunType").AddComponent<Text>();

        // The pointer's area (a plain object: it holds the characters the player picks): a press on a character's cell of the
        // grid (the 3 x 3 cells on the ground where the army stands, moving with it) and a drag move the character to another
        // cell; the marks of the picked and the target cell show while it is dragged.
        BattleInteractionController interaction = new GameObject("InteractionArea").AddComponent<BattleInteractionController>();
        GameObject grid = MapAndBattle.Child(battle.friendlyArea.gameObject, "InteractionGrid");
        BoxCollider gridCollider = grid.AddComponent<BoxCollider>();
        gridCollider.center = new Vector3(-3.75f, 0f, -1.75f);
        gridCollider.size = new Vector3(7.5f, 0f, 10.9f);
        interaction.animatorGrid = grid.AddComponent<Animator>();
        interaction.selectedFeedback = MapAndBattle.Child(battle.friendlyArea.gameObject, "SelectedFeedback").transform;
        interaction.targetFeedback = MapAndBattle.Child(battle.friendlyArea.gameObject, "TargetFeedback").transform;
        interaction.selectedFeedback.gameObject.SetActive(false);
        interaction.targetFeedback.gameObject.SetActive(false);
        interaction.transformCameraPosition = rig.transform;
        interaction.transformViewAngle = viewAngle.transform;
        interaction.floatingStatusController = floatingStatus;
        interaction.friendlyTeamData = battle.friendlyTeamHolder;
        interaction.enemyTeamData = battle.enemyTeamHolder;
    }

    // The map's prefabs (spots, teams and their floating panels) and the battle's (characters, life bar, damage text,
    // damaged picture, the result screens); the references the code sets stay empty.
    static void Prefabs_Battle()
    {
        EngineHost.RegisterPrefab("UGUIPrefabs/Deployment/DeploymentSpot", go => EngineHost.KeepEmpty(go.AddComponent<DeploymentSpotController>(), "currentTeam", "floatingSpotInfo"));
        EngineHost.RegisterPrefab("UGUIPrefabs/Deployment/DeploymentEnemyTeam", go => EngineHost.KeepEmpty(go.AddComponent<DeploymentEnemyTeamController>(), "currentSpot", "floatingTeamInfo"));
        EngineHost.RegisterPrefab("UGUIPrefabs/Deployment/DeploymentFriendlyTeam", go =>
        {
            DeploymentFriendlyTeamController team = go.AddComponent<DeploymentFriendlyTeamController>();
            team.belong = Belong.friendly;
            EngineHost.KeepEmpty(team, "currentSpot", "floatingTeamInfo");
        });
        EngineHost.RegisterPrefab("UGUIPrefabs/Deployment/DeploymentFriendlyTeamInformationPanel", go => EngineHost.KeepEmpty(go.AddComponent<DeploymentFloatingTeamInfo>(), "deploymentTeamController"));
        EngineHost.RegisterPrefab("UGUIPrefabs/Deployment/DeploymentEnemyTeamInformationPanel", go => EngineHost.KeepEmpty(go.AddComponent<DeploymentEnemyFloatingSpotInfo>(), "deploymentTeamController"));

        EngineHost.RegisterPrefab("Battle/FriendlyCharacter", go => EngineHost.KeepEmpty(go.AddComponent<BattleFriendlyCharacterController>(), "enemyTeamData", "friendlyTeamData", "lifeBar"));
        EngineHost.RegisterPrefab("Battle/EnemyCharacter", go => EngineHost.KeepEmpty(go.AddComponent<BattleEnemyCharacterController>(), "enemyTeamData", "friendlyTeamData", "lifeBar"));
        EngineHost.RegisterPrefab("Battle/LifeBar", go =>
        {
            BattleUILifeBarController lifeBar = go.AddComponent<BattleUILifeBarController>();
            lifeBar.arrLine = new Image[4];
            for (int i = 0; i < lifeBar.arrLine.Length; i++) lifeBar.arrLine[i] = Part<Image>(go, "Line" + i);
        });
        EngineHost.RegisterPrefab("UGUIPrefabs/UI/DamageText", go => EngineHost.KeepEmpty(go.AddComponent<BattleDamageTextController>(), "controller"));
        // A character that drops below 30% life shows its damaged picture, which goes when its clip ends.
        EngineHost.RegisterPrefab("Battle/DamagedPerformance", go =>
        {
            BattleDamagedPerformanceController damaged = go.AddComponent<BattleDamagedPerformanceController>();
            damaged.animator = ClipAnimator(go, ("DamagedPerformance", 1.5f, "DestroySelf", 0, null));
            EngineHost.KeepEmpty(damaged, "currentPic");
        });
        // The result screen shows each member of the echelon on a label of its own.
        EngineHost.RegisterPrefab("UGUIPrefabs/Battle/Result", go =>
        {
            BattleResultController result = go.AddComponent<BattleResultController>();
            result.listLabelController = new List<BattleResultLabelController>();
            for (int i = 0; i < 5; i++) result.listLabelController.Add(Part<BattleResultLabelController>(go, "Label" + i));
        });
        // The simulation's result screen shows the data of each kind on a text of its own, hidden until given.
        EngineHost.RegisterPrefab("UGUIPrefabs/Battle/SimulatorResult", go =>
        {
            UISimulatorBattleResultController result = go.AddComponent<UISimulatorBattleResultController>();
            result.rewards = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                result.rewards[i] = Part(go, "Reward" + i);
                result.rewards[i].GetComponent<Text>();
                Part<Text>(result.rewards[i], "Name");
                result.rewards[i].SetActive(false);
            }
        });
    }
}

// The map's and battle's plain objects (the scene's objects that hold what the player picks, with no layout placeholder
// below them) and their parts; a skeleton prefab named by the data.
file static class MapAndBattle
{
    internal static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // A button of the layout whose click the inspector wires to handler(argument).
    internal static Button PanelButton(GameObject parent, string name, Action<string> handler, string argument)
    {
        Button button = Child(parent, name).AddComponent<Button>();
        button.onClick.AddListener(() => handler(argument));
        return button;
    }

    // A prefab of the missing art (as the game loads it) with the script the code takes from it; the script's references
    // that the code sets itself are left empty, as the prefab leaves them.
    internal static T Prefab<T>(string path, params string[] setByCode) where T : Component
    {
        T script = ((GameObject)ResManager.GetObjectByPath(path)).GetComponent<T>();
        foreach (string name in setByCode)
        {
            FieldInfo field = typeof(T).GetField(name);
            Component made = field.GetValue(script) as Component;
            // Only the stand-in made for it on the prefab goes (a reference to an object of the scene stays there).
            if (made != null && made.gameObject != script.gameObject && Below(made.transform, script.transform)) UnityEngine.Object.DestroyImmediate(made.gameObject);
            field.SetValue(script, null);
        }
        return script;
    }

    static bool Below(Transform t, Transform ancestor)
    {
        for (Transform p = t.parent; p != null; p = p.parent) if (p == ancestor) return true;
        return false;
    }

    internal static void Member(string path)
    {
        BattleMemberController member = Prefab<BattleMemberController>(path, "character", "skeletonAnimation");
        member.skeletonAnimation = member.GetComponent<SkeletonAnimation>();
    }
}
