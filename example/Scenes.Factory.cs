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
