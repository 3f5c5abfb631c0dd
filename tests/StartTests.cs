using UnityEngine;
using Xunit;

// A: start, sign in, log out. B1: Home.
public class StartTests
{
    [Fact]
    public void StartReadsTheServerListAndReachesLogin()
    {
        Harness.Start();
        string shown = Harness.Play("wait 60", "show Login");
        Assert.Equal("Login", Application.loadedLevelName);
        Assert.Contains("InputAccount", shown);
        Assert.Single(ConnectionController.listServer);
    }

    [Fact]
    public void SignInRefusesAWrongPasswordThenReachesHomeWithThePlayersData()
    {
        Harness.Start();
        string refused = Harness.Play("wait 60", "type Login/Login/InputAccount commander", "type Login/Login/InputPassword wrong",
            "click Login/Login/LoginButton", "wait 30", "show MessageBox(Clone)");
        Assert.Contains("wrong account or password", refused);

        Harness.Play("click MessageBox(Clone)/Frame/Button", "wait 30", "type Login/Login/InputPassword commander", "click Login/Login/LoginButton", "wait 30",
            "click Login/EnterGame/EnterButton", "wait 150");
        Assert.Equal("Home", Application.loadedLevelName);
        Assert.False(string.IsNullOrEmpty(ConnectionController.sign));
        string home = Harness.Play("show Home/Top");
        Assert.Contains("txUserName \"Commander\"", home);
        Assert.Contains("txMP \"" + GameData.userInfo.mp + "\"", home);
    }

    [Fact]
    public void HomeFetchesTheMailsAndBannersAndCollectsTheAchievementMail()
    {
        Harness.SignIn();
        Assert.NotEmpty(GameData.listMail);
        Assert.Contains("First login", Harness.Play("show MessageBox(Clone)"));
        Assert.Contains("itemBanner(Clone)", Harness.Play("show Home/Static/EventBar/transBannerHolder"));
    }

    [Fact]
    public void HomesArrowListsAnEchelonOnLogisticsUntilThePollBringsItBack()
    {
        MissionsTests.Enter();
        Harness.Play("click MissionSelection/SecondaryMenu/ToggleGroup/OperationSelection", "wait 10", "click MissionSelection/Operation/OperationBars/OperationBar(Clone)",
            "wait 5", "click MissionSelection/TeamInfo/Button/Start", "wait 30", "click MissionSelection/Top/Return", "wait 60");
        string list = Harness.Play("click Home/Static/goArrow/btnArrow", "wait 30", "show Home/Static/TeamList");
        Assert.Contains("textMissionType \"" + Data.GetLang(LanguageConfig.ELANS_TYPE_OPERATION.作戦展開中_02612) + "\"", list);
        MissionsTests.Until(() => HomeController.Instance.goArrow.activeSelf);
        Assert.Empty(GameData.listOperationAction);
        Assert.False(HomeTeamListController.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void ReLoginGoesBackToHotUpdateAndLogin()
    {
        Harness.SignIn();
        EngineHost.RunGameCode(ConnectionController.ReLogin);
        Harness.Play("wait 2");
        Assert.Equal("HotUpdate", Application.loadedLevelName);
        Assert.Equal(string.Empty, ConnectionController.sign);
        Harness.Play("wait 60");
        Assert.Equal("Login", Application.loadedLevelName);
    }
}
