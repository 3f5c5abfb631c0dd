/*
 * Drives the repair and research screens from Home through Harness scripts and checks GameData and
 * the shown messages. Open signs in and opens a Home screen. Repair, Train and PickFirst are
 * reusable step sequences, and Message reads and closes the current message box. Later moves the
 * login time forward so the server-clock timers see time pass. Each test follows one resource
 * through its timed end, its instant end that spends a contract, and the refusal once nothing is
 * left.
 */
using GF.Battle;
using UnityEngine;
using Xunit;

// Repair, skill training, equipment enhancement, calibration: from Home, by the player's taps.
public class ResearchTests
{
    /// <summary>
    /// Repair slot label. Its OnClick opens the character list, or, while a repair runs, the
    /// confirm box that ends it at once.
    /// </summary>
    const string Slot = "Reinforcement/holderLabel/ReinforcementCharacterLabel(Clone)";
    /// <summary>
    /// Its OnClick is called with 1 to open the character list and with 2, followed by a confirm,
    /// to end a running training at once.
    /// </summary>
    const string TrainingSlot = "Research/Main/SkillTrainingMain/transformItems/ResearchUnlockSlot(Clone)";
    const string Strengthen = "Research/Main/EquipStrengthen(Clone)";
    const string Calibration = "Research/Main/EquipCalibration(Clone)";
    const string EquipList = "Canvas/EquipmentList(Clone)";

    static void Open(string homeButton)
    {
        Harness.SignIn();
        // The sign-in message box is closed, then the given left-side Home button opens its
        // screen.
        Harness.Play("click MessageBox(Clone)/Frame/Button", "wait 30", "click Home/Main/Left/" + homeButton, "wait 100");
    }

    // Time passes for the timers that count on the server's clock.
    static void Later(int seconds)
    {
        // Only loginTime moves; the 60 frames let the screen's timers read the shifted time and
        // end what is due.
        GameData.loginTime += seconds;
        Harness.Play("wait 60");
    }

    static string Message()
    {
        // Returns the Play output holding the box's text, and closes the box so it does not block
        // the next steps.
        return Harness.Play("show MessageBox(Clone)/text", "click MessageBox(Clone)/Frame/Button", "wait 10");
    }

    // The first character of the list the slot opens goes to repair.
    static void Repair(string slot)
    {
        // Picks the first holder of the list, then confirms the list and the repair box, waiting
        // after each one opens.
        Harness.Play("call " + slot + " ReinforcementLabelController.OnClick", "wait 5",
            "call Canvas/CharacterList/transformItems/CharacterListLabelHolder(Clone) CommonCharacterListLabelHolderController.OnClick",
            "call Canvas/CharacterList CommonCharacterListController.OnClickConfirm", "wait 2",
            "call NormalFixConfirmBox(Clone) ReinforcementConfirmBoxController.OnClickOk", "wait 10");
    }

