// The scenes Formation and StoreRoom as the editor saved them: the objects their controllers are joined to,
// the sizes of the sprite and label arrays their code indexes, and the prefabs these screens make, with their arrays and
// their wired events.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Scene_Formation()
    {
        GameObject canvas = Canvas();
        Camera();
        FormationEquipSlotButtonController slot = Prefab<FormationEquipSlotButtonController>("UGUIPrefabs/Formation/EquipSlotButton");
        TileSettingPrefab();

        FormationController formation = (FormationController)Root("Formation", typeof(FormationController));
        formation.goFormation = Child(formation.gameObject, "goFormation");
        formation.arrCharacterLabel = new FormationCharacterLabelController[5];
        formation.arrEquipInfo = new FormationShowEquipInfoController[5];
        for (int i = 0; i < 5; i++)
        {
            FormationCharacterLabelController label = Child<FormationCharacterLabelController>(formation.goFormation, "Label" + (i + 1));
            CharacterLabelArt(label);
            label.arrSpriteStatus = new Sprite[4];
            label.arrGunEquipRank = new Image[3];
            Child(label.gameObject, "Interaction").AddComponent<FormationCharacterLabelInteractionController>().id = i + 1;
            formation.arrCharacterLabel[i] = label;
            formation.arrEquipInfo[i] = Child(label.gameObject, "EquipInfo").AddComponent<FormationShowEquipInfoController>();
            formation.arrEquipInfo[i].prefabSlot = slot.gameObject;
        }
        formation.commonToggleGruopController = formation.transform.Find("Formation/Left/Scroller/Team").gameObject.AddComponent<CommonToggleGroupController>();

        // The character list waits hidden; the equipment list is found on the canvas by name, so it is there, not yet
        // asked for anything.
        GameObject characters = Child(formation.gameObject, "listController");
        formation.listController = CharacterList(characters);
        characters.SetActive(false);
        CommonEquipmentListController equipment = EquipmentList(Child(canvas, "EquipmentList"));
        equipment.listType = EquipListType.Store;
        equipment.panelController = Child(equipment.gameObject, "ChangePanel").AddComponent<CommonEquipmentListChangePanelController>();
        equipment.panelController.leftLabel = Made(Prefab<CommonEquipmentListLabelController>("UGUIPrefabs/Common/EquipmentListLabel"), equipment.panelController.transform);
        equipment.panelController.rightLabel = Made(Prefab<CommonEquipmentListLabelController>("UGUIPrefabs/Common/EquipmentListLabel"), equipment.panelController.transform);
        equipment.panelController.gameObject.SetActive(false);
        // The first entry, "take off", as the list makes it.
        equipment.emptyLabelController = Made(Prefab<CommonEquipmentListLabelController>("UGUIPrefabs/Common/EquipmentListLabelEmpty"), equipment.transformItems);
        equipment.emptyLabelController.parentController = equipment;
    }

    static void Scene_StoreRoom()
    {
        Canvas();
        StoreRoomController store = (StoreRoomController)Root("StoreRoom", typeof(StoreRoomController));
        // Each tab shows one of two pictures: chosen or not.
        store.CharacterSprites = new Sprite[2];
        store.EquipSprites = new Sprite[2];
        store.PropSprites = new Sprite[2];
    }

    // The prefabs these screens make: an equipment slot's button (its tap wired); a character's detail screen
    // (FormationCharacterStatusController: its card sprites, the oath button and background with one of two pictures each,
    // bonded or not, rank stars and the three equipment slots).
    static void Prefabs_Formation()
    {
        EngineHost.RegisterPrefab("UGUIPrefabs/Formation/EquipSlotButton", go =>
        {
            FormationEquipSlotButtonController slot = go.AddComponent<FormationEquipSlotButtonController>();
            go.GetComponent<Button>().onClick.AddPersistentListener(slot, "OnClickSlot");
        });
        EngineHost.RegisterPrefab("GunState", go =>
        {
            FormationCharacterStatusController state = go.AddComponent<FormationCharacterStatusController>();
            state.arrSpriteType = new Sprite[8];
            state.arrSpriteNumber = new Sprite[4];
            Part<CommonPicController>(go, "buttonBond").arrPic = new Sprite[2];
            Part<CommonPicController>(go, "background").arrPic = new Sprite[2];
            state.imageStar = Parts(go, "Stars/Star", 6);
            state.arrEquipLabel = new FormationEquipLabelController[3];
            for (int i = 0; i < 3; i++)
            {
                FormationEquipLabelController slot = Part<FormationEquipLabelController>(go, "goEquipment/Slot" + (i + 1));
                slot.SlotID = i + 1;
                slot.arrCategorySprite = new Sprite[3];
                slot.prefabsEquipListLabel = Prefab<CommonEquipmentListLabelController>("UGUIPrefabs/Common/EquipmentListLabel").gameObject;
                state.arrEquipLabel[i] = slot;
            }
        });
    }

    // The grid screen (FormationSettingController): nine tiles and their buff displays, each with the 3x3 preview of a
    // character's buff cells. Set on the prefab after it is wired, at the first visit, not as a registered setup: the tile
    // and display it holds stand in for prefabs of their own and so live in each copy of the screen; the display's tile,
    // dropped after wiring, still answers its Start (no character) where a reference never set would throw.
    static void TileSettingPrefab()
    {
        FormationSettingController setting = Prefab<FormationSettingController>("UGUIPrefabs/Formation/TileSetting");
        if (!setUp.Add(setting)) return;
        // The nine cells of a 3x3 preview (TilePrefabController).
        Parts(setting.tilePrefabController.gameObject, "Cell", 9);
        FormationTileController tile = setting.prefabTile.GetComponent<FormationTileController>();
        Unset(tile.spine);
        Unset(tile.effectedHud);
        Unset(tile.currentHud);
        Parts(Part(tile.gameObject, "TileGridLayout"), "Cell", 9);
        FormationTileHUDController hud = setting.prefabHUD.GetComponent<FormationTileHUDController>();
        Unset(hud.parentController);
        hud.arrGoEffect = Parts(hud.gameObject, "Effect", 8);
        hud.arrGoCurrent = Parts(hud.gameObject, "Current", 8);
        hud.arrSpriteGunType = new Sprite[9];
    }

    // The prefabs met already (they keep what was set up on them across scene loads).
    static readonly System.Collections.Generic.HashSet<Object> setUp = new System.Collections.Generic.HashSet<Object>();

    // An instance of a prefab saved in the scene under parent.
    static T Made<T>(T prefab, Transform parent) where T : Component
    {
        T made = Object.Instantiate(prefab);
        made.transform.SetParent(parent, false);
        return made;
    }
}
