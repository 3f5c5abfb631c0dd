/*
 * Drives the dorm scene, entered from Home by EnterDorm, through the harness. Tests check both the
 * shown text and live state on DormController and the static GameData lists. They cover walking
 * and patting characters; placing, saving, recycling and selling furniture in edit mode; giving
 * gifts; the gacha with its exchanges and gem top-up; and the room information window. Edit steps
 * call DormUIController methods directly and move pieces with scripted mouse events at fixed
 * screen points, so those points depend on the room's camera and board layout. State is read after
 * waits, so replies have been applied.
 */
using System.Collections.Generic;
using System.Linq;
using GF.Battle;
using UnityEngine;
using Xunit;

// The Dorm, from Home.
public class DormTests
{
    /// <summary>
    /// A row in the shared prize list window, used by both the exchange list and the black card
    /// list. Appending #2 picks another row of the same name.
    /// </summary>
    const string Rows = "CommonPrizeListController(Clone)/GoodListRoot/Grid/GashaPrizeListLabelHolder(Clone)";

    /// <summary>
    /// Signs in, opens the dorm from Home and returns the scene's controller. The level name check
    /// fails at once if the scene did not load.
    /// </summary>
    static DormController EnterDorm()
    {
        Harness.SignIn();
        Harness.Play("click Home/Main/Right/btnDorm", "wait 60");
        Assert.Equal("Dorm", Application.loadedLevelName);
        return DormController.instance;
    }

    [Fact]
    public void DormShowsThePlayersRoomTheCharactersWalkAndAPatRaisesFavorByTheReply()
    {
        DormController dorm = EnterDorm();
        // The signed-in room holds furniture 1, 2 and 3, which are sorted because their order is
        // not fixed, and characters with gun ids 1 and 2 in that order.
        Assert.Equal(new long[] { 1, 2, 3 }, dorm.listFurnitureCurrentFloor.Select(f => f.id).OrderBy(id => id));
        Assert.Equal(new long[] { 1, 2 }, dorm.listCharacterCurrentFloor.Select(c => c.gun.id));
        // One set of visited cells per character. The loop adds each position after every wait and
        // stops once any character has been on two cells, or after 120 rounds.
        Dictionary<DormCharacterController, HashSet<BoardVector>> visited = dorm.listCharacterCurrentFloor.ToDictionary(c => c, c => new HashSet<BoardVector>());
        // An idle lasts up to about 20 s before the next action walks somewhere.
        for (int i = 0; i < 120 && !visited.Values.Any(cells => cells.Count > 1); i++)
        {
            Harness.Play("wait 10");
            foreach (DormCharacterController c in dorm.listCharacterCurrentFloor) visited[c].Add(c.posCurrent);
        }
        // Passes if at least one character moved; which one is not fixed.
        Assert.Contains(visited.Values, cells => cells.Count > 1);

        // The first floor character's Gun is kept, because its favor is read after the reply
        // arrives.
        Gun handgun = dorm.listCharacterCurrentFloor[0].gun;
        Harness.Play("call Canvas/InteractionArea/LoveItem ShowGunLoveItem.OnClickReceiveFaver", "wait 30");
        // The reply's amount, 30000, is added to the starting 50000.
        Assert.Equal(50000 + 30000, handgun.favor);
        Assert.Equal(2, handgun.canClick);
        // Patted once until the next reset: a second pat sends nothing.
        Harness.Play("call Canvas/InteractionArea/LoveItem ShowGunLoveItem.OnClickReceiveFaver", "wait 30");
        // Unchanged at 80000: the second call sends nothing, so nothing is added.
        Assert.Equal(80000, handgun.favor);
    }

