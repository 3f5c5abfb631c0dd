/*
 * Drives the formation screen, the character detail screen and the warehouse with typed lines
 * passed to Harness.Play, then checks the printed dumps, GameData in memory, or values reloaded
 * from the server after ReLogin. Each test begins with Harness.SignIn, which starts a fresh server
 * and data folder, so no test relies on changes another test made. Checks made after ReLogin go
 * through GunOf and EquipOf, which search GameData.listGun and GameData.listEquip on every call,
 * so they read what those lists hold after the reload.
 */
using System.Linq;
using GF.Battle;
using UnityEngine;
using Xunit;

// Formation, equipment, character detail, warehouse; each change is read back from the server after a re-login.
public class FormationTests
{
    /// <summary>
    /// Opens the formation screen from Home; every test here except the warehouse test starts with
    /// it right after sign-in.
    /// </summary>
    const string Formation = "click Home/Main/Right/btnFormation";
    /// <summary>
    /// The first test that uses this path clicks it twice: once before choosing the empty entry in
    /// Canvas/EquipmentList and once before choosing a holder.
    /// </summary>
    const string Slot1Of1 = "click Formation/goFormation/Label1/EquipInfo/transSlotParent/EquipSlotButton(Clone)";

    /// <summary>
    /// List.Find returns null when no gun has this id, so a missing gun makes the caller's member
    /// access throw instead of failing an assertion.
    /// </summary>
    static Gun GunOf(long id) { return GameData.listGun.Find(g => g.id == id); }
    /// <summary>
    /// Like GunOf, it keeps no reference between calls, so each call reads whatever
    /// GameData.listEquip holds at that moment.
    /// </summary>
    static Equip EquipOf(long id) { return GameData.listEquip.Find(e => e.id == id); }

    // Logs out and signs in again: the player's data comes anew from the server.
    internal static void ReLogin()
    {
        EngineHost.RunGameCode(ConnectionController.ReLogin);
        Harness.Play("wait 60", "click Login/EnterGame/EnterButton", "wait 150");
        // If the re-login does not reach Home, the test fails here rather than in a later check
        // that would read data from before the reload.
        Assert.Equal("Home", Application.loadedLevelName);
    }

    [Fact]
    public void EchelonTakesTwoCharactersAndSwapsThem()
    {
        Harness.SignIn();
        // A character in the second slot only: the return names the echelon that has no leader.
        string shown = Harness.Play(Formation, "wait 60", "call Formation FormationController.OnClickTeamLabel 2",
            "click Formation/goFormation/Label2/Interaction", "wait 20",
            "call Formation/listController CommonCharacterListController.OnClickFilterButton 4", "wait 20",
            "click Formation/listController/transformItems/CharacterListLabelHolder(Clone)", "wait 5",
            "click Formation/Top/Return", "wait 10", "show MessageBox(Clone)/text");
        // The expected text includes its surrounding quotes, the same quoted form the other show
        // checks in these tests compare against.
        Assert.Contains("\"第二梯队没有分配队长请先\"", shown);
        // shown is reassigned here and appended to below, so the name check sees the output of
        // both calls but no longer the message box dump.
        shown = Harness.Play("click MessageBox(Clone)/Frame/Button", "click Formation/goFormation/Label1/Interaction", "wait 20",
            "call Formation/listController CommonCharacterListController.OnClickFilterButton 2", "wait 20");
        // CharacterHolder finds gun 2's holder by its place in the list, because the holders all
        // share one name; Label1 is shown before the drag, so the dump holds the name placed
        // there.
        shown += Harness.Play("click " + Harness.CharacterHolder("Formation/listController", 2), "wait 5",
            "show Formation/goFormation/Label1",
            "drag Formation/goFormation/Label1 636 300", "wait 20");
        Assert.Contains("textName \"SMG One\"", shown);
        ReLogin();
        // Each pair is team id then location: gun 3 must end in location 1 and gun 2 in location
        // 2, both in echelon 2, which OnClickTeamLabel 2 selected. Gun 2 was placed through
        // Label1, so the drag is what moved it to location 2.
        Assert.Equal(new[] { 2, 1 }, new[] { GunOf(3).teamId, GunOf(3).location });
        Assert.Equal(new[] { 2, 2 }, new[] { GunOf(2).teamId, GunOf(2).location });
    }

