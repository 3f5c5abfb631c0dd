/*
 * Exercises the illustrated book, the ranking list, the settings screen and the adjutant choice
 * end to end. Each test feeds Harness.Play script lines (click, call, wait, show) and searches the
 * text that its show lines return. Each test first calls Harness.SignIn, so every path must match
 * the live object names, including their (Clone) suffixes. The settings test changes process-wide
 * ConfigData statics and puts them back in a finally block. The adjutant test logs in a second
 * time and checks what survives.
 */
using System.Collections.Generic;
using System.IO;
using AssetBundles;
using UnityEngine;
using Xunit;

// The illustrated book, the ranking, the settings, the adjutant: from Home by typed lines.
public class BookTests
{
    /// <summary>
    /// Closes the message box that is open when Home comes up. Tests put it before their first Home
    /// click, and the adjutant test clicks the same button again after logging back in.
    /// </summary>
    const string Home = "click MessageBox(Clone)/Frame/Button";

    /// <summary>
    /// Walks the book's three tabs in one session. Each tab click replaces the main panel that the
    /// following paths point into.
    /// </summary>
    [Fact]
    public void BookShowsOwnedAndMissingCharactersAFurnitureSetAndPlaysAStory()
    {
        Harness.SignIn();
        // A show line returns the named subtree as text entries of the form name "value", which
        // the asserts below match by substring.
        string characters = Harness.Play(Home, "click Home/Bottom/BottomButton/P1/btnIllust", "wait 60", "show IllustratedBook");
        // The counter is owned characters over all characters. A missing character's label carries
        // its id in textEmptyId instead of a name.
        Assert.Contains("Number \"3/6\"", characters);
        Assert.Contains("textName \"Handgun One\"", characters);
        Assert.Contains("textEmptyId \"3\"", characters);
        // Calling OnClick on the first label opens GunState for that character, whose name must
        // equal the first owned entry.
        string info = Harness.Play("call IllustratedBook/Main/CharacterList(Clone)/transformItems/illustratedBookCharacterListLabel(Clone) IllustratedBookCharacterListLabelController.OnClick",
            "wait 10", "show GunState(Clone)");
        Assert.Contains("textIllusGunName \"Handgun One\"", info);

        string piece = Harness.Play("click IllustratedBook/Left/LeftButtonToggleGroup/FurnitureButton", "wait 30",
            "click IllustratedBook/Main/FuClassList(Clone)/Items/Holder/FuCollectionItem(Clone)", "wait 30",
            "click Canvas/ShowFuClassDetail(Clone)/Windows/Show/Items/Holder/FuDetailItem(Clone)", "wait 10", "show Canvas");
        // Read after the item windows are open: pieces collected over pieces in the set.
        Assert.Contains("Num \"3/4\"", Harness.Play("show IllustratedBook/Main/FuClassList(Clone)"));
        // The Canvas dump holds both the set window and the opened detail window, so texts of two
        // different pieces are found in the one string.
        Assert.Contains("Name \"Plain chair\"", piece);
        Assert.Contains("explainText \"A wooden floor.\"", piece);

        // The dialogue text is filled in by calling InitDialogueContent on the story scene's
        // controller, before the long wait that lets it show.
        string story = Harness.Play("click IllustratedBook/Left/LeftButtonToggleGroup/PlayBack", "wait 30",
            "click IllustratedBook/Main/CGPlayBack(Clone)/ChapterSel/ScrollRect/ListLabelGrid/AVGLabel(Clone)/PartButtonGrid/PlayButton(Clone)", "wait 30",
            "call Canvas/NewAVG(Clone) AVGController.InitDialogueContent", "wait 90", "show Canvas/NewAVG(Clone)");
        Assert.Contains("textDialogueContent \"Commander, the first sortie starts at dawn.\"", story);
    }