    [Fact]
    public void EditModePlacesMovesAndSavesAPieceRefusesAnOverlapThenRecyclesAndSells()
    {
        DormController dorm = EnterDorm();
        // Label of the first item in warehouse box 1. PutInHouse places that piece in the room.
        string label = "Canvas/BoxPanel/FurnitureList/ItemPanel/Holder/FurnitureListLabel(Clone)";
        // The pointer picks the chair put on cell (0, 0) and drops it on cell (3, 4).
        string[] move = { "mouse down 0 Canvas/InteractionArea 204 419", "drag Canvas/InteractionArea 733 485", "mouse up 0 Canvas/InteractionArea 733 485" };
        // Edit mode is entered before the box opens, and the label exists only after the wait.
        Harness.Play("call Canvas DormUIController.ReturnEdit", "call Canvas DormUIController.OpenBoxes 1", "wait 10",
            "call " + label + " CommonFurnitureListLabelController.PutInHouse");
        // The piece just put in is the last controller on the floor. Its furniture id is kept to
        // find it again after the scene reloads.
        long chair = dorm.listFurnitureControllerCurrentFloor.Last().furniture.id;
        Harness.Play(move);
        // Save sends the layout and, once the reply is in, returns to Home mode.
        Harness.Play("call Canvas DormUIController.Save", "wait 30");
        Assert.Equal(DormMode.Home, dorm.currentMode);
        // Back in the dorm, the room is read from the server again.
        Harness.Play("click Canvas/Home/ReturnButton", "wait 60", "click Home/Main/Right/btnDorm", "wait 60");
        // Leaving and entering reloads the scene, so the old controller is replaced and must be
        // fetched again.
        dorm = DormController.instance;
        Furniture saved = GameData.listFurniture.Find(f => f.id == chair);
        Assert.Equal(1, saved.level);
        // The saved chair is at level 1, on the cell the drag dropped it on.
        Assert.Equal(new BoardVector(3, 4), saved.pos);

        // A second chair dropped on the first: the board marks both, and saving is refused.
        Harness.Play("call Canvas DormUIController.ReturnEdit", "call Canvas DormUIController.OpenBoxes 1", "wait 10",
            "call " + label + " CommonFurnitureListLabelController.PutInHouse");
        // The second chair gets its own controller, kept so its overlap flag can be read.
        DormFurnitureController second = dorm.listFurnitureControllerCurrentFloor.Last();
        Harness.Play(move);
        // Dropped on the occupied cell (3, 4), so its position flag is false.
        Assert.False(second.PosAvilible);
        // The refusal comes as a message box with an overlap text, and the dorm stays in Edit
        // mode.
        Assert.Contains("当前有家具的摆放位置重", Harness.Play("call Canvas DormUIController.Save", "wait 30", "show MessageBox(Clone)"));
        Assert.Equal(DormMode.Edit, dorm.currentMode);

        // A tap on the two chairs picks the first (of hits at one distance, the first in the scene), which alone goes back to
        // the warehouse; then one is traded for its gift.
        Harness.Play("click MessageBox(Clone)/Frame/Button", "mouse down 0 Canvas/InteractionArea 736 597", "mouse up 0 Canvas/InteractionArea 736 597",
            "call FuRecycle DormFuRecycle.Recycle", "wait 10", "call Canvas DormUIController.Save", "wait 30");
        // Home mode again shows the overlap was gone once the first chair went back, and this save
        // was accepted.
        Assert.Equal(DormMode.Home, dorm.currentMode);
        // After the recycle, only furniture 3 and the second chair remain on the floor, sorted by
        // id.
        Assert.Equal(new[] { 3L, second.furniture.id }, dorm.listFurnitureControllerCurrentFloor.Select(f => f.furniture.id).OrderBy(id => id));
        // Cakes are gift id 1. Their count is taken before the sale.
        int cakes = GameData.listGift.Find(g => g.info.id == 1).num;
        Harness.Play("call Canvas DormUIController.ReturnEdit", "call Canvas DormUIController.OpenBoxes 1", "wait 10",
            "call " + label + " CommonFurnitureListLabelController.SellFu", "click Canvas/ShowSellFuInfo(Clone)/Windows/Sell",
            "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 30");
        // Selling the warehouse piece gives one cake and leaves 4 pieces of furniture in all.
        Assert.Equal(cakes + 1, GameData.listGift.Find(g => g.info.id == 1).num);
        Assert.Equal(4, GameData.listFurniture.Count);
    }

