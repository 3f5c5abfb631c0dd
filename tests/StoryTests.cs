using System;
using System.IO;
using UnityEngine;
using Xunit;

// The tutorial, the guides, the story scenes.
public class StoryTests
{
    const string Story = "Canvas/NewAVG(Clone)";

    // Signs in as a player whose guide steps done are the course given (the server's setting GAME_GUIDE_COURSE).
    static void SignInWithCourse(string course)
    {
        // The tutorial keeps its progress in statics until it ends: a new program starts them at zero.
        TutorialController.id = TutorialController.currentAnimatorId = 0;
        Environment.SetEnvironmentVariable("GAME_GUIDE_COURSE", course);
        try { Harness.SignIn(); }
        finally { Environment.SetEnvironmentVariable("GAME_GUIDE_COURSE", null); }
    }

    [Fact]
    public void ANewPlayerGoesThroughTheTutorialItsBattleAndOnToHome()
    {
        SignInWithCourse("0");
        Assert.Equal("Tutorial", Application.loadedLevelName);
        Harness.Play("click " + Story, "wait 150", "click " + Story, "wait 30", "click ChiefDirector/guideManager", "wait 90");
        Assert.Equal("Battle", Application.loadedLevelName);
        Assert.Equal(1, BattleSimulatorController.tutorialBattleId);
        // The tutorial's echelon fights the battle to its end and the tutorial goes on.
        Harness.Play("wait 30");
        Assert.Equal(2, GF.Battle.BattleController.Instance.friendlyTeamHolder.listCharacter.Count);
        Assert.True(Harness.RunUntil(() => Application.loadedLevelName == "Tutorial", 3000));
        Assert.Contains("The area is clear.", Harness.Play("wait 150", "show " + Story));
        string home = Harness.Play("click " + Story, "wait 150", "click " + Story, "wait 150", "show Canvas");
        Assert.Equal("Home", Application.loadedLevelName);
        Assert.True(CommonGuideController.Instance.CheckGuide(GuideType.isFirstLogin));
        Assert.Contains("tap Formation", home);
    }

    [Fact]
    public void AGuideOnHomeIsSavedAndDoesNotRepeatAfterReLogin()
    {
        SignInWithCourse("1");
        Assert.Contains("guideDialogueRightBottom \"Commander, tap Formation", Harness.Play("show Canvas/GuideManager(Clone)"));
        // Followed into Formation: its guide shows; a tap on an empty slot closes it and the grid's guide follows.
        Assert.Contains("tap an empty slot", Harness.Play("click Home/Main/Right/btnFormation", "wait 60", "show Canvas/GuideManager(Clone)"));
        Assert.Contains("grid positions", Harness.Play("mouse down 0 Formation/goFormation/Label3/Interaction",
            "mouse up 0 Formation/goFormation/Label3/Interaction", "wait 20", "show Canvas/GuideManager(Clone)"));
        Harness.Play("wait 300", "call Canvas/GuideManager(Clone)/Guide GuideManagerController.OnClickSkipButton",
            "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 30");
        Assert.DoesNotContain("GuideManager(Clone)", Harness.Play("show Canvas"));

        EngineHost.RunGameCode(ConnectionController.ReLogin);
        Harness.Play("wait 60", "type Login/Login/InputAccount commander", "type Login/Login/InputPassword commander",
            "click Login/Login/LoginButton", "wait 30", "click Login/EnterGame/EnterButton", "wait 150");
        Assert.Equal("Home", Application.loadedLevelName);
        Assert.True(CommonGuideController.Instance.CheckGuide(GuideType.isHomeToFormation) && CommonGuideController.Instance.CheckGuide(GuideType.isFormation));
        Assert.DoesNotContain("GuideManager(Clone)", Harness.Play("show Canvas"));
    }

    [Fact]
    public void AStoryPlaysLineByLineOnClicksAndItsEndReturnsToWhereItStarted()
    {
        SignInWithCourse("0");
        Assert.Contains("textDialogueContent \"Commander, can you hear me? This is M4A1.\"", Harness.Play("show " + Story));
        Assert.Contains("textDialogueName \"M4A1\"", Harness.Play("show " + Story));
        string second = Harness.Play("click " + Story, "wait 150", "show " + Story);
        Assert.Contains("textDialogueContent \"The enemy is closing in. We need your orders.\"", second);
        string after = Harness.Play("click " + Story, "wait 30", "show");
        Assert.DoesNotContain("NewAVG(Clone)", after);
        Assert.Equal("Tutorial", Application.loadedLevelName);
        Assert.Contains("textDialogue \"" + Data.GetLang(10025) + "\"", after);
        // Its first line changed the background (profiles' entry 1): no exception on the way.
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void APortraitMovesToTheSideItsLineNamesAndAPortraitAloneShowsWhenTheOthersLeave()
    {
        Harness.SignIn();
        // A story of three lines: a portrait alone (middle), then it beside a second (left and right), then a third alone.
        File.WriteAllText(Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "Resources", "AVGTxt", "Portraits.txt"),
            "Handgun1(0)||:One.\r\nHandgun1(0);Smg1(0)||:Two.\r\nM4A1(0)||:Three.\r\n");
        Harness.Play("click MessageBox(Clone)/Frame/Button", "wait 10", "scene test", "wait 30", "type test/AVGId Portraits",
            "call test testPelvetec.OnClickInstantiateAVGId", "wait 30", "click " + Story, "wait 150");
        AVGPicController handgun = AVGController.Instance.listCommonAVGPicController.Find(p => p.picName == "Handgun1");
        Assert.Equal("L", handgun.picPosition);
        // From the middle it slides to the left's place (-271), not to the right's (371).
        Assert.Equal(-271, handgun.tweenPosition.transObject.localPosition.x, 1);
        Assert.Contains("textDialogueName \"M4A1\"", Harness.Play("click " + Story, "wait 150", "show " + Story));
        Assert.Equal("M4A1", Assert.Single(AVGController.Instance.listCommonAVGPicController).picName);
    }
}
