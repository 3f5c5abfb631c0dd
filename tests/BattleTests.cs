using System;
using GF.Battle;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// G1-G3: a mission on the map, its battles, the defense drill; then the battle rules they rest on.
[Collection("engine")]
public class BattleTests
{
    // Enters a combat mission as its detail screen does (another job's screen).
    static void EnterMission(int missionId)
    {
        Harness.Play("click MessageBox(Clone)/Frame/Button");
        EngineHost.RunGameCode(() =>
        {
            GameData.currentSelectedMissionInfo = GameData.listMissionInfo.Find(m => m.id == missionId);
            CommonController.GotoScene("Deployment");
        });
        Harness.Play("wait 60");
    }

    // Runs frames until done holds, at most max of them.
    static bool RunUntil(Func<bool> done, int max)
    {
        for (int i = 0; i < max && !done(); i++) EngineHost.Step();
        return done();
    }

    static SpotAction Spot(int spotId)
    {
        return GameData.listSpotAction.Find(sa => sa.spotInfo.id == spotId);
    }

    static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    // From the map into the battle at spot 102 (the echelon deployed at 101 moves onto the enemy).
    static void EnterBattle()
    {
        Harness.SignIn();
        EnterMission(1);
        Harness.Play("click CanvasMap/Map/Spots/101", "wait 5", "click Canvas/TeamPanel/DeployButton", "click Canvas/UI/Bottom/StartButton", "wait 90",
            "click CanvasMap/Map/Friendly/Handgun1", "wait 5", "click CanvasMap/Map/Enemy/Ripper0");
        Assert.True(RunUntil(() => Application.loadedLevelName == "Battle" && BattleController.Instance != null
            && BattleController.Instance.friendlyTeamHolder.listCharacter.Count > 0, 300));
    }

    static BattleCharacterController Fighter(string code)
    {
        return BattleController.Instance.friendlyTeamHolder.listCharacter.Find(c => c.gun.info.code == code);
    }

    [Fact]
    public void AnEchelonDeploysMovesWinsItsBattleTakesTheHeadquartersAndWinsTheMission()
    {
        Harness.SignIn();
        EnterMission(1);
        Harness.Play("click CanvasMap/Map/Spots/101", "wait 5", "click Canvas/TeamPanel/DeployButton", "click Canvas/UI/Bottom/StartButton", "wait 90");
        Assert.Equal(1, Spot(101).friendlyTeamId);

        // Spot 103 is on no route from 101: the move is refused, the echelon stays and keeps its action points.
        Harness.Play("click CanvasMap/Map/Friendly/Handgun1", "wait 5", "click CanvasMap/Map/Spots/103", "wait 30");
        Assert.Equal(1, Spot(101).friendlyTeamId);
        Assert.Equal(0, Spot(103).friendlyTeamId);
        Assert.Equal(2, GameData.missionAction.ap);

        int expBefore = GameData.listGun.Find(g => g.id == 1).experience + GameData.listGun.Find(g => g.id == 2).experience;
        Harness.Play("click CanvasMap/Map/Friendly/Handgun1", "wait 5", "click CanvasMap/Map/Enemy/Ripper0");
        Assert.True(RunUntil(() => Application.loadedLevelName == "Battle", 300));
        Assert.True(RunUntil(() => BattleResultController.Instance != null, 3000));
        BattleResultController result = BattleResultController.Instance;
        // Both enemy squads fell and no character did: rank S, and 3 enemy levels x dummy links make 30 experience a
        // character (double for the most damaging one) and half of it for the commander.
        Assert.Equal("2", Text("Canvas/Result(Clone)/textEnemyDie"));
        Assert.Equal("0", Text("Canvas/Result(Clone)/textFriendlyDie"));
        Assert.Same(result.imageRankSprite[0], result.imageRank.sprite);
        Assert.Equal("+15exp", Text("Canvas/Result(Clone)/textExp"));
        Assert.Equal(expBefore + 90, GameData.listGun.Find(g => g.id == 1).experience + GameData.listGun.Find(g => g.id == 2).experience);

        Harness.Play("call Canvas/Result(Clone) BattleResultController.OnClick", "wait 150");
        Assert.Equal("Deployment", Application.loadedLevelName);
        Assert.Equal(0, Spot(102).enemyTeamId);
        Assert.Equal(1, Spot(102).friendlyTeamId);

        // The echelon takes the enemy headquarters at the end of the turn: the mission is won.
        Harness.Play("click Canvas/UI/Bottom/EndTurnButton", "wait 200");
        Assert.Equal(Belong.friendly, Spot(102).belong);
        Assert.Equal("First sortie", Text("Canvas/UICombatSettlement(Clone)/InfoBox/TextMissonName"));
        Assert.Equal("1", Text("Canvas/UICombatSettlement(Clone)/InfoBox/TextBattleDestoryNum"));
        Assert.Equal(Rank.A, GameData.missionResult.rank);
        Harness.Play("wait 150", "click Canvas/UICombatSettlement(Clone)", "wait 150");
        Assert.Equal("Home", Application.loadedLevelName);
        Assert.Null(GameData.missionAction);
    }