    [Fact]
    public void APieceTappedWhileAnotherIsBeingRecycledStaysInTheRoom()
    {
        DormController dorm = EnterDorm();
        string label = "Canvas/BoxPanel/FurnitureList/ItemPanel/Holder/FurnitureListLabel(Clone)";
        // One chair moved to cell (3, 4) and saved, a second left where it is put; the first goes back and the second is
        // tapped at once.
        Harness.Play("call Canvas DormUIController.ReturnEdit", "call Canvas DormUIController.OpenBoxes 1", "wait 10",
            "call " + label + " CommonFurnitureListLabelController.PutInHouse",
            "mouse down 0 Canvas/InteractionArea 204 419", "drag Canvas/InteractionArea 733 485", "mouse up 0 Canvas/InteractionArea 733 485",
            "call Canvas DormUIController.Save", "wait 30",
            "call Canvas DormUIController.ReturnEdit", "call Canvas DormUIController.OpenBoxes 1", "wait 10",
            "call " + label + " CommonFurnitureListLabelController.PutInHouse");
        DormFurnitureController second = dorm.listFurnitureControllerCurrentFloor.Last();
        // The tap at 736 597 selects the first chair on cell (3, 4), and Recycle sends it back.
        // The tap at 204 419 then selects the second chair, still on its put-in cell, before the
        // recycle reply arrives.
        Harness.Play("mouse down 0 Canvas/InteractionArea 736 597", "mouse up 0 Canvas/InteractionArea 736 597", "call FuRecycle DormFuRecycle.Recycle",
            "mouse down 0 Canvas/InteractionArea 204 419", "mouse up 0 Canvas/InteractionArea 204 419", "wait 10");
        // The reply must remove the piece it was sent for, leaving the newer selection as it is.
        Assert.Same(second, DormFuRecycle.instance.currentfuController);
        // Assert.Same only compares references. This comparison goes through any equality operator
        // the type defines, so if the controller is a Unity object that was destroyed, it fails
        // here.
        Assert.True(second != null);
        Assert.Contains(second, dorm.listFurnitureControllerCurrentFloor);
    }

    [Fact]
    public void AGiftRaisesTheCharactersFavorUpToItsCapAndIsSpent()
    {
        DormController dorm = EnterDorm();
        // The cake stock is read through this Gift object after both gifts, and must then be 0.
        Gift cake = GameData.listGift.Find(g => g.info.id == 1);
        // The floor's first character is the handgun and the second is the SMG.
        Gun handgun = dorm.listCharacterCurrentFloor[0].gun, smg = dorm.listCharacterCurrentFloor[1].gun;
        // A cake each: the handgun's favor rises by 3; the SMG's is at its cap (100 before an oath) and stays there.
        Harness.Play("call Canvas DormUIController.OpenBoxes 2", "wait 10",
            "call Canvas/BoxPanel/GiftList/ItemPanel/Holder/GiftListLabel(Clone) CommonGiftListLabelController.GiveGunGift",
            "call Canvas/InteractionArea/LoveItem ShowGunLoveItem.OnClickGiveGift", "wait 30",
            "call Canvas/InteractionArea/LoveItem(Clone) ShowGunLoveItem.OnClickGiveGift", "wait 30");
        // 50000 + 30000 is the starting favor plus the 3 points, so a point is 10000. The SMG must
        // stay equal to currentMaxFavor.
        Assert.Equal(50000 + 30000, handgun.favor);
        Assert.Equal(smg.currentMaxFavor, smg.favor);
        Assert.Equal(0, cake.num);
        // The second love item, the SMG's, shows 100.
        Assert.Contains("faverText \"100\"", Harness.Play("show Canvas/InteractionArea/LoveItem(Clone)"));
    }

