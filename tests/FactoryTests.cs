/*
 * Drives the factory scene through the harness. It covers building characters and equipment, the
 * build log and its bookmarks, retiring characters and equipment, feeding and dummy linking. Most
 * steps call controller methods by path instead of clicking. The shared resource panel is reached
 * through the Resource prefix, to which each call appends its method and arguments. BuildCharacter
 * and BuyTheSinglePack are reused sequences. Tests set a contract or quick-build count in
 * GameData.userInfo to 0 to make the gem offer appear. Asserts compare GameData lists and counters
 * before and after, read controller fields found with GameObject.Find, and search show text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The Factory scene from Home's factory button.
public class FactoryTests
{
    /// <summary>
    /// The first unlocked slot of the character build panel.
    /// </summary>
    const string GunSlot1 = "Canvas/GunDevelopMain/SlotHolder/FactorySlotUnlocked(Clone)";
    /// <summary>
    /// A further slot of the same name, picked by the #2 suffix.
    /// </summary>
    const string GunSlot3 = "Canvas/GunDevelopMain/SlotHolder/FactorySlotUnlocked(Clone)#2";
    /// <summary>
    /// Ends in a dot, so each call line can append a method name and its arguments.
    /// </summary>
    const string Resource = "Canvas/SetResource FactoryResourceController.";
    const string List = "Canvas/CharacterList";
    /// <summary>
    /// First row of the character list. The #2 to #5 suffixes pick further rows.
    /// </summary>
    const string Holder = List + "/Items/CharacterListLabelHolder(Clone)";

    /// <summary>
    /// Signs in and opens the factory from Home's button, leaving the character build panel shown.
    /// </summary>
    static void OpenFactory()
    {
        Harness.SignIn();
        Harness.Play("click Home/Main/Right/btnFactory", "wait 30");
    }

    // Builds a character in slot 1 with the least of each resource but parts (30 + parts: the server stand-in's
    // pick), finishes it with a quick-build contract and closes the new character's popup.
    static void BuildCharacter(int parts)
    {
        // -999 pushes each resource down to its least, 30. Then parts - 30 is added; for example,
        // BuildCharacter(31) adds 1 for 31 parts. Commit starts the build, the second slot click
        // asks to finish it at once, and OK uses a quick-build contract. Close is called twice on
        // the new character's popup.
        Harness.Play("call " + GunSlot1 + " DevelopUnlockedSlotController.OnClickButton False", "wait 2",
            "call " + Resource + "OnChangeManClicked -999", "call " + Resource + "OnChangeAmmoClicked -999",
            "call " + Resource + "OnChangeMreClicked -999", "call " + Resource + "OnChangePartsClicked -999",
            "call " + Resource + "OnChangePartsClicked " + (parts - 30), "call " + Resource + "OnCommitClicked", "wait 5",
            "call " + GunSlot1 + " DevelopUnlockedSlotController.OnClickButton False", "wait 2",
            "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 5",
            "call Canvas/GetNewGun(Clone) CommonGetNewGunController.Close", "call Canvas/GetNewGun(Clone) CommonGetNewGunController.Close");
    }

    // Shows the gem offer the code makes for what is short, then buys its single pack.
    static string BuyTheSinglePack()
    {
        // Returns the ConfirmBox text taken before buying, so the caller can check which pack was
        // offered. OnClickMallItem True picks the pack, and two OK calls follow the purchase
        // through.
        return Harness.Play("show ConfirmBox(Clone)", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickMallItem True",
            "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 5", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 10");
    }

    [Fact]
    public void BuildsACharacterQuickFinishesItAndWhenShortOffersGemsForTheResources()
    {
        OpenFactory();
        // Characters and gems before, to compare with after.
        int guns = GameData.listGun.Count, gem = GameData.userInfo.gem;
        // 30 manpower, ammo and rations, 999 parts: the server stand-in's pick of that sum is the assault rifle. The
        // quick-build contracts are short (as after five quick builds): they are offered for gems and one is bought.
        GameData.userInfo.quickDevelop = 0;
        // Manpower, ammo and rations go to 30, and parts are raised by 999, which the top bar
        // later shows as spent. The second slot click asks for a quick finish while no quick-build
        // contracts are held.
        Harness.Play("call " + GunSlot1 + " DevelopUnlockedSlotController.OnClickButton False", "wait 2",
            "call " + Resource + "OnChangeManClicked -999", "call " + Resource + "OnChangeAmmoClicked -999",
            "call " + Resource + "OnChangeMreClicked -999", "call " + Resource + "OnChangePartsClicked 999",
            "call " + Resource + "OnCommitClicked", "wait 5",
            "call " + GunSlot1 + " DevelopUnlockedSlotController.OnClickButton False", "wait 2");
        // The pack bought holds 10 quick builds. The slot's confirm box then remains, and the OK
        // on the next line finishes the build.
        Assert.Contains("textGoodNameRight \"Quick buildx<color=#ffb400>10</color>   \"", BuyTheSinglePack());
        Harness.Play("call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 5");
        Assert.Contains("textUnitName \"Assault One\"", Harness.Play("show Canvas/GetNewGun(Clone)"));
        // One more character. Parts fall by the 999 spent, leaving 1001.
        Assert.Equal(guns + 1, GameData.listGun.Count);
        Assert.Equal(1001, GameData.userInfo.part);
        // The top bar counts each resource's change.
        string top = Harness.Play("show Canvas/Top");
        // Changes are signed: 30 manpower and 999 parts spent.
        Assert.Contains("exMp \"-30\"", top);
        Assert.Contains("exPart \"-999\"", top);

        // A second build leaves 2 parts; for the third the contracts are short (as after ten builds): one is bought for
        // gems, then the build is refused and offered the parts for gems.
        Harness.Play("call Canvas/GetNewGun(Clone) CommonGetNewGunController.Close", "call Canvas/GetNewGun(Clone) CommonGetNewGunController.Close",
            "call " + GunSlot3 + " DevelopUnlockedSlotController.OnClickButton False", "wait 2", "call " + Resource + "OnCommitClicked", "wait 5");
        // The GunSlot3 build above reused the panel's amounts, 999 parts, leaving 1001 − 999 = 2.
        // The contract count is then set to 0 so the next build is held up for a contract first.
        GameData.userInfo.contract = 0;
        Harness.Play("call " + GunSlot1 + " DevelopUnlockedSlotController.OnClickButton False", "wait 2", "call " + Resource + "OnCommitClicked", "wait 2");
        // A single character contract is offered on the left. Buying it lets the commit go on to
        // the resource check.
        Assert.Contains("textGoodNameLeft \"Character contractx<color=#ffb400>1</color>   \"", BuyTheSinglePack());
        // With 2 parts held against the 999 asked for, the box now shows the short-resource text.
        Assert.Contains("当前资源不足", Harness.Play("show ConfirmBox(Clone)"));
        // Only the GunSlot3 build is in progress: the first was finished at once and the third was
        // refused.
        Assert.Single(GameData.listDevelopAction);
        Assert.Equal(2, GameData.userInfo.part);
        // Gems fell by the two packs bought, 50 and 30, 80 in all.
        Assert.Equal(gem - 50 - 30, GameData.userInfo.gem);
    }

    [Fact]
    public void BuildsEquipmentAndQuickFinishesIt()
    {
        OpenFactory();
        // The first unlocked slot of the equipment build panel.
        string slot = "Canvas/EquipmentDevelopMain/SlotHolder/FactorySlotUnlocked(Clone)";
        int equips = GameData.listEquip.Count;
        // The equipment contracts are short (as after ten builds): they are offered for gems and one is bought.
        GameData.userInfo.equipContract = 0;
        // The equipment tab is opened first so its slot exists. All four resources go to their
        // least before committing.
        Harness.Play("click Factory/SecondaryMenu/ToggleGroup/btnEquipmentDevelop", "wait 2",
            "call " + slot + " DevelopUnlockedSlotController.OnClickButton False", "wait 2",
            "call " + Resource + "OnChangeManClicked -999", "call " + Resource + "OnChangeAmmoClicked -999",
            "call " + Resource + "OnChangeMreClicked -999", "call " + Resource + "OnChangePartsClicked -999",
            "call " + Resource + "OnCommitClicked", "wait 5");
        Assert.Contains("textGoodNameLeft \"Equipment contractx<color=#ffb400>1</color>   \"", BuyTheSinglePack());
        // Once the contract is bought the build starts, and its slot shows 15 minutes left.
        Assert.Contains("textRestTime \"00:15:00\"", Harness.Play("show " + slot));
        // A slot click on the running build asks for a quick finish, which OK confirms.
        // GetEquipItem.Close is called before the frame is read.
        Harness.Play("call " + slot + " DevelopUnlockedSlotController.OnClickButton False", "wait 2",
            "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 5", "call Canvas/GetNewEquip(Clone) GetEquipItem.Close", "wait 2");
        Assert.Contains("textName \"Hollow points\"", Harness.Play("show Canvas/GetNewEquip(Clone)/equipFrame"));
        // One more piece of equipment. The single contract bought was spent, back to 0.
        Assert.Equal(equips + 1, GameData.listEquip.Count);
        Assert.Equal(0, GameData.userInfo.equipContract);
    }

    [Fact]
    public void TheBuildLogListsTheBuildsAndABookmarkIsAddedAndRemoved()
    {
        OpenFactory();
        // One finished build, so the log holds an entry of the player's.
        BuildCharacter(30);
        string log = "Canvas/DevelopLogMain/DevelopLog/Scroll/Items";
        // OnClickDevLog opens the log from the resource panel. Filter 2 lists builds with the
        // builder's name, here the player's, Commander. Filter 1, used below, lists the bookmarked
        // ones.
        Harness.Play("call " + GunSlot1 + " DevelopUnlockedSlotController.OnClickButton False", "wait 2", "call " + Resource + "OnClickDevLog", "wait 5",
            "call Canvas/DevelopLogMain FactoryDevelopLogController.OnClickChangeFilter 2", "wait 10");
        string shown = Harness.Play("show " + log);
        Assert.Contains("textName \"Commander\"", shown);
        Assert.Contains("textGunName \"Handgun One\"", shown);

        // OnClickCollect on the first entry bookmarks it before switching to the bookmark list.
        Harness.Play("call " + log + "/DevelopLogHolder(Clone)/DevelopLogItem(Clone) FactoryDevelopLogListLabelController.OnClickCollect", "wait 5",
            "call Canvas/DevelopLogMain FactoryDevelopLogController.OnClickChangeFilter 1", "wait 10");
        Assert.Single(GameData.userInfo.listCollectedGunDevelopLog);
        Assert.Contains("textGunName \"Handgun One\"", Harness.Play("show " + log));
        // The same call on the bookmarked entry removes the bookmark, and the list is left with no
        // entry holder.
        Harness.Play("call " + log + "/DevelopLogHolder(Clone)/DevelopLogItem(Clone) FactoryDevelopLogListLabelController.OnClickCollect", "wait 10");
        Assert.Empty(GameData.userInfo.listCollectedGunDevelopLog);
        Assert.DoesNotContain("DevelopLogHolder", Harness.Play("show " + log));
    }

    [Fact]
    public void RetiringTwoCharactersRemovesThemAndGivesResourcesBack()
    {
        OpenFactory();
        // One more character, so there is something to retire besides the starting ones.
        BuildCharacter(30);
        int guns = GameData.listGun.Count, core = GameData.userInfo.core;
        // OnClickAdd opens the character list. The first two rows are picked and confirmed.
        Harness.Play("click Factory/SecondaryMenu/ToggleGroup/btnRetire", "wait 2", "call Canvas/Retire RetireController.OnClickAdd", "wait 10",
            "call " + Holder + " CommonCharacterListLabelHolderController.OnClick", "call " + Holder + "#2 CommonCharacterListLabelHolderController.OnClick",
            "call " + List + " CommonCharacterListController.OnClickConfirm", "wait 2");
        RetireController retire = GameObject.Find("Canvas/Retire").GetComponent<RetireController>();
        // The chosen guns are kept in their own list, so they can be looked for in
        // GameData.listGun after retiring.
        var retired = retire.listSelectedGunItem.Select(item => item.gun).ToList();
        // Expected manpower is the current value plus what the retire panel shows for this
        // selection.
        int mp = GameData.userInfo.mp + retire.mp;
        Harness.Play("call Canvas/Retire RetireController.OnClickRetire", "wait 2", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 5");
        Assert.Equal(2, retired.Count);
        Assert.Equal(guns - 2, GameData.listGun.Count);
        Assert.DoesNotContain(GameData.listGun, g => retired.Contains(g));
        Assert.Equal(mp, GameData.userInfo.mp);
        // Core must rise; the amount is not checked.
        Assert.True(GameData.userInfo.core > core);
    }

    [Fact]
    public void FeedingRaisesTheTargetsStatsAndRemovesTheFedCharacter()
    {
        OpenFactory();
        // Four builds at the least resources give extra characters to feed.
        for (int i = 0; i < 4; i++) BuildCharacter(30);
        // ClickMainItem opens the list to pick the target from the first row. OnClickAdd opens it
        // again, and rows 1 to 5 are picked for feeding.
        Harness.Play("click Factory/SecondaryMenu/ToggleGroup/btnFeed", "wait 2", "call Canvas/Feed FeedController.ClickMainItem", "wait 10",
            "call " + Holder + " CommonCharacterListLabelHolderController.OnClick", "wait 2", "call Canvas/Feed FeedController.OnClickAdd", "wait 10",
            "call " + Holder + " CommonCharacterListLabelHolderController.OnClick", "call " + Holder + "#2 CommonCharacterListLabelHolderController.OnClick",
            "call " + Holder + "#3 CommonCharacterListLabelHolderController.OnClick", "call " + Holder + "#4 CommonCharacterListLabelHolderController.OnClick",
            "call " + Holder + "#5 CommonCharacterListLabelHolderController.OnClick", "call " + List + " CommonCharacterListController.OnClickConfirm", "wait 2");
        // The controller is read after confirming, so mainGunItem and listSelectedGunItem hold the
        // choice.
        FeedController feed = FeedController.inst;
        var target = feed.mainGunItem.gun;
        var fed = feed.listSelectedGunItem.Select(item => item.gun).ToList();
        // Power and rate additions before feeding.
        int pow = target.additionPow, rate = target.additionRate;
        // Five characters of level 1 add to rate what the client's preview shows (80 > 81), and nothing to power.
        Assert.Contains("textFeedRate \"80 > 81\"", Harness.Play("show Canvas/Feed"));
        Harness.Play("call Canvas/Feed FeedController.OnClickConfirm", "wait 2", "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 40");
        // Power is unchanged and rate is up by 1, as the 80 > 81 preview said.
        Assert.Equal(new[] { pow, rate + 1 }, new[] { target.additionPow, target.additionRate });
        Assert.Equal(5, fed.Count);
        Assert.DoesNotContain(GameData.listGun, g => fed.Contains(g));
        // After feeding the preview shows the new rate on both sides.
        Assert.Contains("textFeedRate \"81 > 81\"", Harness.Play("show Canvas/Feed"));
    }

    [Fact]
    public void DummyLinkingRaisesTheTargetsNumberAndRemovesTheLinkedCharacter()
    {
        OpenFactory();
        // 31 parts build a character of the same kind as the target, which the equal info check
        // below requires.
        BuildCharacter(31);
        // OnClickMainItem and OnClickAdd 0 open the list for the target and for link slot 0. The
        // first row is taken each time.
        Harness.Play("click Factory/SecondaryMenu/ToggleGroup/btnCombine", "wait 2", "call Canvas/Combine CombineController.OnClickMainItem", "wait 10",
            "call " + Holder + " CommonCharacterListLabelHolderController.OnClick", "wait 2", "call Canvas/Combine CombineController.OnClickAdd 0", "wait 10",
            "call " + Holder + " CommonCharacterListLabelHolderController.OnClick", "wait 2");
        CombineController combine = GameObject.Find("Canvas/Combine").GetComponent<CombineController>();
        var target = combine.mainGunItem.gun;
        var linked = combine.arrItem[0].gun;
        Assert.Equal(target.info, linked.info);
        // The linked character wears two spare pieces of equipment; the link takes both off.
        var worn = GameData.listEquip.FindAll(e => e.gun == null).Take(2).ToList();
        // Both are put on the linked character, and the wait lets the change come back before its
        // equipment count is checked.
        linked.RequestChangeEquip(null, worn[0], true, 1);
        linked.RequestChangeEquip(null, worn[1], true, 2);
        Harness.Play("wait 5");
        Assert.Equal(2, linked.equipList.Count);
        Harness.Play("call Canvas/Combine CombineController.OnClickCombine", "wait 5");
        // The target's number reads 2 after linking.
        Assert.Equal(2, target.number);
        Assert.DoesNotContain(linked, GameData.listGun);
        // Both pieces are free again, and the linked character's list is empty.
        Assert.All(worn, e => Assert.Null(e.gun));
        Assert.Empty(linked.equipList);
        Assert.Contains("textCurrentNumber \"2\"", Harness.Play("show Canvas/Combine"));
    }

    [Fact]
    public void RetiringEquipmentRemovesItAndGivesResourcesBack()
    {
        OpenFactory();
        // Manpower before retiring.
        int mp = GameData.userInfo.mp;
        Harness.Play("click Factory/SecondaryMenu/ToggleGroup/btnEquipmentRetire", "wait 2",
            "call Canvas/EquipmentRetire FactoryEquipmentRetireController.OnClickAdd", "wait 10");
        // The list's first equipment, a spare one, is retired.
        Equip spare = GameObject.Find("Canvas/EquipmentList/Items/EquipmentListLabelHolder(Clone)").GetComponent<CommonEquipmentListLabelHolderController>().equip;
        // The first list row is a spare piece with no wearer.
        Assert.Null(spare.gun);
        Harness.Play("call Canvas/EquipmentList/Items/EquipmentListLabelHolder(Clone) CommonEquipmentListLabelHolderController.OnClick",
            "call Canvas/EquipmentList CommonEquipmentListController.OnClickConfirm", "wait 2",
            "call Canvas/EquipmentRetire FactoryEquipmentRetireController.OnClickRetire", "wait 2",
            "call ConfirmBox(Clone) CommonConfirmBoxController.OnClickOk", "wait 5");
        Assert.DoesNotContain(spare, GameData.listEquip);
        // Manpower rises by that piece's retireMp.
        Assert.Equal(mp + spare.info.retireMp, GameData.userInfo.mp);
    }

    [Fact]
    public void EquipmentTakenOutOfTheRetireSelectionIsTheOneTapped()
    {
        OpenFactory();
        string list = "Canvas/EquipmentList", item = "Canvas/EquipmentRetire/ItemHolder/SmallEquipItem(Clone)";
        // First row of the equipment list. The #2 suffix picks the second row.
        string holder = list + "/Items/EquipmentListLabelHolder(Clone)";
        // Two pieces are picked, the older card is taken out, a third piece is picked and its card is taken out again.
        Harness.Play("click Factory/SecondaryMenu/ToggleGroup/btnEquipmentRetire", "wait 2",
            "call Canvas/EquipmentRetire FactoryEquipmentRetireController.OnClickAdd", "wait 10",
            "call " + holder + " CommonEquipmentListLabelHolderController.OnClick", "call " + holder + "#2 CommonEquipmentListLabelHolderController.OnClick",
            "call " + list + " CommonEquipmentListController.OnClickConfirm", "wait 2",
            "call " + item + "#2 FactorySmallEquipItemController.OnClickCancel", "wait 2");
        FactoryEquipmentRetireController retire = GameObject.Find("Canvas/EquipmentRetire").GetComponent<FactoryEquipmentRetireController>();
        // After the #2 card is taken out, one piece remains.
        Equip kept = Assert.Single(retire.listSelectedEquipItem).equip;
        Harness.Play("call Canvas/EquipmentRetire FactoryEquipmentRetireController.OnClickAdd", "wait 10",
            "call " + holder + " CommonEquipmentListLabelHolderController.OnClick",
            "call " + list + " CommonEquipmentListController.OnClickConfirm", "wait 2");
        // The third piece picked is the last in the selection.
        Equip added = retire.listSelectedEquipItem.Last().equip;
        Assert.NotEqual(kept, added);
        // The unsuffixed card is the newest, so this takes out the third piece and leaves the one
        // kept.
        Harness.Play("call " + item + " FactorySmallEquipItemController.OnClickCancel", "wait 2");
        Assert.Equal(kept, Assert.Single(retire.listSelectedEquipItem).equip);
    }
}