    [Fact]
    public void GridCellsAreSetFromTheTileScreen()
    {
        Harness.SignIn();
        // The drag starts on tile 0,0 and ends on tile 2,2 through the given screen point;
        // OnClickOK commits the layout before the re-login.
        Harness.Play(Formation, "wait 60", "call Formation FormationController.OnClickEditTile", "wait 5",
            "drag TileSetting(Clone)/tileHolder/0,0 960 540 TileSetting(Clone)/tileHolder/2,2", "wait 2",
            "call TileSetting(Clone) FormationSettingController.OnClickOK", "wait 10");
        // Positions are read only after ReLogin, so the expected ids are what the server stored,
        // not what the tile screen set locally.
        ReLogin();
        Assert.Equal(9, GunOf(2).pos.ToId());
        Assert.Equal(5, GunOf(1).pos.ToId());
    }

    [Fact]
    public void EquipmentComesOffAndGoesBackOnAndALockedSlotIsRefused()
    {
        Harness.SignIn();
        // Choosing the empty list entry takes the equipment off; goUnEquip is expected in the
        // slot's dump, and after the reload equipment 1's gunId reads 0.
        string shown = Harness.Play(Formation, "wait 60", "call Formation FormationController.OnClickShowEquipment true", "wait 2",
            Slot1Of1, "wait 20", "click Canvas/EquipmentList/transformItems/EquipmentListLabelEmpty(Clone)", "wait 20",
            "show Formation/goFormation/Label1/EquipInfo/transSlotParent/EquipSlotButton(Clone)");
        Assert.Contains("goUnEquip", shown);
        ReLogin();
        Assert.Equal(0, EquipOf(1).gunId);

        // ReLogin left the client on Home, so the same formation lines reopen the screen without
        // another sign-in.
        Harness.Play(Formation, "wait 60", "call Formation FormationController.OnClickShowEquipment true", "wait 2",
            Slot1Of1, "wait 20", "click Canvas/EquipmentList/transformItems/EquipmentListLabelHolder(Clone)", "wait 20");
        // Assert.Same compares references: EquipOf(1).gun must be the very Gun object in
        // GameData.listGun, not an equal copy.
        Assert.Same(GunOf(1), EquipOf(1).gun);

        // The second slot opens at level 50: the detail screen refuses it with that message.
        shown = Harness.Play("call Formation/goFormation/Label1 FormationCharacterLabelController.ShowCharacterDetails", "wait 10",
            "call GunState(Clone)/goEquipment/Slot2 FormationEquipLabelController.OnClickAdd", "wait 5", "show GunState(Clone)/goEquipment/Slot2");
        Assert.Contains("\"LV.50解锁\"", shown);
        // The equipment list must stay inactive, so a refused slot opens no list to choose from.
        Assert.False(CommonEquipmentListController.instance.gameObject.activeSelf);
        ReLogin();
        // The refused click on Slot2 changes nothing stored: equipment 1 is still on gun 1 in slot
        // 1.
        Assert.Equal(new long[] { 1, 1 }, new long[] { EquipOf(1).gunId, EquipOf(1).slotWithGun });
    }

    [Fact]
    public void TakeOffOneAndAllLeaveTheDetailSlotsEmpty()
    {
        // Kept in a constant because Slot1's list is opened twice, first to choose the empty entry
        // and then to equip from a holder.
        const string Add = "call GunState(Clone)/goEquipment/Slot1 FormationEquipLabelController.OnClickAdd";
        Harness.SignIn();
        string shown = Harness.Play(Formation, "wait 60", "call Formation/goFormation/Label1 FormationCharacterLabelController.ShowCharacterDetails",
            "wait 10", Add, "wait 20", "click Canvas/EquipmentList/transformItems/EquipmentListLabelEmpty(Clone)", "wait 20",
            "show GunState(Clone)/goEquipment/Slot1");
        Assert.DoesNotContain("EquipmentListLabel", shown);
        shown = Harness.Play(Add, "wait 20", "click Canvas/EquipmentList/transformItems/EquipmentListLabelHolder(Clone)", "wait 20",
            "call GunState(Clone) FormationCharacterStatusController.OnClickTakeOffAllEquip", "wait 10", "show GunState(Clone)/goEquipment/Slot1");
        // Any error the game code records in EngineHost.Errors while the lines run fails the test,
        // even when the slot ends up looking right.
        Assert.Empty(EngineHost.Errors);
        Assert.DoesNotContain("EquipmentListLabel", shown);
        // This check reads the gun's equipList in memory without ReLogin, so it covers the
        // client's own state after OnClickTakeOffAllEquip.
        Assert.Empty(GunOf(1).equipList);
    }