    [Fact]
    public void TheGachaDrawsAPrizeThenItsCoinsExchangeForAnotherAndABlackCardForAnOutfit()
    {
        EnterDorm();
        // Pieces and gifts are counted together, because a draw may give either.
        int owned = GameData.listFurniture.Count + GameData.listGift.Sum(g => g.num);
        // Skip ends the prize animation and ConfirmBtn closes the reward, so the draw is done
        // before the checks.
        Harness.Play("call Canvas DormUIController.OpenSupplyButton", "wait 30", "click GashaponController(Clone)/Bottom/PrizeDrawOneBtn", "wait 30",
            "click furniturePerformanceObj(Clone)/Main Camera/Canvas/Skip", "wait 5", "click GashaponController(Clone)/GashaponRewardController/ConfirmBtn");
        // One draw leaves 90 purchase coins and gives one exchange coin.
        Assert.Equal(90, GameData.userInfo.purchaseCoin);
        Assert.Equal(1, GameData.userInfo.exchangeCoin);
        Assert.Equal(owned + 1, GameData.listFurniture.Count + GameData.listGift.Sum(g => g.num));

        // The exchange list's chair row (after the cake) is exchanged with its button.
        int furniture = GameData.listFurniture.Count;
        // The #2 row of the exchange list is the chair. Exchange and OK spend the single exchange
        // coin.
        Harness.Play("click GashaponController(Clone)/Bottom/PrizeExchangeBtn", "wait 30", "click " + Rows + "#2/FurnitureListLabel(Clone)/Exchange", "wait 5",
            "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 30");
        // The success text is looked up through Data.GetLang, so the check follows the loaded
        // language table.
        Assert.Contains(Data.GetLang(LanguageConfig.ELANS_TYPE_GASHAPON.兑换成功_20), Harness.Play("show MessageBox(Clone)/text"));
        Assert.Equal(0, GameData.userInfo.exchangeCoin);
        Assert.Equal(furniture + 1, GameData.listFurniture.Count);
        // The new piece has a nonzero id from the reply.
        Assert.NotEqual(0, GameData.listFurniture.Last().id);

        // The black card list's outfit, from its row's window; then the prize pool's window.
        Harness.Play("click MessageBox(Clone)/Frame/Button", "click CommonPrizeListController(Clone)/Top/ButtonCancel", "click GashaponController(Clone)/Bottom/SkinExchangeBtn",
            "wait 30", "click " + Rows + "/FurnitureListLabel(Clone)", "wait 10", "click GashaponRewardInfo(Clone)/blackExchangeBtn", "wait 5",
            "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 30");
        // The black card count falls to 0, and the outfit is gift id 2, held once.
        Assert.Equal(0, GameData.userInfo.blackCardExchange);
        Assert.Contains(GameData.listGift, g => g.info.id == 2 && g.num == 1);

        // Ten draws cost 100 coins: the coins are offered for gems, the hundred are bought and the ten draws go on.
        owned = GameData.listFurniture.Count + GameData.listGift.Sum(g => g.num);
        // The first OK accepts the gem offer that the show line records and the second follows the
        // purchase. The message box is closed, then ten draws are asked for again.
        string offer = Harness.Play("click GashaponController(Clone)/Bottom/PrizeDrawTenBtn", "wait 10", "show ConfirmBox(Clone)",
            "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 5", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 10",
            "click MessageBox(Clone)/Frame/Button", "click GashaponController(Clone)/Bottom/PrizeDrawTenBtn", "wait 30",
            "click furniturePerformanceObj(Clone)/Main Camera/Canvas/Skip", "wait 5", "click GashaponController(Clone)/GashaponRewardController/ConfirmBtn");
        // The offer lists the 100 purchase coins. The color markup is part of the label's text.
        Assert.Contains("textGoodNameRight \"Purchase tokenx<color=#ffb400>100</color>   \"", offer);
        // Coins worked through: 90 held + 100 bought − 100 for the ten draws = 90.
        Assert.Equal(90, GameData.userInfo.purchaseCoin);
        // Ten more pieces or gifts in all.
        Assert.Equal(owned + 10, GameData.listFurniture.Count + GameData.listGift.Sum(g => g.num));
        // The pool preview window names the furniture set.
        Assert.Contains("Theme \"Plain set\"", Harness.Play("click GashaponController(Clone)/MainCotentRoot/PrizePoolPrivewBtn", "wait 30", "show GashaponRewardPool(Clone)"));
    }

    [Fact]
    public void DormInformationShowsTheRoomsComfortAreaAndFurniture()
    {
        EnterDorm();
        string shown = Harness.Play("call Canvas DormUIController.OnClickDormInfo", "show Canvas/DormInfo(Clone)");
        // Both values are written as current over maximum.
        Assert.Contains("txComfort \"50/1000\"", shown);
        Assert.Contains("txUseArea \"141/240\"", shown);
        // The chair's row may carry a #n suffix after (Clone), so the pattern accepts it with or
        // without one.
        Assert.Matches(@"DormArrange\(Clone\)(#\d+)? ""Plain chair""", shown);
    }
}
