// The scenes Formation and StoreRoom (JOBS D) as the editor saved them: the objects their controllers are joined to,
// the sizes of the sprite and label arrays their code indexes, and the prefabs these screens make, with their arrays.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Scene_Formation()
    {
        GameObject canvas = Canvas();
        CharacterListPrefabs();
        CommonTeamLabelController teamLabel = Prefab<CommonTeamLabelController>("UGUIPrefabs/Common/TeamLabel");
        if (First(teamLabel)) teamLabel.arrSprite = new Sprite[3];

        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        FormationController formation = (FormationController)Root("Formation", typeof(FormationController));
        formation.goFormation = Child(formation.gameObject, "goFormation");
        formation.arrCharacterLabel = new FormationCharacterLabelController[5];
        formation.arrEquipInfo = new FormationShowEquipInfoController[5];
        FormationEquipSlotButtonController slot = Prefab<FormationEquipSlotButtonController>("UGUIPrefabs/Formation/EquipSlotButton");
        if (First(slot)) slot.GetComponent<Button>().onClick.AddPersistentListener(slot, "OnClickSlot");
        for (int i = 0; i < 5; i++)
        {
            FormationCharacterLabelController label = Child(formation.goFormation, "Label" + (i + 1)).AddComponent<FormationCharacterLabelController>();
            CharacterLabelArrays(label);
            label.arrSpriteStatus = new Sprite[4];
            label.arrGunEquipRank = new Image[3];
            FormationCharacterLabelInteractionController tap = Child(label.gameObject, "Interaction").AddComponent<FormationCharacterLabelInteractionController>();
            tap.id = i + 1;
            formation.arrCharacterLabel[i] = label;
            formation.arrEquipInfo[i] = Child(label.gameObject, "EquipInfo").AddComponent<FormationShowEquipInfoController>();
            formation.arrEquipInfo[i].prefabSlot = slot.gameObject;
        }
        formation.commonToggleGruopController = formation.transform.Find("Formation/Left/Scroller/Team").gameObject.AddComponent<CommonToggleGroupController>();
        formation.listController = CharacterList(formation.gameObject);
        TileSettingPrefab();
        EquipmentList(canvas);
        GunStatePrefab();
        IconTemplate();
    }

    // The icon of an item, equipment or character (CommonIconController): one background per rank.
    static void IconTemplate()
    {
        CommonIconController icon = ((GameObject)Resources.Load("IconTemplate")).GetComponent<CommonIconController>();
        if (First(icon)) icon.spriteRankBG = new Sprite[7];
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

    // The equipment list (CommonEquipmentListController) on the canvas, where the code looks for it first: its scroll view
    // moves the holders into view; a holder's button picks its equipment. It waits, not yet asked for anything.
    static void EquipmentList(GameObject canvas)
    {
        GameObject go = Child(canvas, "EquipmentList");
        ScrollRect scroll = go.AddComponent<ScrollRect>();
        CommonEquipmentListController list = go.AddComponent<CommonEquipmentListController>();
        list.listType = EquipListType.Store;
        list.transformItems = Child(go, "transformItems").transform;
        list.arrSpriteOrderIcon = new Sprite[6];
        list.arrSpriteFilterIcon = new Sprite[15];
        list.arrGoCategory = new GameObject[0];
        scroll.content = (RectTransform)list.transformItems;
        scroll.onValueChanged.AddPersistentListener(list, "OnListMove");
        foreach (string path in new[] { "UGUIPrefabs/Common/EquipmentListLabel", "UGUIPrefabs/Common/EquipmentListLabelEmpty" })
        {
            CommonEquipmentListLabelController label = Prefab<CommonEquipmentListLabelController>(path);
            if (!First(label)) continue;
            Unset(label.parentController);
            label.arrImageType = new Sprite[14];
            label.arrImageRankBackground = new Sprite[5];
            // The enhancement level sits in its frame, which the label hides at level 0.
            Unset(label.textLevel);
            label.textLevel = Part(label.gameObject, "LevelFrame/textLevel").GetComponent<Text>();
            label.GetComponent<Button>().onClick.AddPersistentListener(label, "OnPointerClick");
        }
        CommonEquipmentListLabelHolderController holder = Prefab<CommonEquipmentListLabelHolderController>("UGUIPrefabs/Common/EquipmentListLabelHolder");
        if (First(holder))
        {
            Unset(holder.parentController);
            Unset(holder.currentLabel);
            holder.GetComponent<Button>().onClick.AddPersistentListener(holder, "OnClick");
        }
        list.panelController = Child(go, "ChangePanel").AddComponent<CommonEquipmentListChangePanelController>();
        list.panelController.leftLabel = Object.Instantiate(Prefab<CommonEquipmentListLabelController>("UGUIPrefabs/Common/EquipmentListLabel"));
        list.panelController.rightLabel = Object.Instantiate(Prefab<CommonEquipmentListLabelController>("UGUIPrefabs/Common/EquipmentListLabel"));
        list.panelController.leftLabel.transform.SetParent(list.panelController.transform, false);
        list.panelController.rightLabel.transform.SetParent(list.panelController.transform, false);
        list.panelController.gameObject.SetActive(false);
        // The first entry, "take off", as the list makes it.
        list.emptyLabelController = Object.Instantiate(Prefab<CommonEquipmentListLabelController>("UGUIPrefabs/Common/EquipmentListLabelEmpty"));
        list.emptyLabelController.transform.SetParent(list.transformItems, false);
        list.emptyLabelController.parentController = list;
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

    // The part of a prefab or layout at the path, as saved in it.
    static GameObject Part(GameObject go, string path)
    {
        return go.transform.Find(path).gameObject;
    }

    // The character list (CommonCharacterListController) under a screen: its scroll view moves the holders into view.
    static CommonCharacterListController CharacterList(GameObject parent)
    {
        GameObject go = Child(parent, "listController");
        ScrollRect scroll = go.AddComponent<ScrollRect>();
        CommonCharacterListController list = go.AddComponent<CommonCharacterListController>();
        list.transformItems = Child(go, "transformItems").transform;
        list.arrSpriteFilterIcon = new Sprite[9];
        scroll.content = (RectTransform)list.transformItems;
        scroll.onValueChanged.AddPersistentListener(list, "OnListMove");
        go.SetActive(false);
        return list;
    }

    static void CharacterListPrefabs()
    {
        foreach (string path in new[] { "UGUIPrefabs/Common/CharacterListLabel", "UGUIPrefabs/Common/CharacterListLabelEmpty" })
        {
            CommonCharacterListLabelControler label = Prefab<CommonCharacterListLabelControler>(path);
            if (!First(label)) continue;
            CharacterLabelArrays(label);
            label.arrSpriteStatus = new Sprite[5];
            label.arrSpriteTeam = new Sprite[8];
            label.arrSpriteTeamLeader = new Sprite[8];
            Unset(label.parentController);
        }
        CommonCharacterListLabelHolderController holder = Prefab<CommonCharacterListLabelHolderController>("UGUIPrefabs/Common/CharacterListLabelHolder");
        if (!First(holder)) return;
        Unset(holder.parentController);
        Unset(holder.currentLabel);
        holder.GetComponent<Button>().onClick.AddPersistentListener(holder, "OnClick");
    }

    // A character card's sprites: the dummy-link badges 2-5, the frames of ranks 4-6, one icon per gun type.
    static void CharacterLabelArrays(CommonCharacterLabelControler label)
    {
        label.arrSpriteNumber = new Sprite[4];
        label.arrSpriteHighRankFrame = new Sprite[3];
        label.arrSpriteType = new Sprite[8];
    }

    // The prefab at a resource path, as the game loads it, with its component T.
    static T Prefab<T>(string path) where T : Component
    {
        return ((GameObject)ResManager.GetObjectByPath(path)).GetComponent<T>();
    }

    static readonly System.Collections.Generic.HashSet<Object> setUp = new System.Collections.Generic.HashSet<Object>();

    // Whether the prefab is met for the first time (it keeps what was set up on it across scene loads).
    static bool First(Component prefab)
    {
        return setUp.Add(prefab);
    }

    // A reference the game sets at run time, empty in the saved prefab: the blank stand-in made for it goes.
    static void Unset(Component c)
    {
        if (c) Object.DestroyImmediate(c.gameObject);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
