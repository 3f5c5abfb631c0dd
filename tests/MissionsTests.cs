/*
 * Drives the signed-in game through Harness scripts of click, call, type, wait and show steps on
 * scene paths. It then checks GameData, the loaded scene and the shown text for missions,
 * logistics, auto-battles, the simulator and special operations. Enter brings each test to the
 * mission selection, and Until polls in real time for endings that ride on the wall clock.
 * SignInAgain logs in again, so a test can compare what the client showed with what the server
 * then sends. Many tests take a snapshot before a step and compare after it, so the order of
 * snapshot and step matters.
 */
using System;
using System.Threading;
using GF.Battle;
using UnityEngine;
using Xunit;

// Mission selection, logistics, auto-battle, combat simulation, special operations.
public class MissionsTests
{
    /// <summary>
    /// Mission bar clones under the selected campaign. Calling a bar's OnPointerClick opens the
    /// detail panel under Detail, so the wanted campaign must be picked first.
    /// </summary>
    const string Bars = "MissionSelection/Combat/MissionBars/MissionBar(Clone)";
    /// <summary>
    /// Ends with a slash so that button names such as NormalCombat, Evacuate or AutoMission are
    /// appended directly.
    /// </summary>
    const string Detail = "MissionSelection/MissionInfo/UI/Main/";

    // Signed in, from Home's combat button to the mission selection.
    internal static void Enter()
    {
        Harness.SignIn();
        // The sign-in message box is closed before Home's combat button is clicked, and each wait
        // gives the next screen frames to appear.
        Harness.Play("click MessageBox(Clone)/Frame/Button", "wait 10", "click Home/Main/Left/btnCombat", "wait 60");
    }

    // Runs frames while real time passes (the game's clock is the wall clock) until the condition holds.
    internal static void Until(Func<bool> condition)
    {
        // Each pass plays 15 frames and then sleeps 200 ms, for at most 15 s of wall time. The
        // loop stops as soon as the condition holds.
        for (DateTime end = DateTime.Now.AddSeconds(15); !condition() && DateTime.Now < end; Thread.Sleep(200)) Harness.Play("wait 15");
        // Checked once more because the loop also ends on the deadline, so a timeout fails here
        // instead of passing silently.
        Assert.True(condition());
    }

    // Back to Login as the game's re-login does, then signed in again.
    internal static void SignInAgain()
    {
        // ReLogin is run as game code through EngineHost; the script then fills the login form
        // with the same account and waits for Home.
        EngineHost.RunGameCode(ConnectionController.ReLogin);
        Harness.Play("wait 62", "type Login/Login/InputAccount commander", "type Login/Login/InputPassword commander", "click Login/Login/LoginButton", "wait 30",
            "click Login/EnterGame/EnterButton", "wait 150");
    }

