using LitJson;
using UnityEngine;
using Xunit;

// The battle replay tool (scene BattleRecord) replays a battle the record server kept and shows it beside the record.
[Collection("engine")]
public class ReplayTests
{
    [Fact]
    public void ABattlePlayedOnTheMapIsFetchedReplayedAndShownBesideItsRecord()
    {
        // A battle of mission 1-1, as BattleTests plays it; its report is kept by the record server.
        BattleTests.EnterBattle();
        Assert.True(Harness.RunUntil(() => BattleResultController.Instance != null, 3000));
        Harness.Play("call Canvas/Result(Clone) BattleResultController.OnClick", "wait 150");

        // The tool fetches the region's players, their battles and the record, replays it in the battle scene and comes back.
        Harness.Play("scene BattleRecord", "wait 30", "type BattleRecord/Menu/Region 1001", "call BattleRecord BattleMoni.RunZIDData");
        Assert.True(Harness.RunUntil(() => Application.loadedLevelName == "Battle", 300));
        Assert.True(Harness.RunUntil(() => Application.loadedLevelName == "BattleRecord" && Harness.Text("BattleRecord/Menu/Results").Length > 0, 3000));
        Assert.Contains("当前BattleID1", Harness.Text("BattleRecord/Menu/Current"));

        // With the recorded seed the replay ends as the battle did: won, the same MVP and the same lives.
        JsonData recorded = JsonMapper.ToObject(Harness.Text("BattleRecord/Menu/Record"))["battle_rec"];
        JsonData replayed = JsonMapper.ToObject(Harness.Text("BattleRecord/Menu/Results").Trim());
        Assert.True(recorded["if_enemy_die"].Bool);
        Assert.True(replayed["if_enemy_die"].Bool);
        Assert.Equal(recorded["mvp"].Int, replayed["mvp"].Int);
        Assert.Equal(recorded["guns"].ToJson(), replayed["guns"].ToJson());
    }

    [Fact]
    public void TheAutoSkillSwitchesOfTheBattleAreReplayed()
    {
        // In the battle the player turns the skills to auto and back to manual, which stays the saved choice.
        BattleTests.EnterBattle();
        Harness.Play("click Canvas/UI/ManualSkill/Setting/Manual", "wait 10", "click Canvas/UI/ManualSkill/Setting/Auto");
        Assert.False(GF.Battle.SkillUtils.AutoSkill);
        Assert.True(Harness.RunUntil(() => BattleResultController.Instance != null, 3000));
        Harness.Play("call Canvas/Result(Clone) BattleResultController.OnClick", "wait 150");

        // The replay starts on manual and turns the skills to auto where the player did. (The tool's cache of an earlier
        // test's records, which a fresh program starts without, is dropped first.)
        foreach (var region in BattleMoni.cid_uid_reccords.Values) region.Clear();
        BattleMoni.battleId_Rec.Clear();
        Harness.Play("scene BattleRecord", "wait 30", "type BattleRecord/Menu/Region 1001", "call BattleRecord BattleMoni.RunZIDData");
        Assert.True(Harness.RunUntil(() => Application.loadedLevelName == "Battle", 300));
        Assert.True(Harness.RunUntil(() => Application.loadedLevelName != "Battle" || GF.Battle.SkillUtils.AutoSkill, 3000));
        Assert.Equal("Battle", Application.loadedLevelName);
    }

    [Fact]
    public void ARegionNotOfTheToolIsRefusedAndOneWithNoRecordsIsAnsweredSo()
    {
        Harness.SignIn();
        Harness.Play("scene BattleRecord", "wait 30", "type BattleRecord/Menu/Region 9999");
        Assert.Contains("大区ZID输入错误", Harness.Logged("call BattleRecord BattleMoni.RunZIDData", "wait 30"));
        // Nothing is asked of the record server: no player is listed.
        Assert.Equal(string.Empty, Harness.Text("BattleRecord/Menu/UIDs/Row/Text"));
        // A region with no records is answered with the code's no-UID line, and the tool takes another region.
        string logged = Harness.Logged("type BattleRecord/Menu/Region 1002", "call BattleRecord BattleMoni.RunZIDData", "wait 30",
            "type BattleRecord/Menu/Region 1003", "call BattleRecord BattleMoni.RunZIDData", "wait 30");
        Assert.Contains("未查询到相关UID数据", logged);
        Assert.Contains("1003所有战斗记录播放完毕", logged);
        Assert.Empty(EngineHost.Errors);
    }
}
