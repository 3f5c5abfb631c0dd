// The Factory scene (FactoryController's tabs) and the prefabs it instantiates, with the inspector values the code reads.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Canvas: the resource bar (Top), one panel per tab with its controller, the resource setting panel (SetResource),
    // the build log (DevelopLogMain), the shared character and equipment lists. Root "Factory": FactoryController.
    static void Scene_Factory()
    {
        Transform canvas = Canvas().transform;
        FactoryController factory = (FactoryController)Root("Factory", typeof(FactoryController));
        FactoryPart<FactoryTopController>(canvas, "Top");

        DevelopController develop = FactoryPart<DevelopController>(canvas, "GunDevelopMain");
        develop.slotHolder = FactoryNode(develop.transform, "SlotHolder");
        factory.goDevelop = develop.gameObject;
        factory.goDevelopSlotHolder = develop.slotHolder.gameObject;

        DevelopEquipmentController equipDevelop = FactoryPart<DevelopEquipmentController>(canvas, "EquipmentDevelopMain");
        equipDevelop.slotHolder = FactoryNode(equipDevelop.transform, "SlotHolder");
        factory.goEquipmentDevelop1 = equipDevelop.gameObject;
        factory.goEquipmentDevelopSlotHolder = equipDevelop.slotHolder.gameObject;

        FactoryResourceController resource = FactoryPart<FactoryResourceController>(canvas, "SetResource");
        resource.manNums = new Text[3];
        resource.ammoNums = new Text[3];
        resource.mreNums = new Text[3];
        resource.partsNums = new Text[3];
        resource.sPMPNums = new Text[4];
        resource.sPAmmoNums = new Text[4];
        resource.sPMreNums = new Text[4];
        resource.sPPartsNums = new Text[4];
        resource.listAddImage = FactoryImages(resource.transform, "Add", 12);
        resource.listReduceImage = FactoryImages(resource.transform, "Reduce", 12);
        resource.listSelectFrame = FactoryImages(resource.transform, "Frame", 12);
        resource.listBackground = FactoryImages(resource.transform, "Background", 4);

        // The build log: its page (DevelopLog) opens over the panels; the four filter toggles; the scroll view's content
        // holds a holder per entry and tells of its moves (OnListMove).
        FactoryDevelopLogController log = FactoryPart<FactoryDevelopLogController>(canvas, "DevelopLogMain");
        log.transDevelopLog = FactoryNode(log.transform, "DevelopLog");
        log.toggleGroupController = FactoryPart<CommonToggleGroupController>(log.transDevelopLog, "Filter");
        for (int i = 1; i <= 4; i++) FactoryPart<ExToggle>(log.toggleGroupController.transform, "Toggle" + i);
        ScrollRect logScroll = FactoryPart<ScrollRect>(log.transDevelopLog, "Scroll");
        log.transSlotParent = FactoryNode(logScroll.transform, "Items");
        logScroll.content = (RectTransform)log.transSlotParent;
        logScroll.onValueChanged.AddListener(position => log.OnListMove());
        log.transDevelopLog.gameObject.SetActive(false);

        // The character list the retire, feed and dummy-link panels open: its scroll view's content holds a holder per
        // character and tells of its moves (OnListMove). It waits closed.
        CommonCharacterListController characters = FactoryPart<CommonCharacterListController>(canvas, "CharacterList");
        ScrollRect characterScroll = characters.gameObject.AddComponent<ScrollRect>();
        characters.transformItems = FactoryNode(characters.transform, "Items");
        characterScroll.content = (RectTransform)characters.transformItems;
        characterScroll.onValueChanged.AddListener(position => characters.OnListMove());
        characters.gameObject.SetActive(false);

        RetireController retire = FactoryPart<RetireController>(canvas, "Retire");
        retire.itemHolder = FactoryNode(retire.transform, "ItemHolder");
        retire.characterListController = characters;
        factory.goRetire = retire.gameObject;

        FeedController feed = FactoryPart<FeedController>(canvas, "Feed");
        feed.mainGunItem = FactoryPart<CommonCharacterLabelControler>(feed.transform, "MainGun");
        feed.itemHolder = FactoryNode(feed.transform, "ItemHolder");
        feed.characterListController = characters;
        factory.goFeed = feed.gameObject;

        // Dummy-link: the main character, three slots for the characters linked into it, five figures.
        CombineController combine = FactoryPart<CombineController>(canvas, "Combine");
        combine.mainGunItem = FactoryPart<CommonCharacterLabelControler>(combine.transform, "MainGun");
        combine.arrItem = new CombineGunItemController[3];
        for (int i = 0; i < 3; i++) combine.arrItem[i] = FactoryPart<CombineGunItemController>(combine.transform, "Item" + (i + 1));
        combine.SpineGrounp = new Transform[5];
        combine.SpineAnimeGrounp = new TweenScale[5];
        combine.characterListController = characters;
        factory.goConbine = combine.gameObject;

        // The equipment list the equipment retire panel opens, where the code looks for it (Canvas/EquipmentList), like
        // the character list.
        CommonEquipmentListController equips = FactoryPart<CommonEquipmentListController>(canvas, "EquipmentList");
        ScrollRect equipScroll = equips.gameObject.AddComponent<ScrollRect>();
        equips.transformItems = FactoryNode(equips.transform, "Items");
        equipScroll.content = (RectTransform)equips.transformItems;
        equipScroll.onValueChanged.AddListener(position => equips.OnListMove());
        equips.gameObject.SetActive(false);

        FactoryEquipmentRetireController equipRetire = FactoryPart<FactoryEquipmentRetireController>(canvas, "EquipmentRetire");
        equipRetire.itemHolder = FactoryNode(equipRetire.transform, "ItemHolder");
        equipRetire.equipmentListController = equips;
        equipRetire.prefabEquipItem = Resources.Load<GameObject>("UGUIPrefabs/Factory/SmallEquipItem");
        factory.goEquipmentRetire = equipRetire.gameObject;
    }

    static void Prefabs_Factory()
    {
        EngineHost.RegisterPrefab("FactorySlotUnlocked", go =>
        {
            DevelopUnlockedSlotController slot = go.AddComponent<DevelopUnlockedSlotController>();
            slot.developItemIOP = FactoryDevelopItem(go.transform.Find("ItemIOP"));
            slot.developItem16 = FactoryDevelopItem(go.transform.Find("Item16"));
            EngineHost.KeepEmpty(slot, "developController", "developEquipmentController");
        });
        EngineHost.RegisterPrefab("DevelopLogHolder", go => EngineHost.KeepEmpty(go.AddComponent<FactoryDevelopLogListLabelHolderController>(), "currentLabel"));
        EngineHost.RegisterPrefab("CharacterListLabelHolder", go => EngineHost.KeepEmpty(go.AddComponent<CommonCharacterListLabelHolderController>(), "parentController", "currentLabel"));
        EngineHost.RegisterPrefab("CharacterListLabel", go => EngineHost.KeepEmpty(go.AddComponent<CommonCharacterListLabelControler>(), "parentController"));
        EngineHost.RegisterPrefab("SmallGunItem", go =>
        {
            FactorySmallGunItemController item = go.AddComponent<FactorySmallGunItemController>();
            item.arrGoRank = new GameObject[4];
            EngineHost.KeepEmpty(item, "retireController");
        });
        EngineHost.RegisterPrefab("SmallEquipItem", go =>
        {
            // The rank marks are off until Init lights as many as the rank.
            FactorySmallEquipItemController item = go.AddComponent<FactorySmallEquipItemController>();
            item.arrGoRank = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                item.arrGoRank[i] = go.transform.Find("Rank" + (i + 1)).gameObject;
                item.arrGoRank[i].SetActive(false);
            }
            EngineHost.KeepEmpty(item, "retireController");
        });
        EngineHost.RegisterPrefab("EquipmentListLabelHolder", go => EngineHost.KeepEmpty(go.AddComponent<CommonEquipmentListLabelHolderController>(), "parentController", "currentLabel"));
        // The enhancement level's text sits in its frame, which the label hides at level 0.
        EngineHost.RegisterPrefab("EquipmentListLabel", go => go.AddComponent<CommonEquipmentListLabelController>().textLevel = go.transform.Find("LevelFrame/textLevel").gameObject.AddComponent<Text>());
        EngineHost.RegisterPrefab("GetNewGun", go => go.AddComponent<CommonGetNewGunController>().spriteStar = new Image[5]);
    }

    static DevelopItemController FactoryDevelopItem(Transform t)
    {
        return t.gameObject.AddComponent<DevelopItemController>();
    }

    static T FactoryPart<T>(Transform parent, string name) where T : Component
    {
        return FactoryNode(parent, name).gameObject.AddComponent<T>();
    }

    static Transform FactoryNode(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.transform;
    }

    static List<Image> FactoryImages(Transform parent, string name, int count)
    {
        List<Image> list = new List<Image>();
        for (int i = 0; i < count; i++) list.Add(FactoryPart<Image>(parent, name + i));
        return list;
    }
}
