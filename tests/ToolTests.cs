using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GF.LSharp;
using UnityEngine;
using Xunit;

// The test panel (scene test), LoadAssetTest, the console of the CD-key box; the hot-update patch (GF/LSharp).
public class ToolTests
{
    [Fact]
    public void TheTestPanelSetsItsSwitchesClearsThePrefsAndPlaysAStoryByItsId()
    {
        Harness.SignIn();
        string opened = Harness.Logged("click MessageBox(Clone)/Frame/Button", "wait 10", "scene test", "wait 30");
        Assert.Contains("进入游戏", opened);
        Assert.Contains("\naaaa\n", opened);

        Harness.Play("call test testPelvetec.OnClickTestButton Yes", "call test testPelvetec.OnClickTestButton CloseGuideAll");
        Assert.True(testPelvetec.testPattem);
        Assert.Equal("CloseGuideAll", PlayerPrefs.GetString("是否开启教程"));
        // Clearing forgets the signed-in account but keeps the resource version a hot update left.
        PlayerPrefs.SetInt("RESOURCE_VERSION", 3);
        Harness.Play("call test testPelvetec.OnClickTestButton ClearAll");
        Assert.Equal("", PlayerPrefs.GetString("account"));
        Assert.Equal(3, PlayerPrefs.GetInt("RESOURCE_VERSION"));

        Assert.Contains("没有这个剧本", Harness.Logged("type test/AVGId 9-9-9", "call test testPelvetec.OnClickInstantiateAVGId"));
        string story = Harness.Play("type test/AVGId 1-1-1", "call test testPelvetec.OnClickInstantiateAVGId", "wait 30", "show Canvas/NewAVG(Clone)");
        Assert.Contains("textDialogueName \"Handgun1\"", story);
    }

    [Fact]
    public void LoadAssetTestReadsTheFactoryBundleAndOpensTheFactory()
    {
        Harness.SignIn();
        string log = Harness.Logged("click MessageBox(Clone)/Frame/Button", "wait 10", "scene LoadAssetTest", "wait 60");
        Assert.Contains("共含有0个物体", log);
        // The factory (on the tab it was last left on) with the player's build slots.
        Assert.Equal("Factory", Application.loadedLevelName);
        Assert.Contains("textSlotAmount \"2\"", Harness.Play("show Canvas/Top"));
    }

    [Fact]
    public void ALineWithSlashesInTheCDKeyBoxGoesToTheConsoleWhichSchedulesATestNotification()
    {
        Harness.SignIn();
        Harness.Play("click MessageBox(Clone)/Frame/Button", "wait 10", "click Home/Bottom/BottomButton/P1/btnEvent", "wait 60",
            "click MessageBox(Clone)/Frame/Button", "wait 5", "click HomeEvent/Event/Background/Left/CDKey",
            "type HomeEvent/Event/Background/Main/CDKey/info/InputField //notifi");
        string log = Harness.Logged("click HomeEvent/Event/Background/Main/CDKey/info/btnSubmitCDKey", "wait 30");
        Match notification = Regex.Match(log, @"body:test;delay:10;id:(\d+)");
        Assert.True(notification.Success, log);
        Assert.InRange(int.Parse(notification.Groups[1].Value), 401, 10399);
        Assert.DoesNotContain("Enqueue", log);
    }

    [Fact]
    public void TheHotUpdatePatchIsLoadedAtTheStartAndItsScreenRunsThroughTheUIHook()
    {
        Harness.Start();
        // The patch where LSScriptsMgr loads it from; its manager made anew and nothing loaded yet, as at a fresh start of
        // the program (earlier tests loaded the blank placeholder).
        string dir = Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "Resources/DaBao/GFPatchCode");
        Directory.CreateDirectory(dir);
        File.Copy(Directory.GetFiles(AppContext.BaseDirectory, "GFPatchCode.dll", SearchOption.AllDirectories).Single(), Path.Combine(dir, "GFPatchCode.dll.bytes"));
        typeof(LSScriptsMgr).GetField("_inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ResManager.ResClean();
        string log = Harness.Logged("wait 60", "type Login/Login/InputAccount commander", "type Login/Login/InputPassword commander",
            "click Login/Login/LoginButton", "wait 30", "click Login/EnterGame/EnterButton", "wait 150", "click MessageBox(Clone)/Frame/Button", "wait 10");
        Assert.Contains("LoadModule GFPatchCode.dll done.", log);
        Assert.DoesNotContain("lsharp load error", log);

        GameObject root = new GameObject("Notice");
        UnityEngine.Object.DontDestroyOnLoad(root);
        EngineHost.RunGameCode(() => LSUIMgr.Instance.OpenUI("Notice", root));
        Assert.Contains("Notice \"patched Notice\"", Harness.Play("show Notice"));

        // A method the patch does not have: the delegate says so.
        Exception missing = Assert.ThrowsAny<Exception>(() => LSDelegateMgr.Instance.RegisterDelegate(
            LSScriptsMgr.Instance.GetClassType("GF.LSharp.UI.Notice"), "Refresh", LSUIMgr.Instance.GetClassThis("Notice")).Delegate_Void());
        Assert.Equal("GF.LSharp.UI.Notice中找不到方法Refresh, 是否参数类型不匹配？ 方法不接受任何参数!", missing.Message);

        // The loader's scene change closes the patch's screens: their Uinit runs.
        Harness.Play("click Home/Main/Right/btnFactory", "wait 30");
        Assert.Null(LSUIMgr.Instance.GetClassThis("Notice"));
        Assert.True(root == null);
    }
}
