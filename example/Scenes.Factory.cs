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
        GameObject canvas = Canvas();
        FactoryController factory = (FactoryController)Root("Factory", typeof(FactoryController));
        ResourceCounters(Child<FactoryTopController>(canvas, "Top"));

        DevelopController develop = Child<DevelopController>(canvas, "GunDevelopMain");
        develop.slotHolder = Child(develop.gameObject, "SlotHolder").transform;
        factory.goDevelop = develop.gameObject;
        factory.goDevelopSlotHolder = develop.slotHolder.gameObject;

        DevelopEquipmentController equipDevelop = Child<DevelopEquipmentController>(canvas, "EquipmentDevelopMain");
        equipDevelop.slotHolder = Child(equipDevelop.gameObject, "SlotHolder").transform;
        factory.goEquipmentDevelop1 = equipDevelop.gameObject;
        factory.goEquipmentDevelopSlotHolder = equipDevelop.slotHolder.gameObject;

        FactoryResourceController resource = Child<FactoryResourceController>(canvas, "SetResource");
        resource.manNums = new Text[3];
        resource.ammoNums = new Text[3];
        resource.mreNums = new Text[3];
        resource.partsNums = new Text[3];
        resource.sPMPNums = new Text[4];
        resource.sPAmmoNums = new Text[4];
        resource.sPMreNums = new Text[4];
        resource.sPPartsNums = new Text[4];
        resource.listAddImage = FactoryImages(resource.gameObject, "Add", 12);
        resource.listReduceImage = FactoryImages(resource.gameObject, "Reduce", 12);
        resource.listSelectFrame = FactoryImages(resource.gameObject, "Frame", 12);
        resource.listBackground = FactoryImages(resource.gameObject, "Background", 4);

        // The build log: its page (DevelopLog) opens over the panels; the four filter toggles; the scroll view's content
        // holds a holder per entry and tells of its moves (OnListMove).
        FactoryDevelopLogController log = Child<FactoryDevelopLogController>(canvas, "DevelopLogMain");
        log.transDevelopLog = Child(log.gameObject, "DevelopLog").transform;
        log.toggleGroupController = Child<CommonToggleGroupController>(log.transDevelopLog.gameObject, "Filter");
        for (int i = 1; i <= 4; i++) Child<ExToggle>(log.toggleGroupController.gameObject, "Toggle" + i);
        ScrollRect logScroll = Child<ScrollRect>(log.transDevelopLog.gameObject, "Scroll");
        log.transSlotParent = Child(logScroll.gameObject, "Items").transform;
        logScroll.content = (RectTransform)log.transSlotParent;
        logScroll.onValueChanged.AddListener(position => log.OnListMove());
        log.transDevelopLog.gameObject.SetActive(false);

        // The character list the retire, feed and dummy-link panels open: its scroll view's content holds a holder per
        // character and tells of its moves (OnListMove). It waits closed.
        CommonCharacterListController characters = CharacterList(Child(canvas, "CharacterList"), "Items");
        characters.gameObject.SetActive(false);

        RetireController retire = Child<RetireController>(canvas, "Retire");
        retire.itemHolder = Child(retire.gameObject, "ItemHolder").transform;
        retire.characterListController = characters;
        factory.goRetire = retire.gameObject;

        FeedController feed = Child<FeedController>(canvas, "Feed");
        feed.mainGunItem = Child<CommonCharacterLabelControler>(feed.gameObject, "MainGun");
        feed.itemHolder = Child(feed.gameObject, "ItemHolder").transform;
        feed.characterListController = characters;
        factory.goFeed = feed.gameObject;

        // Dummy-link: the main character, three slots for the characters linked into it, five figures.
        CombineController combine = Child<CombineController>(canvas, "Combine");
        combine.mainGunItem = Child<CommonCharacterLabelControler>(combine.gameObject, "MainGun");
        combine.arrItem = new CombineGunItemController[3];
        for (int i = 0; i < 3; i++) combine.arrItem[i] = Child<CombineGunItemController>(combine.gameObject, "Item" + (i + 1));
        combine.SpineGrounp = new Transform[5];
        combine.SpineAnimeGrounp = new TweenScale[5];
        combine.characterListController = characters;
        factory.goConbine = combine.gameObject;

        // The equipment list the equipment retire panel opens, where the code looks for it (Canvas/EquipmentList), like
        // the character list.
        CommonEquipmentListController equips = EquipmentList(Child(canvas, "EquipmentList"), "Items");
        equips.gameObject.SetActive(false);

        FactoryEquipmentRetireController equipRetire = Child<FactoryEquipmentRetireController>(canvas, "EquipmentRetire");
        equipRetire.itemHolder = Child(equipRetire.gameObject, "ItemHolder").transform;
        equipRetire.equipmentListController = equips;
        equipRetire.prefabEquipItem = Resources.Load<GameObject>("UGUIPrefabs/Factory/SmallEquipItem");
        factory.goEquipmentRetire = equipRetire.gameObject;
    }

    static void Prefabs_Factory()
    {
        EngineHost.RegisterPrefab("FactorySlotUnlocked", go =>
        {
            DevelopUnlockedSlotController slot = go.AddComponent<DevelopUnlockedSlotController>();
            slot.developItemIOP = Part(go, "ItemIOP").AddComponent<DevelopItemController>();
            slot.developItem16 = Part(go, "Item16").AddComponent<DevelopItemController>();
            EngineHost.KeepEmpty(slot, "developController", "developEquipmentController");
        });
        EngineHost.RegisterPrefab("DevelopLogHolder", go => EngineHost.KeepEmpty(go.AddComponent<FactoryDevelopLogListLabelHolderController>(), "currentLabel"));
        EngineHost.RegisterPrefab("SmallGunItem", go =>
        {
            FactorySmallGunItemController item = go.AddComponent<FactorySmallGunItemController>();
            item.arrGoRank = new GameObject[4];
            EngineHost.KeepEmpty(item, "retireController");
        });
    }

    static List<Image> FactoryImages(GameObject parent, string name, int count)
    {
        List<Image> list = new List<Image>();
        for (int i = 0; i < count; i++) list.Add(Child<Image>(parent, name + i));
        return list;
    }
}