    [Fact]
    public void ASkillIsCastByHandTheBattlePausesAndTheEchelonWithdrawsLosingTheSpot()
    {
        EnterBattle();
        BattleCharacterController handgun = Fighter("Handgun1");
        Assert.True(RunUntil(() => handgun.status == CharacterStatus.fighting, 600));

        // The skill button queues the skill; the character casts it on its next attack and it cools down.
        Skill skill = handgun.gun.GetSkill(enumSkill.eSkill1);
        Harness.Play("click Canvas/UI/ManualSkill/CharacterLabels/CharacterSkillLabel(Clone)");
        Assert.True(RunUntil(() => skill.cdFrame > 0, 60));

        // Paused, the battle stands still.
        Harness.Play("click Canvas/UI/Pause/Hotarea");
        int frame = BattleFrameManager.Instance.GetCurFrame();
        Harness.Play("wait 30");
        Assert.Equal(frame, BattleFrameManager.Instance.GetCurFrame());
        Harness.Play("click Canvas/UI/Pause/Hotarea", "wait 5");
        Assert.True(BattleFrameManager.Instance.GetCurFrame() > frame);

        // Withdrawing ends the battle lost: no experience, and the echelon leaves the spot.
        Harness.Play("call Canvas/UI/Pause BattleUIPauseController.OnClickWithdraw");
        Assert.True(RunUntil(() => BattleResultController.Instance != null, 300));
        Assert.True(BattleResultController.Instance.objlose.activeSelf);
        Assert.Equal("+0exp", Text("Canvas/Result(Clone)/textExp"));
        Harness.Play("call Canvas/Result(Clone) BattleResultController.OnClick", "wait 150");
        Assert.Equal(0, Spot(102).friendlyTeamId);
        Assert.Equal(1, Spot(102).enemyTeamId);
    }

    [Fact]
    public void ADefenseDrillFightsAWaveAndEndsWithItsRewards()
    {
        Harness.SignIn();
        Harness.Play("click MessageBox(Clone)/Frame/Button");
        // The echelon chosen for the drill (the echelon selection is another job's screen); fewer than four is confirmed.
        EngineHost.RunGameCode(() =>
        {
            MissionSelectionDefenseTrialController.Open();
            MissionSelectionDefenseTrialController.Instance.EnterDefenseTrial(new[] { 1 });
        });
        Harness.Play("call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 120");
        Assert.Equal("1", Text("Canvas/DefenseTrialTeamSelection(Clone)/RightBottom/textWave2"));
        int bp = GameData.userInfo.bp;
        Harness.Play("click Canvas/DefenseTrialTeamSelection(Clone)/RightBottom/btnNext", "wait 5", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 5");
        Assert.Equal(bp - 5, GameData.userInfo.bp);

        // Wave 1 is fought on the drill's field and won; the echelon picks the next wave or leaves.
        Assert.True(RunUntil(() => BattleController.Instance != null && BattleController.isDefense && BattleController.Instance.isBattleFinished, 3000));
        Assert.Empty(BattleController.Instance.enemyTeamHolder.listCharacter);
        Assert.True(RunUntil(() => BattleUIDefenseTrialTeamSelectionController.Instance != null, 300));
        Assert.Equal("1", Text("Canvas/DefenseTrialTeamSelection(Clone)/RightBottom/textWave1"));

        int vouchers = GameData.GetItem(44);
        Harness.Play("click Canvas/DefenseTrialTeamSelection(Clone)/RightBottom/btnExit", "wait 60");
        Assert.Equal("x10", Text("Canvas/DefenseTrialResult(Clone)/Left/Rewards/Item0/count"));
        Assert.Equal(vouchers + 10, GameData.GetItem(44));
        Assert.Equal(1, GameData.defenseTrialAction.topTrialId);
    }
}
