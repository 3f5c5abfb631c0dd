using System;
using GF.Battle;
using UnityEngine;
using Xunit;

// A mission on the map, its battles, the defense drill; then the battle rules they rest on.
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

    static SpotAction Spot(int spotId)
    {
        return GameData.listSpotAction.Find(sa => sa.spotInfo.id == spotId);
    }

    // From the map into the battle at spot 102 (the echelon deployed at 101 moves onto the enemy).
    internal static void EnterBattle(Action afterSignIn = null)
    {
        Harness.SignIn();
        if (afterSignIn != null) EngineHost.RunGameCode(afterSignIn);
        EnterMission(1);
        Harness.Play("click CanvasMap/Map/Spots/101", "wait 5", "click TeamPanel/DeployButton", "click Canvas/UI/Bottom/StartButton", "wait 90",
            "click CanvasMap/Map/Friendly/Handgun1", "wait 5", "click CanvasMap/Map/Enemy/Ripper0");
        Assert.True(Harness.RunUntil(() => Application.loadedLevelName == "Battle" && BattleController.Instance != null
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
        // The stories replay (Setting's option): the won mission's story plays before its settlement.
        Harness.Play("click MessageBox(Clone)/Frame/Button", "click Home/Bottom/BottomButton/P2/btnSetting", "wait 60",
            "click Setting/goGameMain/Switchs/Items/Replay/Open", "click Setting/Top/Return", "wait 60");
        EnterMission(1);
        Harness.Play("click CanvasMap/Map/Spots/101", "wait 5", "click TeamPanel/DeployButton", "click Canvas/UI/Bottom/StartButton", "wait 90");
        Assert.Equal(1, Spot(101).friendlyTeamId);

        // Spot 103 is on no route from 101: the move is refused, the echelon stays and keeps its action points.
        Harness.Play("click CanvasMap/Map/Friendly/Handgun1", "wait 5", "click CanvasMap/Map/Spots/103", "wait 30");
        Assert.Equal(1, Spot(101).friendlyTeamId);
        Assert.Equal(0, Spot(103).friendlyTeamId);
        Assert.Equal(2, GameData.missionAction.ap);

        int expBefore = GameData.listGun.Find(g => g.id == 1).experience + GameData.listGun.Find(g => g.id == 2).experience;
        Harness.Play("click CanvasMap/Map/Friendly/Handgun1", "wait 5", "click CanvasMap/Map/Enemy/Ripper0");
        Assert.True(Harness.RunUntil(() => Application.loadedLevelName == "Battle", 300));
        Assert.True(Harness.RunUntil(() => BattleResultController.Instance != null, 3000));
        BattleResultController result = BattleResultController.Instance;
        // Both enemy squads fell and no character did: rank S, and 3 enemy levels x dummy links make 30 experience a
        // character (double for the most damaging one) and half of it for the commander.
        Assert.Equal("2", Harness.Text("Canvas/Result(Clone)/textEnemyDie"));
        Assert.Equal("0", Harness.Text("Canvas/Result(Clone)/textFriendlyDie"));
        Assert.Same(result.imageRankSprite[0], result.imageRank.sprite);
        Assert.Equal("+15exp", Harness.Text("Canvas/Result(Clone)/textExp"));
        Assert.Equal(expBefore + 90, GameData.listGun.Find(g => g.id == 1).experience + GameData.listGun.Find(g => g.id == 2).experience);
        Assert.Equal(20, GameData.listGun.Find(g => g.id == 1).level);

        Harness.Play("call Canvas/Result(Clone) BattleResultController.OnClick", "wait 150");
        Assert.Equal("Deployment", Application.loadedLevelName);
        Assert.Equal(0, Spot(102).enemyTeamId);
        Assert.Equal(1, Spot(102).friendlyTeamId);

        // The echelon takes the enemy headquarters at the end of the turn: the mission is won.
        Harness.Play("click Canvas/UI/Bottom/EndTurnButton", "wait 200");
        Assert.Equal(Belong.friendly, Spot(102).belong);
        Assert.Null(GameObject.Find("UICombatSettlement(Clone)"));
        Assert.Contains("The sortie is over.", Harness.Play("show Canvas/NewAVG(Clone)"));
        Harness.Play("click Canvas/NewAVG(Clone)", "wait 150");
        Assert.Equal("First sortie", Harness.Text("Canvas/UICombatSettlement(Clone)/InfoBox/TextMissonName"));
        Assert.Equal("1", Harness.Text("Canvas/UICombatSettlement(Clone)/InfoBox/TextBattleDestoryNum"));
        Assert.Equal(Rank.A, GameData.missionResult.rank);
        Harness.Play("wait 150", "click Canvas/UICombatSettlement(Clone)", "wait 150");
        Assert.Equal("Home", Application.loadedLevelName);
        Assert.Null(GameData.missionAction);
    }

    [Fact]
    public void ACharacterIsDraggedToAnotherCellASkillIsCastByHandTheBattlePausesAndTheEchelonWithdrawsLosingTheSpot()
    {
        EnterBattle();
        BattleFriendlyCharacterController handgun = (BattleFriendlyCharacterController)Fighter("Handgun1");
        // The pointer drags the handgun from its cell (1, 1) of the grid onto the free cell (2, 2), where it goes and stands.
        Harness.Play("mouse down 0 InteractionArea 738 553", "drag InteractionArea 897 668", "mouse up 0 InteractionArea 897 668");
        Assert.True(handgun.pos == new GridPos(2, 2));
        Assert.True(Harness.RunUntil(() => handgun.transform.localPosition == BattleData.GetPositionFromGrid(handgun.pos), 60));
        Assert.True(Harness.RunUntil(() => handgun.status == CharacterStatus.fighting, 600));

        // The skill button queues the skill (Focus fire: firepower up for a while); the character casts it on its next attack
        // and it cools down.
        Skill skill = handgun.gun.GetSkill(enumSkill.eSkill1);
        float pow = handgun.realtimePow;
        Harness.Play("click Canvas/UI/ManualSkill/CharacterLabels/CharacterSkillLabel(Clone)");
        Assert.True(Harness.RunUntil(() => skill.cdFrame > 0, 60));
        Assert.True(Harness.RunUntil(() => handgun.realtimePow > pow, 30));

        // Paused, the battle stands still.
        Harness.Play("click Canvas/UI/Pause/Hotarea");
        int frame = BattleFrameManager.Instance.GetCurFrame();
        Harness.Play("wait 30");
        Assert.Equal(frame, BattleFrameManager.Instance.GetCurFrame());
        Harness.Play("click Canvas/UI/Pause/Hotarea", "wait 5");
        Assert.True(BattleFrameManager.Instance.GetCurFrame() > frame);

        // Withdrawing ends the battle lost: no experience, and the echelon leaves the spot.
        Harness.Play("call Canvas/UI/Pause BattleUIPauseController.OnClickWithdraw");
        Assert.True(Harness.RunUntil(() => BattleResultController.Instance != null, 300));
        Assert.True(BattleResultController.Instance.objlose.activeSelf);
        Assert.Equal("+0exp", Harness.Text("Canvas/Result(Clone)/textExp"));
        Harness.Play("call Canvas/Result(Clone) BattleResultController.OnClick", "wait 150");
        Assert.Equal(0, Spot(102).friendlyTeamId);
        Assert.Equal(1, Spot(102).enemyTeamId);
    }

    [Fact]
    public void TheMapEnteredAgainWithNoEchelonOnItPansOnFromWhereItWasLeft()
    {
        // Echelon 2 (the assault rifle, put in it on Formation) goes alone onto the enemy at 102 and withdraws from the
        // battle: no echelon is left on the map, so nothing centres the view when the map is entered again.
        Harness.SignIn();
        Harness.Play("click MessageBox(Clone)/Frame/Button", "click Home/Main/Right/btnFormation", "wait 60", "call Formation FormationController.OnClickTeamLabel 2",
            "click Formation/goFormation/Label1/Interaction", "wait 20", "call Formation/listController CommonCharacterListController.OnClickFilterButton 4", "wait 20",
            "click Formation/listController/transformItems/CharacterListLabelHolder(Clone)", "wait 5", "click Formation/Top/Return", "wait 60",
            "click Home/Main/Left/btnCombat", "wait 60", "click MissionSelection/Sub/Campaign/Campaigns/CampaignLabel(Clone)#2", "wait 10",
            "call MissionSelection/Combat/MissionBars/MissionBar(Clone) MissionSelectionMissionBarController.OnPointerClick", "wait 10",
            "click MissionSelection/MissionInfo/UI/Main/NormalCombat", "wait 60", "click CanvasMap/Map/Spots/101", "wait 5",
            "call TeamPanel DeploymentTeamInfoController.OnClickTeamLabel 2", "click TeamPanel/DeployButton", "click Canvas/UI/Bottom/StartButton", "wait 90",
            "click CanvasMap/Map/Friendly/Assault1", "wait 5", "click CanvasMap/Map/Enemy/Ripper0");
        Assert.True(Harness.RunUntil(() => BattleController.Instance != null && BattleController.Instance.friendlyTeamHolder.listCharacter.Count > 0, 300));
        Harness.Play("call Canvas/UI/Pause BattleUIPauseController.OnClickWithdraw");
        Assert.True(Harness.RunUntil(() => BattleResultController.Instance != null, 300));
        Harness.Play("call Canvas/Result(Clone) BattleResultController.OnClick", "wait 150");

        // The map is dragged up, left to the mission selection and entered again: it shows where it was left, and a drag of
        // 20 pixels down moves it on from there by 20 pixels.
        Harness.Play("mouse down 0 CanvasMap 960 540", "drag CanvasMap 960 600", "wait 1", "drag CanvasMap 960 700", "wait 1", "mouse up 0 CanvasMap 960 700", "wait 5",
            "click Canvas/UI/Top/ReturnButton", "wait 90",
            "call MissionSelection/Combat/MissionBars/MissionBar(Clone) MissionSelectionMissionBarController.OnPointerClick", "wait 10",
            "click MissionSelection/MissionInfo/UI/Main/GotoBattle", "wait 60");
        Transform map = DeploymentMapDragController.Instance.map.transform;
        float left = map.localPosition.y;
        Assert.True(left > 0);
        Harness.Play("mouse down 0 CanvasMap 960 540", "drag CanvasMap 960 520", "wait 1", "drag CanvasMap 960 500", "wait 1", "mouse up 0 CanvasMap 960 500", "wait 5");
        Assert.Equal(left - 20f * 2048f / Screen.width * DeploymentMapDragController.basescale, map.localPosition.y, 3);
    }

    [Fact]
    public void ACharacterDroppedBackOnItsOwnCellLeavesNoSwapForTheNextTap()
    {
        EnterBattle();
        BattleFriendlyCharacterController handgun = (BattleFriendlyCharacterController)Fighter("Handgun1");
        BattleFriendlyCharacterController smg = (BattleFriendlyCharacterController)Fighter("Smg1");
        // The handgun is dragged and dropped back on its own cell (1, 1), then the smg on (0, 0) is tapped: both stay.
        Harness.Play("mouse down 0 InteractionArea 738 553", "drag InteractionArea 738 553", "mouse up 0 InteractionArea 738 553",
            "mouse down 0 InteractionArea 505 366", "mouse up 0 InteractionArea 505 366");
        Assert.True(handgun.pos == new GridPos(1, 1));
        Assert.True(smg.pos == new GridPos(0, 0));
    }

    [Fact]
    public void TwoCharactersStoredOnTheSameCellStandOnDifferentCells()
    {
        // The smg's stored cell is the handgun's (1, 1): the handgun keeps it, the smg goes to the first free cell.
        EnterBattle(() => GameData.listGun.Find(g => g.info.code == "Smg1").pos = new GridPos(1, 1));
        Assert.True(((BattleFriendlyCharacterController)Fighter("Handgun1")).pos == new GridPos(1, 1));
        Assert.True(((BattleFriendlyCharacterController)Fighter("Smg1")).pos == new GridPos(0, 0));
    }

    [Fact]
    public void ADataSamplingSimulationFightsTheBossTeamAndShowsItsRankAndData()
    {
        Harness.SignIn();
        Harness.Play("click MessageBox(Clone)/Frame/Button");
        // The simulator's echelon and the mission chosen on the combat simulation screens (another job's), then the battle
        // entered as the data sampling setting screen enters it.
        EngineHost.RunGameCode(() =>
        {
            BattleSimulatorDataHelper.Instance.InitTeamData(LitJson.JsonMapper.ToObject(
                "{\"1\":{\"gun_with_user_id\":1,\"location\":1,\"position\":13},\"2\":{\"gun_with_user_id\":2,\"location\":2,\"position\":7}}"));
            GameData.currentSelectedMissionInfo = GameData.listMissionInfo.Find(m => m.id == 301);
            GameData.listMission.Add(new Mission { missionInfo = GameData.currentSelectedMissionInfo });
            CommonController.GotoScene("Battle");
        });
        int coins = GameData.userInfo.coin1;
        Assert.True(Harness.RunUntil(() => UISimulatorBattleResultController.Instance != null, 1200));
        // The boss team fell within the 30 seconds: rank S, all of it destroyed, three data for the point spent.
        Assert.Same(UISimulatorBattleResultController.Instance.imageRankSprite[0], UISimulatorBattleResultController.Instance.imageRank.sprite);
        Assert.Equal("100%", UISimulatorBattleResultController.Instance.textFinished.text);
        Assert.Equal(coins + 3, GameData.userInfo.coin1);
    }

    [Fact]
    public void ADefenseDrillFightsAWaveAndEndsWithItsRewards()
    {
        Harness.SignIn();
        // The drill from the simulation tab (which recovers the points the drill spends): its start, echelon 1, fewer than four confirmed.
        string log = Harness.Logged("click MessageBox(Clone)/Frame/Button", "click Home/Main/Left/btnCombat", "wait 60", "click MissionSelection/SecondaryMenu/ToggleGroup/SimCombatSelection", "wait 30",
            "click MissionSelection/Sub/SimCampaign/ToggleGroup/Coin 4", "wait 30", "click Canvas/SimCombat/DefenseTrial(Clone)/btnStart", "wait 10",
            "call MissionSelection/EchelonSelection/Main/Echelons/TeamFather/AutoMissionCharacterListLabel(Clone) MissionSelectionAutoMissionCharacterLableController.OnPointerClick", "wait 5",
            "click MissionSelection/TeamInfo/Button/Start", "wait 5", "click MissionSelection/EchelonSelection/Main/DefenseTrialPart/StartMission", "wait 5");
        Assert.DoesNotContain("trial_stamina_cost", log + Harness.Logged("call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 120"));
        Assert.Equal("1", Harness.Text("Canvas/DefenseTrialTeamSelection(Clone)/RightBottom/textWave2"));
        int bp = GameData.userInfo.bp;
        Harness.Play("click Canvas/DefenseTrialTeamSelection(Clone)/RightBottom/btnNext", "wait 5", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 5");
        Assert.Equal(bp - 5, GameData.userInfo.bp);

        // Wave 1 is fought on the drill's field and won; the echelon picks the next wave or leaves.
        Assert.True(Harness.RunUntil(() => BattleController.Instance != null && BattleController.isDefense && BattleController.Instance.isBattleFinished, 3000));
        Assert.Empty(BattleController.Instance.enemyTeamHolder.listCharacter);
        Assert.True(Harness.RunUntil(() => BattleUIDefenseTrialTeamSelectionController.Instance != null, 300));
        Assert.Equal("1", Harness.Text("Canvas/DefenseTrialTeamSelection(Clone)/RightBottom/textWave1"));

        int vouchers = GameData.GetItem(44);
        Harness.Play("click Canvas/DefenseTrialTeamSelection(Clone)/RightBottom/btnExit", "wait 60");
        Assert.Equal("x10", Harness.Text("Canvas/DefenseTrialResult(Clone)/Left/Rewards/Item0/count"));
        Assert.Equal(vouchers + 10, GameData.GetItem(44));
        Assert.Equal(1, GameData.defenseTrialAction.topTrialId);
    }

    [Fact]
    public void EachCharacterFiresAtTheNearestEnemyInRange()
    {
        EnterBattle();
        foreach (BattleCharacterController fighter in BattleController.Instance.friendlyTeamHolder.listCharacter.ToArray())
        {
            Assert.True(Harness.RunUntil(() => fighter.target != null, 600));
            BattleCharacterController nearest = null;
            foreach (BattleCharacterController enemy in BattleController.Instance.listFriendlyTarget)
            {
                if (nearest == null || Flat(fighter, enemy) < Flat(fighter, nearest)) nearest = enemy;
            }
            Assert.Same(nearest, fighter.target);
        }
    }

    static float Flat(BattleCharacterController a, BattleCharacterController b)
    {
        return Vector2.Distance(new Vector2(a.transform.position.x, a.transform.position.z), new Vector2(b.transform.position.x, b.transform.position.z));
    }

    [Fact]
    public void ACharacterAttacksOnceEveryFiftyOverItsRateSeconds()
    {
        EnterBattle();
        // The enemies are made to stand long enough for four attacks.
        foreach (BattleCharacterController enemy in BattleController.Instance.enemyTeamHolder.listCharacter) enemy.gun.maxLife = enemy.gun.life = 1000000;
        foreach (BattleCharacterController fighter in BattleController.Instance.friendlyTeamHolder.listCharacter.ToArray())
        {
            // The starts of its attack animation, in battle frames (30 a second).
            BattleMemberController member = fighter.listMember[0];
            System.Collections.Generic.List<int> starts = new System.Collections.Generic.List<int>();
            Spine.TrackEntry last = null;
            Harness.RunUntil(() =>
            {
                Spine.TrackEntry current = member.skeletonAnimation.state.GetCurrent(0);
                if (current != last && current != null && current.Animation.Name == "attack") starts.Add(BattleFrameManager.Instance.GetCurFrame());
                last = current;
                return starts.Count == 4 || BattleController.Instance.isBattleFinished;
            }, 900);
            Assert.Equal(4, starts.Count);
            int interval = (int)(50f / fighter.gun.rate * 30);
            Assert.Equal(new[] { interval, interval }, new[] { starts[2] - starts[1], starts[3] - starts[2] });
        }
    }

    [Fact]
    public void AHitDealsTheShootersFirepowerWithinItsSpreadAndAMissDealsNothing()
    {
        EnterBattle();
        BattleCharacterController shooter = Fighter("Handgun1");
        // The battle's own steps stand still; one shot of the plain attack is stepped by hand at a target that cannot
        // dodge, then at one that all but always does.
        BattleFrameManager.GamePause(true);
        BattleCharacterController sure = Target(shooter, 0);
        BattleCharacterController nimble = Target(shooter, 1000000);
        System.Collections.Generic.List<(int damage, bool crit, bool miss)> shown = new System.Collections.Generic.List<(int, bool, bool)>();
        BattleController.Instance.ShowDamageEvent += (position, damage, isCrit, isMiss, armor) => shown.Add((damage, isCrit, isMiss));

        Shoot(shooter, sure);
        Assert.Single(shown);
        Assert.False(shown[0].miss);
        // Firepower times 0.9 to 1.1, plus armour piercing over armour up to 2, times 2.5 for a critical hit.
        float low = (shooter.realtimePow * 0.9f + 2) * (shown[0].crit ? 2.5f : 1f);
        float high = (shooter.realtimePow * 1.1f + 2) * (shown[0].crit ? 2.5f : 1f);
        Assert.InRange(shown[0].damage, Mathf.CeilToInt(low), Mathf.CeilToInt(high));
        Assert.Equal(10000 - shown[0].damage, sure.gun.life);

        Shoot(shooter, nimble);
        Assert.Equal(2, shown.Count);
        Assert.True(shown[1].miss);
        Assert.Equal(10000, nimble.gun.life);
    }

    // An enemy of one dummy link and 10000 life on the field, 3 ahead of the shooter, with the given dodge.
    static BattleCharacterController Target(BattleCharacterController shooter, int dodge)
    {
        EnemyGun gun = new EnemyGun(GameData.dictTeamIdEnemyTeamInfo[1][1]).Init(Belong.neutral, 0);
        gun.dodge = dodge;
        gun.maxLife = gun.life = 10000;
        BattleCharacterController target = UnityEngine.Object.Instantiate(BattleController.Instance.prefabEnemyCharacter).GetComponent<BattleCharacterController>();
        BattleController.Instance.enemyTeamHolder.Add(target);
        target.transform.position = shooter.transform.position + new Vector3(3, 0, 0);
        target.Init(gun);
        return target;
    }

    // The plain attack (battle skill 101) from the shooter's first member at the target's, stepped until it is over.
    static void Shoot(BattleCharacterController shooter, BattleCharacterController target)
    {
        CSkillInstance shot = new CSkillInstance();
        shot.ResetData(shooter.listMember[0], target.listMember[0], GameData.listBTSkillCfg.GetDataById(101));
        shot.Play();
        for (int i = 0; i < 60 && !shot.CanRemove(); i++)
        {
            shot.FrameMove();
            BRIRETO.Battle.EffectManager.Instance.InvokerLoop(shooter);
        }
    }

    // A buff or debuff of the type on the character for 9000 frames (a battle_buff_info row as the server
    // sends it, with no skill behind it).
    static void Condition(BattleCharacterController character, CharacterConditionType type)
    {
        BattleBuffCfg cfg = new BattleBuffCfg(LitJson.JsonMapper.ToObject("{\"id\": 90, \"name\": \"\", \"description\": \"\", \"conflict_type\": 0, "
            + "\"max_tier\": 1, \"type\": " + (int)type + ", \"duration_type\": 1, \"duration\": \"9000\", \"delay\": 0, \"probability\": 100, "
            + "\"boss_available\": 1, \"pow_number\": \"0\", \"dodge_number\": \"0\", \"hit_number\": \"0\", \"rate_number\": \"0\", "
            + "\"move_number\": \"0\", \"critical_number\": \"0\", \"armor_reduce_number\": \"0\", \"damage_reduce_number\": \"0\", "
            + "\"damage_return_number\": \"0\", \"trigger_creation_id\": \"0\", \"trigger_creation_delay\": \"0\", \"is_form_play\": 0, "
            + "\"buff_animation\": \"\", \"buff_description\": \"\"}"));
        character.conditionListSelf.Add(new CharacterCondition(null, cfg));
    }

    [Fact]
    public void APiercingBuffLeavesACharacterHurtAndDamageInvincibilityDoesNot()
    {
        EnterBattle();
        BattleFrameManager.GamePause(true);
        BattleCharacterController handgun = Fighter("Handgun1");
        BattleCharacterController smg = Fighter("Smg1");
        Condition(handgun, CharacterConditionType.piercingBuff);
        Condition(smg, CharacterConditionType.damagedInvincible);
        int handgunLife = handgun.gun.life, smgLife = smg.gun.life;
        handgun.Hurted(5, false, false);
        smg.Hurted(5, false, false);
        Assert.Equal(handgunLife - 5, handgun.gun.life);
        Assert.Equal(smgLife, smg.gun.life);
    }

    [Fact]
    public void ACritDebuffLeavesTheShooterHittingAndBlindnessMakesItMiss()
    {
        EnterBattle();
        BattleCharacterController shooter = Fighter("Handgun1");
        BattleFrameManager.GamePause(true);
        BattleCharacterController sure = Target(shooter, 0);
        Condition(shooter, CharacterConditionType.critDebuff);
        Shoot(shooter, sure);
        Assert.True(sure.gun.life < 10000);

        BattleCharacterController other = Target(shooter, 0);
        Condition(shooter, CharacterConditionType.blindDebuff);
        Shoot(shooter, other);
        Assert.Equal(10000, other.gun.life);
    }

    [Fact]
    public void ATauntDrawsTheEnemiesThatSeeTheCharacterAndACritDebuffDoesNot()
    {
        EnterBattle();
        BattleCharacterController handgun = Fighter("Handgun1");
        BattleCharacterController smg = Fighter("Smg1");
        // An enemy ahead of the handgun that sees both characters takes the nearer one, the handgun.
        BattleFrameManager.GamePause(true);
        BattleCharacterController enemy = Target(handgun, 0);
        enemy.gun.range = 100;
        enemy.Scout();
        Assert.Same(handgun, enemy.target);
        Assert.Contains(smg, enemy.targetInRange);

        Condition(smg, CharacterConditionType.critDebuff);
        Assert.Same(handgun, enemy.target);
        Condition(smg, CharacterConditionType.taunted);
        Assert.Same(smg, enemy.target);
    }

    [Fact]
    public void APushStartedWhenTheLastOneEndsRunsToItsEnd()
    {
        EnterBattle();
        BattleCharacterController handgun = Fighter("Handgun1");
        bool secondEnded = false;
        ForceManager.Instance.AddForce(handgun, 0.5f, 2, () => ForceManager.Instance.AddForce(handgun, 0.5f, 2, () => secondEnded = true));
        Assert.True(Harness.RunUntil(() => secondEnded, 30));
    }

    static T Thrown<T>() where T : ThrowController
    {
        T thrown = new GameObject(typeof(T).Name).AddComponent<T>();
        thrown.spriteRenderer = thrown.gameObject.AddComponent<SpriteRenderer>();
        thrown.duration = 0.1f;
        return thrown;
    }

    [Fact]
    public void EachThrownObjectLandsAndIsGoneAfterItsSkillsTime()
    {
        EnterBattle();
        BattleCharacterController handgun = Fighter("Handgun1");
        Vector3 target = handgun.transform.position + new Vector3(3, 0, 0);
        // The enemies stand, so the battle goes on while the flare fades.
        foreach (BattleCharacterController enemy in BattleController.Instance.enemyTeamHolder.listCharacter) enemy.gun.maxLife = enemy.gun.life = 1000000;
        // The handgun's skill, for this battle, lasts 1 second (its third value; the flare's half of the second, 2).
        BattleSkillCfg skill = handgun.gun.GetSkill(enumSkill.eSkill1).info;
        skill.dataPool1 = new[] { skill.dataPool1[0], 2f, 1f };
        RifleGrenadeController rifleGrenade = Thrown<RifleGrenadeController>();
        GrenadeController grenade = Thrown<GrenadeController>();
        SmokeBombController smokeBomb = Thrown<SmokeBombController>();
        FlareController flare = Thrown<FlareController>();
        // Each lands after 0.1 s and goes after its second; the smoke fades 150 frames more, the flare 300.
        rifleGrenade.Init(handgun, target);
        grenade.Init(handgun, target);
        smokeBomb.Init(handgun, target);
        flare.Init(handgun, target);
        Assert.True(Harness.RunUntil(() => rifleGrenade == null && grenade == null, 60));
        Assert.True(Harness.RunUntil(() => smokeBomb == null && flare == null, 400));
    }
}