    [Fact]
    public void RankingListsThePlayersWithThePlayerAmongThemAndOneEntrysTeam()
    {
        Harness.SignIn();
        string collection = Harness.Play(Home, "click Home/Bottom/BottomButton/P1/btnRanking", "wait 60",
            "click RankingList/Left/LeftButtonToggleGroup/togCharacterCollect", "wait 30", "show RankingList/Main");
        // [\s\S]* spans line breaks, so the pattern fixes the row order. Two players come first,
        // then the third row's rank written "03." ahead of the player's own name, then another
        // player.
        Assert.Matches("Name \"Osprey\"[\\s\\S]*Name \"Kestrel\"[\\s\\S]*Rank \"03.\"[\\s\\S]*Name \"Commander\"[\\s\\S]*Name \"Wren\"", collection);
        // The player's own rank item shows the same rank without the leading zero.
        Assert.Contains("Rank \"3.\"", collection);

        // The player has no data-sampling record: marked as such, not ranked.
        string sampling = Harness.Play("click RankingList/Left/LeftButtonToggleGroup/togDataSample", "wait 30", "show RankingList/Main/PlayerRankItem");
        // Failure marks the missing record. The absent Detail shows that no rank details are drawn
        // for it.
        Assert.Contains("Failure", sampling);
        Assert.DoesNotContain("Detail", sampling);
        // Holder/1/First opens the first row's team window. The level and the X4 count come from
        // that entry's team.
        string team = Harness.Play("click RankingList/Main/Items/Holder/1/First", "wait 30", "show Canvas/ShowTeamDetail(Clone)");
        Assert.Contains("TextLevel \"90\"", team);
        Assert.Contains("Num \"X4\"", team);
        // The event ranking's tab, shown in its config's period, names its list.
        Assert.Contains("txtRefreshTime \"Frontline relay\"", Harness.Play("click RankingList/Left/LeftButtonToggleGroup/togActivity", "wait 30", "show RankingList/Title"));
    }

    /// <summary>
    /// The collection tab is clicked, then the sampling tab before the collection reply, then the
    /// collection tab again. A late reply must be filed under the list it was asked for.
    /// </summary>
    [Fact]
    public void ARankingTabOpenedWhileAnotherLoadsKeepsTheRowsOfItsOwnList()
    {
        Harness.SignIn();
        // The data-sampling tab is opened before the collection's list has come: that list is kept as the collection's.
        Harness.Play(Home, "click Home/Bottom/BottomButton/P1/btnRanking", "wait 60",
            "click RankingList/Left/LeftButtonToggleGroup/togCharacterCollect", "click RankingList/Left/LeftButtonToggleGroup/togDataSample", "wait 30",
            "click RankingList/Left/LeftButtonToggleGroup/togCharacterCollect", "wait 30");
        // Had the collection's reply been written into whichever tab was current, the sampling
        // item would now show the collection's rank 3.
        string sampling = Harness.Play("click RankingList/Left/LeftButtonToggleGroup/togDataSample", "wait 30", "show RankingList/Main/PlayerRankItem");
        Assert.Contains("Failure", sampling);
        Assert.DoesNotContain("Rank \"3.\"", sampling);
    }

