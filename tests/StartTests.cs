/*
 * Plays the game through startup, sign-in, Home and re-login by feeding Harness.Play scripted
 * steps (waits, clicks, typing, and "show" dumps of a UI subtree as text). It then checks the
 * loaded scene, files in the bundle cache and static game state. The tests begin from
 * Harness.Start, Harness.SignIn or MissionsTests.Enter, and the first test reruns the start on the
 * same data folder through Harness.Restart.
 */
using System;
using System.IO;
using AssetBundles;
using UnityEngine;
using Xunit;

// Start, sign in, log out; Home.
public class StartTests
{
    [Fact]
    public void StartReadsTheServerListFetchesTheResourcesAndReachesLogin()
    {
        Harness.Start();
        // The resource check: the shipped index names the resource server, whose index lists the bundles; the progress
        // runs while they are fetched into the persistent folder.
        string bundle = AssetBundleManager.CachePath + "resource_pic";
        Harness.Play("wait 1");
        // After one wait the progress reads zero and the bundle is not yet on disk, so the
        // download is seen to start from nothing.
        Assert.Equal("00.00 %", Harness.Text("HotUpdate/textPercentage"));
        Assert.False(File.Exists(bundle));
        // RunUntil returns false if the text never reaches full within its limit of 30.
        Assert.True(Harness.RunUntil(() => Harness.Text("HotUpdate/textPercentage") == "100.00 %", 30));
        Assert.True(File.Exists(bundle));
        string shown = Harness.Play("wait 60", "show Login");
        Assert.Equal("Login", Application.loadedLevelName);
        Assert.Contains("InputAccount", shown);
        // A single server is listed, the one read from the shipped index.
        Assert.Single(ConnectionController.listServer);

        // A second start on the same data folder fetches none it holds, and goes on with a voice download left unfinished.
        DateTime fetched = File.GetLastWriteTimeUtc(bundle);
        // Setting this flag before the restart stands for a voice download left unfinished; the
        // asserts below expect every listed voice bundle fetched and the flag cleared.
        ResCenter.instance.ContineJPVoice = true;
        Harness.Restart();
        Harness.Play("wait 60");
        Assert.Equal("Login", Application.loadedLevelName);
        // An unchanged write time shows the held bundle was not fetched again.
        Assert.Equal(fetched, File.GetLastWriteTimeUtc(bundle));
        Assert.All(ResCenter.instance.newResData.JPVoiceAssetBundles, ab => Assert.True(File.Exists(AssetBundleManager.CachePath + ab.assetBundleName)));
        Assert.False(ResCenter.instance.ContineJPVoice);
    }

    [Fact]
    public void SignInRefusesAWrongPasswordThenReachesHomeWithThePlayersData()
    {
        Harness.Start();
        string refused = Harness.Play("wait 60", "type Login/Login/InputAccount commander", "type Login/Login/InputPassword wrong",
            "click Login/Login/LoginButton", "wait 30", "show MessageBox(Clone)");
        Assert.Contains("wrong account or password", refused);

        // Closing the box and retyping only the password keeps the account typed earlier.
        Harness.Play("click MessageBox(Clone)/Frame/Button", "wait 30", "type Login/Login/InputPassword commander", "click Login/Login/LoginButton", "wait 30",
            "click Login/EnterGame/EnterButton", "wait 150");
        Assert.Equal("Home", Application.loadedLevelName);
        Assert.False(string.IsNullOrEmpty(ConnectionController.sign));
        string home = Harness.Play("show Home/Top");
        Assert.Contains("txUserName \"Commander\"", home);
        // The MP text is compared with GameData.userInfo, so the screen shows the player's data
        // rather than a fixed value.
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
        // Starts a logistics operation with the shown echelon, then returns to Home.
        Harness.Play("click MissionSelection/SecondaryMenu/ToggleGroup/OperationSelection", "wait 10", "click MissionSelection/Operation/OperationBars/OperationBar(Clone)",
            "wait 5", "click MissionSelection/TeamInfo/Button/Start", "wait 30", "click MissionSelection/Top/Return", "wait 60");
        string list = Harness.Play("click Home/Static/goArrow/btnArrow", "wait 30", "show Home/Static/TeamList");
        Assert.Contains("textMissionType \"" + Data.GetLang(LanguageConfig.ELANS_TYPE_OPERATION.作戦展開中_02612) + "\"", list);
        // Waits until the arrow shows again, which happens once the poll brings the echelon back.
        MissionsTests.Until(() => HomeController.Instance.goArrow.activeSelf);
        Assert.Empty(GameData.listOperationAction);
        Assert.False(HomeTeamListController.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void ReLoginGoesBackToHotUpdateAndLogin()
    {
        Harness.SignIn();
        // ReLogin runs on the game's side through EngineHost; shortly after, HotUpdate is loaded
        // with the sign cleared, and Login follows.
        EngineHost.RunGameCode(ConnectionController.ReLogin);
        Harness.Play("wait 2");
        Assert.Equal("HotUpdate", Application.loadedLevelName);
        Assert.Equal(string.Empty, ConnectionController.sign);
        Harness.Play("wait 60");
        Assert.Equal("Login", Application.loadedLevelName);
    }
}
