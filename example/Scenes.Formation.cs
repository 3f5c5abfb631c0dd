// The scenes Formation and StoreRoom (JOBS D) as the editor saved them: the objects their controllers are joined to,
// the sizes of the sprite and label arrays their code indexes, and the prefabs these screens make, with their arrays and
// their wired events.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Scene_Formation()
    {
        GameObject canvas = Canvas();
        Camera();
        GunStatePrefab();
        FormationEquipSlotButtonController slot = Prefab<FormationEquipSlotButtonController>("UGUIPrefabs/Formation/EquipSlotButton");
        if (First(slot)) slot.GetComponent<Button>().onClick.AddPersistentListener(slot, "OnClickSlot");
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
        GunStatePrefab();
        StoreRoomController store = (StoreRoomController)Root("StoreRoom", typeof(StoreRoomController));
        // Each tab shows one of two pictures: chosen or not.
        store.CharacterSprites = new Sprite[2];
        store.EquipSprites = new Sprite[2];
        store.PropSprites = new Sprite[2];
    }

    // A character's detail screen (FormationCharacterStatusController): its card sprites, rank stars and the three
    // equipment slots.
    static void GunStatePrefab()
    {
        FormationCharacterStatusController state = Prefab<FormationCharacterStatusController>("GunState");
        if (!First(state)) return;
        state.arrSpriteType = new Sprite[8];
        state.arrSpriteNumber = new Sprite[4];
        // The oath button and the background each show one of two pictures: bonded or not.
        state.buttonBond.GetComponent<CommonPicController>().arrPic = new Sprite[2];
        Part(state.gameObject, "background").GetComponent<CommonPicController>().arrPic = new Sprite[2];
        state.imageStar = new GameObject[6];
        for (int i = 0; i < 6; i++) state.imageStar[i] = Part(state.gameObject, "Stars/Star" + (i + 1));
        state.arrEquipLabel = new FormationEquipLabelController[3];
        for (int i = 0; i < 3; i++)
        {
            FormationEquipLabelController slot = Part(state.goEquipment, "Slot" + (i + 1)).GetComponent<FormationEquipLabelController>();
            slot.SlotID = i + 1;
            slot.arrCategorySprite = new Sprite[3];
            slot.prefabsEquipListLabel = Prefab<CommonEquipmentListLabelController>("UGUIPrefabs/Common/EquipmentListLabel").gameObject;
            state.arrEquipLabel[i] = slot;
        }
    }

    // The grid screen (FormationSettingController): nine tiles and their buff displays, each with the 3x3 preview of a
    // character's buff cells.
    static void TileSettingPrefab()
    {
        FormationSettingController setting = Prefab<FormationSettingController>("UGUIPrefabs/Formation/TileSetting");
        if (!First(setting)) return;
        Cells(setting.tilePrefabController.gameObject);
        FormationTileController tile = setting.prefabTile.GetComponent<FormationTileController>();
        Unset(tile.spine);
        Unset(tile.effectedHud);
        Unset(tile.currentHud);
        Cells(Part(tile.gameObject, "TileGridLayout"));
        FormationTileHUDController hud = setting.prefabHUD.GetComponent<FormationTileHUDController>();
        Unset(hud.parentController);
        hud.arrGoEffect = new GameObject[8];
        hud.arrGoCurrent = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            hud.arrGoEffect[i] = Part(hud.gameObject, "Effect" + (i + 1));
            hud.arrGoCurrent[i] = Part(hud.gameObject, "Current" + (i + 1));
        }
        hud.arrSpriteGunType = new Sprite[9];
    }

    // The nine cells of a 3x3 preview (TilePrefabController).
    static void Cells(GameObject grid)
    {
        for (int i = 1; i <= 9; i++) Part(grid, "Cell" + i);
    }

    static readonly HashSet<Object> setUp = new HashSet<Object>();

    // Whether the prefab is met for the first time (it keeps what was set up on it across scene loads).
    static bool First(Component prefab)
    {
        return setUp.Add(prefab);
    }

    // An instance of a prefab saved in the scene under parent.
    static T Made<T>(T prefab, Transform parent) where T : Component
    {
        T made = Object.Instantiate(prefab);
        made.transform.SetParent(parent, false);
        return made;
    }
}
