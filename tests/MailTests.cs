/*
 * Signs in, dismisses the message box on Home, then drives the mail, quest, events, carnival,
 * share and achievement screens with typed lines, checking printed dumps and the counts in
 * GameData. Several tests repeat an action to prove it pays or grants once: a second collect of
 * one mail, a reused CD key, a second opening of the events panel on the same day. Gems, mp and
 * item 51 are read before each action and compared after it, so the expected values do not depend
 * on the seeded player's starting amounts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Mail, quests, events panel (sign-in, CD key, lottery), carnival, share, achievements.
public class MailTests
{
    /// <summary>
    /// Every test here starts from this: a fresh sign-in, then a click on the message box button
    /// that Home shows after login.
    /// </summary>
    static void Home()
    {
        Harness.SignIn();
        Harness.Play("click MessageBox(Clone)/Frame/Button", "wait 10");
    }

    [Fact]
    public void AMailIsReadAndItsAttachmentCollectedOnce()
    {
        Home();
        int gem = GameData.userInfo.gem;
        Harness.Play("click Home/Bottom/BottomButton/P1/btnMail", "wait 200");
        // The mail is picked by its title from MailController's list and its OnClickMail is run
        // through EngineHost.RunGameCode; the test needs a mail titled Welcome to be listed.
        EngineHost.RunGameCode(MailController.Instance.listMailItem.Find(item => item.mail.title == "Welcome").OnClickMail);
        string read = Harness.Play("wait 30", "show Mail/mailContentController");
        Assert.Contains("textContent \"Welcome aboard, Commander. Here is something to start with.\"", read);

        string collected = Harness.Play("call Mail/mailContentController MailContentController.OnClickOK", "wait 30", "show MessageBox(Clone)");
        Assert.Contains("钻石x<color=#ffb400>100</color>", collected);
        // gem was read after sign-in, so the expected total is relative to the balance the player
        // started with.
        Assert.Equal(gem + 100, GameData.userInfo.gem);

        // A second OK on the same mail must be refused, and the gem count must stay at gem + 100,
        // not rise again.
        string again = Harness.Play("call Mail/mailContentController MailContentController.OnClickOK", "wait 30", "show");
        Assert.Contains("非法操作请重新登录", again);
        Assert.Equal(gem + 100, GameData.userInfo.gem);
    }

    [Fact]
    public void QuestsShowDailyAndWeeklyProgressAndAFinishedOnePaysOnce()
    {
        Home();
        string shown = Harness.Play("click Home/Bottom/BottomButton/P1/btnQuest", "wait 200", "show Quests/Main/Items");
        Assert.Contains("Title \"Build a character\"", shown);
        Assert.Contains("TextProgress \"1/1\"", shown);
        Assert.Contains("Title \"Win ten battles\"", shown);
        Assert.Contains("TextProgress \"3/10\"", shown);

        int mp = GameData.userInfo.mp;
        // The reward targets the first QuestLabel under Holder. Afterwards the finished daily
        // quest's title is gone, while the weekly quest still shows 3/10.
        shown = Harness.Play("call Quests/Main/Items/Holder/QuestLabel(Clone) QuestsLabelController.OnClickReward", "wait 30",
            "click MessageBox(Clone)/Frame/Button", "wait 10", "show Quests/Main/Items");
        Assert.Equal(mp + 100, GameData.userInfo.mp);
        Assert.DoesNotContain("Build a character", shown);
        Assert.Contains("TextProgress \"3/10\"", shown);
    }

    [Fact]
    public void TheEventsPanelSignsInForTheDayTakesCDKeysAndDrawsTheLottery()
    {
        Home();
        int mp = GameData.userInfo.mp;
        // Only opening the panel is needed for the day's sign-in; the message box and mp + 200
        // come without any other click.
        string signedIn = Harness.Play("click Home/Bottom/BottomButton/P1/btnEvent", "wait 60", "show MessageBox(Clone)");
        Assert.Contains("签到成功\\nDay 1", signedIn);
        Assert.Equal(mp + 200, GameData.userInfo.mp);
        Assert.Equal(2, GameData.userRecord.attendanceType2Progress);

        // An empty key sends nothing; an unknown one gets the server's reason.
        string cdKey = Harness.Play("click MessageBox(Clone)/Frame/Button", "wait 5", "click HomeEvent/Event/Background/Left/CDKey",
            "click HomeEvent/Event/Background/Main/CDKey/info/btnSubmitCDKey", "wait 30", "show MessageBox(Clone)",
            "type HomeEvent/Event/Background/Main/CDKey/info/InputField NOSUCHKEY", "click HomeEvent/Event/Background/Main/CDKey/info/btnSubmitCDKey", "wait 30",
            "show MessageBox(Clone)");
        // Substring up to the first newline keeps only the output of the first show, which runs
        // before any key is typed, so an empty submit must have opened no message box.
        Assert.Equal("! no active object MessageBox(Clone)\n", cdKey.Substring(0, cdKey.IndexOf('\n') + 1));
        Assert.Contains("text \"no such CD key\"", cdKey);

        // Item 51 is counted before the draw; both GameData and the panel's txAmount must show
        // that count minus one.
        int tickets = GameData.GetItem(51);
        string drawn = Harness.Play("click MessageBox(Clone)/Frame/Button", "wait 5", "click HomeEvent/Event/Background/Left/Draw",
            "click HomeEvent/Event/Background/Main/Draw/btnDraw1", "wait 30", "show HomeEvent/Event/Background/Main/Draw");
        Assert.Equal(tickets - 1, GameData.GetItem(51));
        Assert.Contains("txAmount \"" + (tickets - 1) + "\"", drawn);
        Assert.Contains("RewardGroup", Harness.Play("show MessageBox(Clone)"));
    }

    [Fact]
    public void ACDKeyGivesItsMailOnceAndTheDaysSignInIsMadeOnce()
    {
        Home();
        Harness.Play("click Home/Bottom/BottomButton/P1/btnEvent", "wait 60", "click MessageBox(Clone)/Frame/Button", "wait 5",
            "click HomeEvent/Event/Background/Left/CDKey", "type HomeEvent/Event/Background/Main/CDKey/info/InputField COMMANDER");
        string first = Harness.Play("click HomeEvent/Event/Background/Main/CDKey/info/btnSubmitCDKey", "wait 60", "show MessageBox(Clone)");
        Assert.Contains("兑换码验证成功请去邮箱", first);
        // The gift mail is looked for in GameData.listMail right after the redeem, without opening
        // the mailbox.
        Assert.Contains(GameData.listMail, m => m.title == "CD key gift");
        string second = Harness.Play("click MessageBox(Clone)/Frame/Button", "wait 5", "click HomeEvent/Event/Background/Main/CDKey/info/btnSubmitCDKey", "wait 60",
            "show MessageBox(Clone)");
        Assert.Contains("this CD key has been used", second);

        // Opened again the same day, the panel asks for the sign-in state and no second sign-in mail comes.
        GameData.listAttendanceInfo.Clear();
        // The mail count is taken after the attendance list is emptied and before the panel
        // reopens, so only mails the reopening brings change it.
        int mails = GameData.listMail.Count;
        Harness.Play("click MessageBox(Clone)/Frame/Button", "wait 5", "click HomeEvent/Event/Background/Top/btnTopBack", "wait 5",
            "click Home/Bottom/BottomButton/P1/btnEvent", "wait 60");
        Assert.Equal(mails, GameData.listMail.Count);
        Assert.Equal(2, GameData.userRecord.attendanceType2Progress);
    }

    [Fact]
    public void TheCarnivalShowsItsPointsRewardsAndTasks()
    {
        Home();
        string shown = Harness.Play("click Home/Static/EventsBar/btnCarnival", "wait 200", "show Carnival",
            "click Carnival/SideBar/ScrollRect/CommonToggleGroupControlller/CarnivalLabel(Clone)", "wait 10", "show Carnival/Main/TasksHolder");
        Assert.Contains("txPT \"150\"", shown);
        Assert.Contains("txProgress \"1/2\"", shown);
        Assert.Contains("Text \"200点解锁\"", shown);
        Assert.Contains("Title \"Win five battles\"", shown);
        Assert.Contains("TextProgress \"1/5\"", shown);
    }

    [Fact]
    public void SharingTenDrawsGivesATicketAndSharesNothingWithoutTheService()
    {
        Home();
        Harness.Play("click Home/Bottom/BottomButton/P1/btnEvent", "wait 60", "click MessageBox(Clone)/Frame/Button", "wait 5",
            "click HomeEvent/Event/Background/Left/Draw", "click HomeEvent/Event/Background/Main/Draw/btnDraw10", "wait 30");
        int tickets = GameData.GetItem(51);
        // Item 51 is counted after the ten-draw and before the share, so the expected plus one
        // comes from sharing alone.
        string shared = Harness.Play("call MessageBox(Clone)/Frame/RewardGroupBG/ShareButton ShareButtonController.OnClick", "wait 60", "show");
        Assert.Equal(tickets + 1, GameData.GetItem(51));
        Assert.Contains("txAmount \"" + (tickets + 1) + "\"", shared);
        // Assert.Single fails on no MessageBox root as well as on two, so the share must leave
        // exactly one box open.
        Assert.Single(EngineHost.Roots, r => r.name == "MessageBox(Clone)");
    }

    [Fact]
    public void AchievementsShowTheirProgress()
    {
        Home();
        string shown = Harness.Play("click Home/Bottom/BottomButton/P1/btnIllust", "wait 200",
            "click IllustratedBook/Left/LeftButtonToggleGroup/AchievementButton", "wait 60", "show IllustratedBook/Main/AchievementList(Clone)");
        Assert.Contains("Num \"1/2\"", shown);
        Assert.Contains("Title \"First build\"", shown);
        Assert.Contains("TextProgress \"0/1\"", shown);
    }
}