    [Fact]
    public void CampaignsListTheirMissionsAndAMissionGoesToItsMap()
    {
        Enter();
        // Campaign label #3 lists Outpost raid. Switching back to #2 leaves that campaign
        // selected, so the first bar clicked next is mission 1-1.
        Assert.Contains("\"Outpost raid\"", Harness.Play("click MissionSelection/Sub/Campaign/Campaigns/CampaignLabel(Clone)#3", "wait 10", "show " + Bars));
        Assert.Contains("\"First sortie\"", Harness.Play("click MissionSelection/Sub/Campaign/Campaigns/CampaignLabel(Clone)#2", "wait 10", "show " + Bars));

        string detail = Harness.Play("call " + Bars + " MissionSelectionMissionBarController.OnPointerClick", "wait 10", "show MissionSelection/MissionInfo");
        Assert.Contains("textCode \"1-1\"", detail);
        // Normal combat loads the Deployment scene with mission 1 as the selected mission.
        Harness.Play("click " + Detail + "NormalCombat", "wait 60");
        Assert.Equal("Deployment", Application.loadedLevelName);
        Assert.Equal(1, GameData.currentSelectedMissionInfo.id);

        // Started on the map, where the SMG (90/96 life) is repaired in its echelon's panel, and left running, the mission is
        // evacuated from its detail.
        Harness.Play("wait 60", "click CanvasMap/Map/Spots/101", "wait 5", "click TeamPanel/DeployButton", "click Canvas/UI/Bottom/StartButton", "wait 90",
            "click CanvasMap/Map/Friendly/Handgun1", "wait 5", "click CanvasMap/Map/Friendly/Handgun1", "wait 5",
            "click TeamPanel/CharacterLabelHolder/TeamSelectionCharacterLabel(Clone)#2", "wait 5",
            "call TeamPanel/Confirm box(Clone) ReinforcementConfirmBoxController.OnClickOk", "wait 30", "click Canvas/UI/Top/ReturnButton", "wait 90", "call " + Bars + " MissionSelectionMissionBarController.OnPointerClick", "wait 10");
        // This snapshot is taken after the repair on the map and before evacuating; after the
        // re-login the server's amounts must equal it.
        int[] resources = { GameData.userInfo.mp, GameData.userInfo.part };
        // A mission still running on the map shows as a missionAction. Evacuating clears it, and
        // the detail offers NormalCombat again.
        Assert.NotNull(GameData.missionAction);
        Harness.Play("click " + Detail + "Evacuate", "wait 5", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 60");
        Assert.Null(GameData.missionAction);
        Assert.Contains("NormalCombat", Harness.Play("call " + Bars + " MissionSelectionMissionBarController.OnPointerClick", "wait 10", "show " + Detail));
        // The repair's manpower and parts, taken by the client, are taken by the server too.
        FormationTests.ReLogin();
        Assert.Equal(resources, new[] { GameData.userInfo.mp, GameData.userInfo.part });
        // After the re-login, gun 2 reads 96 life, the repaired value sent back by the server.
        Assert.Equal(96, GameData.listGun.Find(g => g.id == 2).life);
    }

    [Fact]
    public void LogisticsKeepsTheEchelonOutUntilItsEndThenBringsItsRewards()
    {
        Enter();
        // Campaign 2's operations (9 to 12): the first, a quick one.
        Harness.Play("click MissionSelection/Sub/Campaign/Campaigns/CampaignLabel(Clone)#3", "wait 10", "click MissionSelection/SecondaryMenu/ToggleGroup/OperationSelection", "wait 10",
            "click MissionSelection/Operation/OperationBars/OperationBar(Clone)", "wait 5", "click MissionSelection/TeamInfo/Button/Start", "wait 30");
        // The quick operation, id 9, now holds echelon 1.
        Assert.Contains(GameData.listOperationAction, o => o.operationInfo.id == 9 && o.teamId == 1);
        // Starting a second operation while that echelon is busy is refused with language entry
        // 100046, and no new action starts.
        string busy = Harness.Play("click MissionSelection/Operation/OperationBars/OperationBar(Clone)#2", "wait 5", "show MessageBox(Clone)/text");
        Assert.Contains(Data.GetLang(100046), busy);

        // Manpower and item 3 are read before the settlement so that the rewards show up as
        // differences.
        int mp = GameData.userInfo.mp;
        int item = GameData.GetItem(3);
        Harness.Play("click MessageBox(Clone)/Frame/Button");
        // The operation ends on the wall clock, so Until keeps frames running until its settlement
        // screen appears.
        Until(() => GameObject.Find("UIOperationSettlement(Clone)") != null);
        // Either 50 or 75 manpower is accepted as the gain.
        Assert.Contains(GameData.userInfo.mp - mp, new[] { 50, 75 });
        Assert.Equal(item + 1, GameData.GetItem(3));
        Assert.Empty(GameData.listOperationAction);
        // Once the operation is settled, the bar shows language entry 40068 as its state.
        Assert.Contains("textMissionState \"" + Data.GetLang(40068) + "\"", Harness.Play("show MissionSelection/Operation/OperationBars/OperationBar(Clone)"));

        // Another one started and recalled: the echelon is free again.
        Harness.Play("click Canvas/UIOperationSettlement(Clone)", "wait 5", "click MissionSelection/Operation/OperationBars/OperationBar(Clone)#2", "wait 5",
            "click MissionSelection/TeamInfo/Button/Start", "wait 30");
        // Bar #2 is operation 10. Clicking it again while it runs and confirming recalls it, which
        // empties the list.
        Assert.Contains(GameData.listOperationAction, o => o.operationInfo.id == 10);
        Harness.Play("click MissionSelection/Operation/OperationBars/OperationBar(Clone)#2", "wait 5", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 30");
        Assert.Empty(GameData.listOperationAction);
    }

    [Fact]
    public void ARunningLogisticsIsKeptOverARelogin()
    {
        Enter();
        // Read before the start so the server's recorded start time can be checked within two
        // seconds either side.
        int start = GameData.GetCurrentTimeStamp();
        // No campaign is picked here, so bar #2 of the campaign the selection opens on is
        // operation 6.
        Harness.Play("click MissionSelection/SecondaryMenu/ToggleGroup/OperationSelection", "wait 10",
            "click MissionSelection/Operation/OperationBars/OperationBar(Clone)#2", "wait 5", "click MissionSelection/TeamInfo/Button/Start", "wait 30");
        SignInAgain();
        Assert.Equal("Home", Application.loadedLevelName);
        // After the re-login the operation comes back from the server with its id, echelon and
        // start time.
        OperationAction operation = Assert.Single(GameData.listOperationAction);
        Assert.Equal(6, operation.operationInfo.id);
        Assert.Equal(1, operation.teamId);
        Assert.InRange(operation.startTime, start - 2, start + 2);
    }

    [Fact]
    public void AnAbortedAutoBattleGivesBackItsCostAndAFinishedOneItsRewards()
    {
        Enter();
        // Kept as one array so the aborted run and the finished run take the same steps: open the
        // first mission, pick the first echelon label, then start.
        string[] start =
        {
            "call " + Bars + " MissionSelectionMissionBarController.OnPointerClick", "wait 10", "click " + Detail + "AutoMission", "wait 10",
            "call MissionSelection/EchelonSelection/Main/Echelons/TeamFather/AutoMissionCharacterListLabel(Clone) MissionSelectionAutoMissionCharacterLableController.OnPointerClick",
            "wait 5", "click MissionSelection/TeamInfo/Button/Start", "wait 5", "click MissionSelection/EchelonSelection/Main/AutoMissionPart/StartMission", "wait 30",
        };
        // Campaign #3's first bar is mission 3, the one the auto-battle runs.
        Harness.Play("click MissionSelection/Sub/Campaign/Campaigns/CampaignLabel(Clone)#3", "wait 10");
        int mp = GameData.userInfo.mp;
        Harness.Play(start);
        Assert.Equal(3, GameData.autoMissionAction.info.missionId);
        // Starting takes 40 manpower, and evacuating gives all of it back.
        Assert.Equal(mp - 40, GameData.userInfo.mp);
        Harness.Play("call " + Bars + " MissionSelectionMissionBarController.OnPointerClick", "wait 10", "click " + Detail + "Evacuate", "wait 5",
            "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 30");
        Assert.Null(GameData.autoMissionAction);
        Assert.Equal(mp, GameData.userInfo.mp);

        // Read before the second run, whose rewards show as one more gun, one more equipment and
        // 120 experience.
        int guns = GameData.listGun.Count;
        int equips = GameData.listEquip.Count;
        int exp = GameData.userInfo.Exp;
        Harness.Play(start);
        // The auto-battle ends in real time, so Until waits for its settlement screen; its action
        // is cleared by then.
        Until(() => GameObject.Find("UICombatSimulationSettlement(Clone)") != null);
        Assert.Null(GameData.autoMissionAction);
        Assert.Equal(exp + 120, GameData.userInfo.Exp);
        Assert.Equal(guns + 1, GameData.listGun.Count);
        Assert.Equal(equips + 1, GameData.listEquip.Count);
        Assert.Contains("Outpost raid", Harness.Play("show Canvas/UICombatSimulationSettlement(Clone)/InfoBox/TextMissonName"));

        // The SMG's level (3 at 500 exp) follows its gained experience, on the server too: a new sign-in shows the same.
        Gun smg = GameData.listGun.Find(g => g.id == 2);
        Assert.Equal(5, smg.level);
        SignInAgain();
        Gun again = GameData.listGun.Find(g => g.id == 2);
        // Level and max life are compared as a pair after the re-login, so both must match what
        // the client computed.
        Assert.Equal((smg.level, smg.maxLife), (again.level, again.maxLife));
    }

    [Fact]
    public void TheSimulatorRecoversPointsAndTakesItsTeamIntoBattle()
    {
        Enter();
        // The simulator's remaining points read full before any battle.
        string info = Harness.Play("click MissionSelection/SecondaryMenu/ToggleGroup/SimCombatSelection", "wait 30", "show MissionSelection/SimCombat/Info/textRestBP");
        Assert.Contains("\"5/5\"", info);

        Harness.Play("click MissionSelection/Sub/SimCampaign/ToggleGroup/Coin 3", "wait 10",
            "call MissionSelection/SimCombat/MissionBars/SimulatorMissionBar(Clone) SimulatorSelectionMissionBarController.OnPointerClick", "wait 30",
            "call UICoinBattleSetting(Clone) UICoinBattleSetting.OpenSettingView", "wait 30",
            "call UISimulatorFormation(Clone)/Labels/Label1/Character FormationSimulatorCharacterLabelController.OnClickCharacterLabel", "wait 30",
            "call UISimulatorFormation(Clone)/CharacterList(Clone) CommonCharacterListController.OnListMove", "wait 30");
        // The first character of the formation's list is put in the team.
        Harness.Play("call " + Harness.CharacterHolder("UISimulatorFormation(Clone)/CharacterList(Clone)", 1) + " CommonCharacterListLabelHolderController.OnClick", "wait 30");
        // On the team's grid the character's tile is dragged to the far corner, cell 19 of the battle's grid.
        string sent = Harness.Logged("call UISimulatorFormation(Clone) UISimulatorFormation.OnClickEditTile", "wait 5",
            "drag TileSetting(Clone)/tileHolder/0,0 960 540 TileSetting(Clone)/tileHolder/2,2", "wait 2", "call TileSetting(Clone) FormationSettingController.OnClickOK", "wait 10");
        // The tile edit is checked in the logged request, not on screen.
        Assert.Contains("{\"gun_with_user_id\":\"1\",\"position\":19}", sent);
        Harness.Play("click UISimulatorFormation(Clone)/Top/Return", "wait 30");
        // Back on the battle setting, the team root lists Handgun1_small.
        Assert.Contains("Handgun1_small", Harness.Play("show UICoinBattleSetting(Clone)/teamRoot"));

        // Entering and confirming loads the Battle scene for mission 7, with the one gun of the
        // simulator team.
        Harness.Play("call UICoinBattleSetting(Clone) UICoinBattleSetting.EnterBattle", "wait 10", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 120");
        Assert.Equal("Battle", Application.loadedLevelName);
        Assert.Equal(7, GameData.currentSelectedMissionInfo.id);
        Assert.Single(BattleSimulatorDataHelper.Instance.listGun);
    }

    [Fact]
    public void SpecialOperationsShowTheEventsMissionsOnItsMap()
    {
        Enter();
        // The special-operation map is a scene of its own. It names the event's mission and shows
        // a cause text built from a language entry followed by the mission name.
        string map = Harness.Play("click MissionSelection/SecondaryMenu/ToggleGroup/SpecialOPSSelection", "wait 60", "show SpecialOPS/MapBackground");
        Assert.Equal("SpecialOPS", Application.loadedLevelName);
        Assert.Contains("Name \"Frontline relay\"", map);
        Assert.Contains("Cause \"" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.通关_126) + "Frontline relay", map);

        // The mission's event button opens its detail bar with code 101-1, and Return goes back to
        // the MissionSelection scene.
        string detail = Harness.Play("click SpecialOPS/MapBackground/101_1_8/BtnEvent", "wait 10", "show SpecialOPS/MissionDetail/UI/Main/MissionBar");
        Assert.Contains("textCode \"101-1\"", detail);
        Harness.Play("click SpecialOPS/Left/Return", "wait 60");
        Assert.Equal("MissionSelection", Application.loadedLevelName);
    }
}