    [Fact]
    public void TheDetailListsEachOutfitOnceAfterAnEquipmentChange()
    {
        Harness.SignIn();
        Harness.Play(Formation, "wait 60", "call Formation/goFormation/Label1 FormationCharacterLabelController.ShowCharacterDetails", "wait 10",
            "call GunState(Clone)/goEquipment/Slot1 FormationEquipLabelController.OnClickAdd", "wait 20",
            "click Canvas/EquipmentList/transformItems/EquipmentListLabelEmpty(Clone)", "wait 20");
        Assert.Empty(GunOf(1).equipList);
        // The leader has one outfit besides the default one: its name is listed once.
        Assert.Single(GameObject.Find("GunState(Clone)/tweenClothNamePosition").transform.Cast<Transform>(), t => t.name == "ClothName(Clone)");
    }

    [Fact]
    public void DetailChangesTheSkinAndSealsTheOath()
    {
        Harness.SignIn();
        // The skin is changed on Label1's character and the oath made on Label2's, with
        // OnClickBack closing the first detail screen in between; the oath goes through only with
        // the ConfirmBox's OK.
        Harness.Play(Formation, "wait 60", "call Formation/goFormation/Label1 FormationCharacterLabelController.ShowCharacterDetails", "wait 10",
            "call GunState(Clone) FormationCharacterStatusController.OnClickChangeCloth false",
            "call GunState(Clone) FormationCharacterStatusController.OnClickBack", "wait 10",
            "call Formation/goFormation/Label2 FormationCharacterLabelController.ShowCharacterDetails", "wait 10",
            "call GunState(Clone) FormationCharacterStatusController.OnClickMarry", "wait 10",
            "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 10");
        Assert.NotNull(WeddingPlay.inst);
        // WeddingPlay.inst was checked before this call; gun 1's skin id, gun 2's soulBond and the
        // user's ring count are all read after the reload.
        ReLogin();
        Assert.Equal(1, GunOf(1).currentSkinId);
        Assert.True(GunOf(2).soulBond);
        Assert.Equal(0, GameData.userInfo.ring);
    }

    [Fact]
    public void WarehouseListsEverythingAndLocks()
    {
        Harness.SignIn();
        Harness.Play("click Home/Bottom/BottomButton/P2/btnStore", "wait 60");
        // Each list gets OnClickLock, one click on an entry, then OnClickLock again. The stored
        // result, checked after ReLogin, must be gun 1 unlocked and equipment 2 locked.
        string shown = Harness.Play("call Canvas/CharacterList(Clone) CommonCharacterListController.OnClickLock",
            "click " + Harness.CharacterHolder("Canvas/CharacterList(Clone)", 1),
            "call Canvas/CharacterList(Clone) CommonCharacterListController.OnClickLock", "wait 10",
            "click StoreRoom/Top/CharacterButton", "click StoreRoom/Top/EquipButton", "wait 20",
            "call Canvas/EquipmentList(Clone) CommonEquipmentListController.OnClickLock",
            "click Canvas/EquipmentList(Clone)/transformItems/EquipmentListLabelHolder(Clone)",
            "call Canvas/EquipmentList(Clone) CommonEquipmentListController.OnClickLock", "wait 10",
            "show Canvas/EquipmentList(Clone)", "click StoreRoom/Top/EquipButton", "click StoreRoom/Top/PropButton", "wait 10",
            "show Canvas/PropItemList(Clone)");
        // Both names come from the one shown string, which holds the equipment list dump and then
        // the item list dump.
        Assert.Contains("textName \"Light plate\"", shown);
        Assert.Contains("Child0 \"1\"", shown);
        ReLogin();
        Assert.False(GunOf(1).isLocked);
        Assert.True(EquipOf(2).isLocked);
    }
}
