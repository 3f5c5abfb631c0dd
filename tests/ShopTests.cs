/*
 * Drives the Mall scene and the one-click resource purchase, checking gems, resources, caps and
 * the shown messages after each buy. OpenMall signs in and opens the Mall. Good finds a good's
 * controller by its data, so a test can start a purchase without a tab path. Money purchases go
 * through billing, which answers unpaid, so they must change nothing. A gem purchase is checked
 * again after a re-login.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The shop. Buy with gems, buy with money (billing answers unpaid), Kalina's affection.
public class ShopTests
{
    static void OpenMall()
    {
        Harness.SignIn();
        Harness.Play("click MessageBox(Clone)/Frame/Button", "wait 10", "click Home/Bottom/BottomButton/P1/btnMall", "wait 200");
        Assert.Equal("Mall", Application.loadedLevelName);
    }

    /// <summary>
    /// Searches inactive children too and skips controllers with no good; First throws when nothing
    /// matches.
    /// </summary>
    static MallGoodController Good(System.Func<MallGood, bool> which)
    {
        return MallController.Instance.GetComponentsInChildren<MallGoodController>(true).First(g => g.good != null && which(g.good));
    }

    [Fact]
    public void GemsBuyAResourcePackAndAnItemAndTooFewGemsGetTheCodesMessage()
    {
        OpenMall();
        int gem = GameData.userInfo.gem, mp = GameData.userInfo.mp, quickBuild = GameData.GetItem(ItemType.quickDevelop);
        // Buys the first resource pack and the first contract, then shows the top bar with the new
        // totals.
        string shown = Harness.Play("call Mall MallController.OnClickResource", "call Mall/goResource/MallGoodItem(Clone) MallGoodController.OnClick", "wait 5",
            "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 30",
            "call Mall MallController.OnClickContract", "call Mall/goContract/MallGoodItem(Clone) MallGoodController.OnClick", "wait 5",
            "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 30", "show Mall/Top");
        // The two buys cost 40 and 50 gems, and the pack gives 1000 manpower.
        Assert.Contains("textGem \"" + (gem - 40 - 50) + "\"", shown);
        Assert.Contains("textMp \"" + (mp + 1000) + "\"", shown);
        Assert.Equal(quickBuild + 1, GameData.GetItem(ItemType.quickDevelop));

        // The first offer of the constructions tab, one more echelon, costs 500 gems.
        string refused = Harness.Play("call Mall MallController.OnClickInf", "call Mall/goInf/MallGoodItem(Clone) MallGoodController.OnClick", "wait 5", "show MessageBox(Clone)");
        Assert.Contains("您的钻石不足", refused);
        // The refused buy leaves the echelon cap at 4.
        Assert.Equal(4, GameData.userInfo.maxTeam);
    }

    [Fact]
    public void AGoodOfDailyQuotaIsRefusedTheSecondTimeAndAConstructionRaisesItsCap()
    {
        OpenMall();
        int gem = GameData.userInfo.gem, bp = GameData.userInfo.bp, maxGun = GameData.userInfo.maxGun;
        // OnClick is run as game code through EngineHost, and the same good is bought twice.
        EngineHost.RunGameCode(Good(g => g.type == GoodType.gemToBp).OnClick);
        Harness.Play("wait 5", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 30");
        EngineHost.RunGameCode(Good(g => g.type == GoodType.gemToBp).OnClick);
        string refused = Harness.Play("wait 5", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 30", "show MessageBox(Clone)");
        Assert.Contains("该商品是限购商品您可以1天后再次购买", refused);
        // Only the first buy counts, adding one point.
        Assert.Equal(bp + 1, GameData.userInfo.bp);

        Harness.Play("call MessageBox(Clone) CommonMessageBoxController.OnClickClose", "wait 10");
        EngineHost.RunGameCode(Good(g => g.consType == MallGood.ConstructionType.maxGun).OnClick);
        string bought = Harness.Play("wait 5", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 30", "show MessageBox(Clone)");
        Assert.Contains("购买成功", bought);
        // The construction adds 10 to the gun cap. Gems fall by 20 for the point and by 100 for
        // the construction.
        Assert.Equal(maxGun + 10, GameData.userInfo.maxGun);
        Assert.Equal(gem - 20 - 100, GameData.userInfo.gem);
    }

    [Fact]
    public void GemsBuyTheResourcesAFactoryLacksAndTheServerKeepsTheSameAmounts()
    {
        Harness.SignIn();
        int gem = GameData.userInfo.gem;
        // Asks for 100 manpower and 10 parts more than the player holds; the package buys what is
        // lacking with gems.
        OneClickBuyPackage package = new OneClickBuyPackage(GameData.userInfo.mp + 100, 0, 0, GameData.userInfo.part + 10);
        EngineHost.RunGameCode(() => package.RequestQuicklyBuyResource(() => { }));
        Harness.Play("wait 30");
        // 13 and 4 gems are spent.
        Assert.Equal(gem - 13 - 4, GameData.userInfo.gem);
        int mp = GameData.userInfo.mp, part = GameData.userInfo.part;

        EngineHost.RunGameCode(ConnectionController.ReLogin);
        // This re-login only presses the enter button.
        Harness.Play("wait 60", "click Login/EnterGame/EnterButton", "wait 150");
        Assert.Equal(gem - 13 - 4, GameData.userInfo.gem);
        Assert.Equal(mp, GameData.userInfo.mp);
        Assert.Equal(part, GameData.userInfo.part);
    }

    [Fact]
    public void AMoneyPurchaseEndsUnpaidAndGivesNothing()
    {
        OpenMall();
        int gem = GameData.userInfo.gem;
        string shown = Harness.Play("call Mall MallController.OnClickGem", "call Mall/goGem/MallGoodItem(Clone) MallGoodController.OnClick", "wait 5",
            "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 30", "show MessageBox(Clone)");
        // Billing answers unpaid, and the message box shows the code's unpaid text.
        Assert.Contains("支付取消", shown);

        // The monthly card asks the game server first (RMBBuyConfirm), then pays the same way.
        Harness.Play("call MessageBox(Clone) CommonMessageBoxController.OnClickClose", "wait 10");
        EngineHost.RunGameCode(Good(g => g.type == GoodType.payToMonthly).OnClick);
        shown = Harness.Play("wait 5", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 30", "show MessageBox(Clone)");
        Assert.Contains("支付取消", shown);
        // Neither purchase changes the gems or the monthly card's expiry.
        Assert.Equal(gem, GameData.userInfo.gem);
        Assert.Equal(0, GameData.userInfo.monthlyCardExpirationGem);
    }

    [Fact]
    public void TappingKalinaRaisesHerAffectionToTheNextLevel()
    {
        OpenMall();
        int favor = GameData.kalinaFavorInfo.currentFavorValue;
        string shown = Harness.Play("click Mall/KalinaFavor/KalinaClick", "wait 40", "show Mall/KalinaFavor");
        // One tap adds oneClickValue, which raises the level to 2 and counts one tap.
        Assert.Equal(favor + GameData.kalinaFavorInfo.oneClickValue, GameData.kalinaFavorInfo.currentFavorValue);
        Assert.Equal(2, GameData.kalinaFavorInfo.favorLevel);
        Assert.Contains("We are getting along well.", shown);
        Assert.Equal(1, GameData.kalinaFavorInfo.favorClickedNum);
    }
}