    [Fact]
    public void SettingsKeepTheSoundSwitchesVolumeAndABattleOptionAfterARestartAndDownloadTheJapaneseVoice()
    {
        Harness.SignIn();
        try
        {
            // Each sound switched off, the voice on again.
            Harness.Play(Home, "click Home/Bottom/BottomButton/P2/btnSetting", "wait 60",
                "click Setting/goMusicMain/BGM/Open", "click Setting/goMusicMain/SE/Open", "click Setting/goMusicMain/Voice/Open", "click Setting/goMusicMain/Voice/Close",
                "call Setting/goMusicMain/sliderSE Slider.set_value 0.25", "click Setting/goGameMain/Switchs/Items/BulletTime/Close",
                "click Setting/Top/Return", "wait 60");
            // A new process: the settings' defaults, the engine started again on the same data folder.
            ConfigData.EffectValue = 0.5;
            ConfigData.bulletTime = ConfigData.playBGM = ConfigData.playEffect = ConfigData.playVoice = true;
            // Restart runs the engine on the same data folder, so only what the settings screen
            // stored survives. The statics were set back to defaults just above, so they cannot
            // carry the old choices across.
            Harness.Restart();
            // After the restart the login screen comes first, so the path enters the game again
            // before reaching Home and the settings.
            string sound = Harness.Play("wait 60", "click Login/EnterGame/EnterButton", "wait 150", Home,
                "click Home/Bottom/BottomButton/P2/btnSetting", "wait 60", "show Setting/goMusicMain");
            // The SE slider, set to 0.25 before the restart, is read back from storage.
            Assert.Contains("sliderSE [0.25]", sound);
            // Only battle option and sound switches are read from ConfigData. Voice was switched
            // off and on again, so it must read true while BGM and SE stay off.
            Assert.False(ConfigData.bulletTime);
            Assert.False(ConfigData.playBGM || ConfigData.playEffect);
            Assert.True(ConfigData.playVoice);

            // The Japanese voice's bundles are fetched, the download marked unfinished until all are in; Chinese voice is not there.
            List<AssetBundleData> voices = ResCenter.instance.newResData.JPVoiceAssetBundles;
            // The voice list is taken before the download starts. Choosing Japanese and then
            // download sets ContineJPVoice at once, before any bundle is written.
            Harness.Play("call Setting SettingController.OnClickJapaneseVoice", "call Setting SettingController.OnClickDownloadVoice");
            Assert.True(ResCenter.instance.ContineJPVoice);
            Harness.Play("wait 5");
            // NotEmpty keeps the next check from passing with nothing to check, since Assert.All
            // succeeds on an empty list.
            Assert.NotEmpty(voices);
            // Each bundle must be in the AssetBundleManager cache folder, under its bundle name.
            Assert.All(voices, ab => Assert.True(File.Exists(AssetBundleManager.CachePath + ab.assetBundleName)));
            // The flag is cleared only once the downloads are done.
            Assert.False(ResCenter.instance.ContineJPVoice);
            string chinese = Harness.Play("call Setting SettingController.OnClickChineseVoice", "call Setting SettingController.OnClickDownloadVoice",
                "show MessageBox(Clone)");
            // Only part of the message box text is matched.
            Assert.Contains("中文语音尚未实装敬请期", chinese);
        }
        finally
        {
            // Runs even when an assert fails. It puts the statics back to the values a new process
            // starts with, so other tests see default sound and battle settings.
            ConfigData.EffectValue = 0.5;
            ConfigData.bulletTime = ConfigData.playBGM = ConfigData.playEffect = ConfigData.playVoice = true;
        }
    }

    [Fact]
    public void AdjutantChangeIsShownOnHomeAndAfterReLogin()
    {
        Harness.SignIn();
        // The list is filtered to submachine guns first, so the first holder is an SMG. ButtonOK
        // confirms it as adjutant.
        string changed = Harness.Play(Home, "click Home/Top/btnUserInfo", "wait 10",
            "click Home/UserInfo(Clone)/Background/UserInformation/Adjutant", "wait 30",
            "click AdjutantList(Clone)/Left/Background/ButtonTypeFliter/TypeHolder/Submachinegun", "wait 30",
            "call AdjutantList(Clone)/Scroll/Items/AdjutantListLabelHolder(Clone) AdjutantListLabelHolderController.OnClick", "wait 30",
            "click AdjutantDetail(Clone)/ButtonOK", "wait 30", "show Home/btnPicHolder");
        // That character's big portrait is instantiated under the Home picture holder.
        Assert.Contains("Smg1_big(Clone)", changed);

        // ReLogin asks for confirmation. OK leads to the login scene, and Enter Game goes back to
        // Home.
        string again = Harness.Play("click MessageBox(Clone)/Frame/Button", "click Home/Bottom/BottomButton/P2/btnSetting", "wait 60",
            "call Setting SettingController.OnClickReLogin", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 60",
            "click Login/EnterGame/EnterButton", "wait 150", "show Home/btnPicHolder");
        Assert.Equal("Home", Application.loadedLevelName);
        Assert.Contains("Smg1_big(Clone)", again);
        // The adjutant id held after the new login must be 2.
        Assert.Equal(2, Data.GetAdjutantInfo().GetID());
    }
}
