using System.Linq;
using Xunit;

// C: the Factory scene from Home's factory button.
public class FactoryTests
{
    const string GunSlot1 = "Canvas/GunDevelopMain/SlotHolder/FactorySlotUnlocked(Clone)";
    const string GunSlot3 = "Canvas/GunDevelopMain/SlotHolder/FactorySlotUnlocked(Clone)#2";
    const string Resource = "Canvas/SetResource FactoryResourceController.";

    static void OpenFactory()
    {
        Harness.SignIn();
        Harness.Play("click Home/Main/Right/btnFactory", "wait 30");
    }

    [Fact]
    public void BuildsACharacterQuickFinishesItAndWhenShortOffersGemsForTheResources()
    {
        OpenFactory();
        int guns = GameData.listGun.Count;
        // 30 manpower, ammo and rations, 999 parts: the server stand-in's pick of that sum is the assault rifle.
        Harness.Play("call " + GunSlot1 + " DevelopUnlockedSlotController.OnClickButton False", "wait 2",
            "call " + Resource + "OnChangeManClicked -999", "call " + Resource + "OnChangeAmmoClicked -999",
            "call " + Resource + "OnChangeMreClicked -999", "call " + Resource + "OnChangePartsClicked 999",
            "call " + Resource + "OnCommitClicked", "wait 5",
            "call " + GunSlot1 + " DevelopUnlockedSlotController.OnClickButton False", "wait 2",
            "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 5");
        Assert.Contains("textUnitName \"Assault One\"", Harness.Play("show Canvas/GetNewGun(Clone)"));
        Assert.Equal(guns + 1, GameData.listGun.Count);
        Assert.Equal(1001, GameData.userInfo.part);

        // A second build leaves 2 parts: the third is refused and offered the parts for gems.
        Harness.Play("call Canvas/GetNewGun(Clone) CommonGetNewGunController.Close", "call Canvas/GetNewGun(Clone) CommonGetNewGunController.Close",
            "call " + GunSlot3 + " DevelopUnlockedSlotController.OnClickButton False", "wait 2", "call " + Resource + "OnCommitClicked", "wait 5",
            "call " + GunSlot1 + " DevelopUnlockedSlotController.OnClickButton False", "wait 2", "call " + Resource + "OnCommitClicked", "wait 2");
        Assert.Contains("当前资源不足", Harness.Play("show ConfirmBox(Clone)"));
        Assert.Single(GameData.listDevelopAction);
        Assert.Equal(2, GameData.userInfo.part);
    }
}