    [Fact]
    public void RepairEndsInTimeOrAtOnceForAContractThenNoOneNeedsIt()
    {
        Open("btnReinforce");
        // Both guns are looked up once and read after each step.
        Gun assault = GameData.listGun.Find(g => g.id == 3), smg = GameData.listGun.Find(g => g.id == 2);
        // The first repair takes gun 2, which stays in the fix status until its timer ends.
        Repair(Slot);
        Assert.Equal(GunStatus.fix, smg.status);
        // Sixty seconds later the repair is over: full life and no fix action left.
        Later(60);
        Assert.Equal(smg.maxLife, smg.life);
        Assert.Empty(GameData.listFixAction);

        // The second repair takes gun 3. Clicking its slot again and confirming ends the repair at
        // once.
        Repair(Slot);
        Harness.Play("call " + Slot + " ReinforcementLabelController.OnClick", "wait 2", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 10");
        Assert.Equal(assault.maxLife, assault.life);
        Assert.Equal(GunStatus.normal, assault.status);
        // Ending at once spends a quick-repair contract, leaving 4.
        Assert.Equal(4, GameData.userInfo.quickReinforce);

        // With every gun at full life, the slot only shows the message that no one needs repair.
        Harness.Play("call " + Slot + " ReinforcementLabelController.OnClick", "wait 5");
        Assert.Contains(Data.GetLang(LanguageConfig.ELANS_TYPE_REINFORCEMENT.没有需要修复的角色_17), Message());
    }

    [Fact]
    public void RepairsAndTrainingsUnderWayComeBackAtTheNextSignIn()
    {
        Open("btnReinforce");
        Repair(Slot);
        // The repair and the training both run before the re-login.
        Harness.Play("click Canvas/Top/Return", "wait 100", "click Home/Main/Left/btnResearch", "wait 100");
        Train();
        // The repair's manpower and parts, taken by the client, are taken by the server too.
        int mp = GameData.userInfo.mp, part = GameData.userInfo.part;
        EngineHost.RunGameCode(ConnectionController.ReLogin);
        Harness.Play("wait 60", "type Login/Login/InputAccount commander", "type Login/Login/InputPassword commander", "click Login/Login/LoginButton", "wait 30",
            "click Login/EnterGame/EnterButton", "wait 150");
        Assert.Equal("Home", Application.loadedLevelName);
        // The server returns the one repair, on gun 2.
        Assert.Equal(2, Assert.Single(GameData.listFixAction).gunId);
        Assert.Equal(new[] { mp, part }, new[] { GameData.userInfo.mp, GameData.userInfo.part });
        ResearchAction training = Assert.Single(GameData.listResearchAction);
        // Slot 0, gun 1, skill 1: the training started by Train.
        Assert.Equal(new long[] { 0, 1, 1 }, new long[] { training.slotId, training.gunId, training.skillNum });
        // About an hour remains, with ten seconds allowed for the steps run since the training
        // started.
        Assert.InRange(training.endTime - GameData.GetCurrentTimeStamp(), 3590, 3600);
        Assert.Equal(GunStatus.research, GameData.listGun.Find(g => g.id == 1).status);
    }

    // The leader (character 1, whose skill the data has rows for) starts training skill 1 in the first slot.
    static void Train()
    {
        // OnClick 1 opens the slot's character list.
        Harness.Play("call " + TrainingSlot + " ResearchUnlockSlotController.OnClick 1", "wait 5");
        // Holder 1 is the leader, and BeginTraining starts its skill 1.
        Harness.Play("call " + Harness.CharacterHolder("Research/Main/SkillTrainingMain/CharacterList", 1) + " CommonCharacterListLabelHolderController.OnClick", "wait 2",
            "call Research/Main/SkillTrainingMain/SkillChoosePanel ResearchSkillChoosePanle.OnClick BeginTraining", "wait 10");
    }

    [Fact]
    public void SkillTrainingEndsInTimeOrAtOnceThenTheTrainingDataRunOut()
    {
        Open("btnResearch");
        // The skill is read after each step to follow its level.
        Skill skill = GameData.listGun.Find(g => g.id == 1).GetSkill(enumSkill.eSkill1);
        Train();
        Assert.Single(GameData.listResearchAction);
        // 3601 seconds is past the hour the training takes, so the skill reaches level 2 and the
        // slot empties.
        Later(3601);
        Assert.Equal(2, skill.level);
        Assert.Empty(GameData.listResearchAction);
        // The end message is closed before the next training starts.
        Message();

        Train();
        // Ending at once spends a quick-training contract, leaving 2, and coin1, the training
        // data, reaches 0.
        Harness.Play("call " + TrainingSlot + " ResearchUnlockSlotController.OnClick 2", "wait 2", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 10");
        Assert.Contains("Lv.3", Message());
        Assert.Equal(3, skill.level);
        Assert.Equal(2, GameData.userInfo.quickSkillTraining);
        Assert.Equal(0, GameData.userInfo.coin1);

        Train();
        // A third training with no data left is refused, and no action starts.
        Assert.Contains(Data.GetLang((int)LanguageConfig.ELANS_TYPE_RESEARCH.训练资料不足请前往模拟_20), Message());
        Assert.Empty(GameData.listResearchAction);
    }

    // The equipment list shows the labels once scrolled; the first one is taken.
    static string[] PickFirst(string opener)
    {
        // Returned as a step array so that callers can pass it to Play next to their own confirm
        // steps.
        return new[] { "click " + opener, "wait 2", "call " + EquipList + " CommonEquipmentListController.OnListMove", "wait 10",
            "call " + EquipList + "/transformItems/EquipmentListLabelHolder(Clone) CommonEquipmentListLabelHolderController.OnClick", "wait 5" };
    }

    [Fact]
    public void EnhancementFeedsTwoEquipmentToTheChosenOne()
    {
        Open("btnResearch");
        string add = Strengthen + "/Right/Resource/Mask/GridLayoutGroup/SmallEmptyItem";
        // Adding a feed before a main equipment is chosen only shows a prompt.
        Harness.Play("click Research/Left/LeftButtonToggleGroup/btnEquipStrengthen", "wait 10", "click " + add, "wait 2");
        Assert.Contains(TextData.selectMainEquipmentFirst[ConfigData.language], Message());

        // The main equipment comes first, then two feeds, each confirmed on its own.
        Harness.Play(PickFirst(Strengthen + "/Left/MainEquipBackground"));
        Harness.Play(PickFirst(add));
        Harness.Play("call " + EquipList + " CommonEquipmentListController.OnClickConfirm", "wait 5");
        Harness.Play(PickFirst(add));
        Harness.Play("call " + EquipList + " CommonEquipmentListController.OnClickConfirm", "wait 5");
        int mp = GameData.userInfo.mp;
        // Confirming consumes both feeds. Equipment 2 reaches level 1 with 160 exp, three pieces
        // remain, and 20 manpower is spent.
        Harness.Play("click " + Strengthen + "/Right/Confirm", "wait 60");
        Equip plate = GameData.listEquip.Find(e => e.id == 2);
        Assert.Equal(1, plate.equip_level);
        Assert.Equal(160, plate.equip_exp);
        Assert.Equal(3, GameData.listEquip.Count);
        Assert.Equal(mp - 20, GameData.userInfo.mp);
        // The main panel shows the new +1 level.
        Assert.Contains("textLevel \"+1\"", Harness.Play("show " + Strengthen + "/Left"));
    }

    [Fact]
    public void AFeedTakenOffPutBackAndTakenOffAgainLeavesTheOtherFeed()
    {
        Open("btnResearch");
        string add = Strengthen + "/Right/Resource/Mask/GridLayoutGroup/SmallEmptyItem";
        // The newest feed is the first card of the grid.
        string newest = "call " + Strengthen + "/Right/Resource/Mask/GridLayoutGroup/SmallEquipItem(Clone)";
        Harness.Play("click Research/Left/LeftButtonToggleGroup/btnEquipStrengthen", "wait 10");
        Harness.Play(PickFirst(Strengthen + "/Left/MainEquipBackground"));
        Harness.Play(PickFirst(add));
        Harness.Play("call " + EquipList + " CommonEquipmentListController.OnClickConfirm", "wait 5");
        Harness.Play(PickFirst(add));
        Harness.Play("call " + EquipList + " CommonEquipmentListController.OnClickConfirm", "wait 5");
        // The first feed (3) is taken off, put on again and taken off again: the second (4) is fed.
        Harness.Play(newest + "#2 FactorySmallEquipItemController.OnClickCancel", "wait 2");
        Harness.Play(PickFirst(add));
        Harness.Play("call " + EquipList + " CommonEquipmentListController.OnClickConfirm", "wait 5");
        // After it is added back, feed 3 is the newest again, and this cancel removes it, so only
        // feed 4 is consumed.
        Harness.Play(newest + " FactorySmallEquipItemController.OnClickCancel", "wait 2");
        Harness.Play("click " + Strengthen + "/Right/Confirm", "wait 60");
        Assert.NotNull(GameData.listEquip.Find(e => e.id == 3));
        Assert.Null(GameData.listEquip.Find(e => e.id == 4));
    }

    [Fact]
    public void CalibrationDrawsWithinTheRangesAndResetPutsTheOldValuesBack()
    {
        Open("btnResearch");
        Harness.Play("click Research/Left/LeftButtonToggleGroup/btnEquipCalibration", "wait 10");
        Harness.Play(PickFirst(Calibration + "/Right/Resource/Left/Empty"));
        Equip plate = GameData.listEquip.Find(e => e.id == 2);
        // Equipment 2 starts at armor 5 and dodge -2.
        Assert.Equal(new[] { 5, -2 }, new[] { plate.armor, plate.dodge });

        // A calibration draws values within these ranges, spends the only ticket and counts one
        // adjustment.
        Harness.Play("click " + Calibration + "/Right/buttonCalibration", "wait 30");
        Assert.InRange(plate.armor, 3, 5);
        Assert.InRange(plate.dodge, -2, -1);
        Assert.Equal(0, GameData.userInfo.equipCalibration);
        Assert.Equal(1, plate.adjust_count);

        // Cancel restores the values from before the draw.
        Harness.Play("click " + Calibration + "/Right/buttonCancel", "wait 30");
        Assert.Equal(new[] { 5, -2 }, new[] { plate.armor, plate.dodge });

        // With no ticket left, a new draw shows message 54018 and the count stays at 1.
        Harness.Play("click " + Calibration + "/Right/buttonCalibration", "wait 10");
        Assert.Contains(Data.GetLang(54018), Message());
        Assert.Equal(1, plate.adjust_count);
    }

    [Fact]
    public void KeepingACalibrationDrawsNoOther()
    {
        Open("btnResearch");
        Harness.Play("click Research/Left/LeftButtonToggleGroup/btnEquipCalibration", "wait 10");
        Harness.Play(PickFirst(Calibration + "/Right/Resource/Left/Empty"));
        Harness.Play("click " + Calibration + "/Right/buttonCalibration", "wait 30");
        // Keeping the result asks for no further calibration (which would tell that the tickets are used up).
        Harness.Play("click " + Calibration + "/Right/buttonConfirm", "wait 30");
        // No message box means no further draw was asked for.
        Assert.Null(GameObject.Find("MessageBox(Clone)"));
        Assert.Equal(1, GameData.listEquip.Find(e => e.id == 2).adjust_count);
    }
}
