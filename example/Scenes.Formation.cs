// The scenes Formation and StoreRoom (JOBS D) as the editor saved them: the objects their controllers are joined to,
// the sizes of the sprite and label arrays their code indexes, and the prefabs these screens make, with their arrays.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Scene_Formation()
    {
        Canvas();
        CharacterListPrefabs();
        Prefab<CommonTeamLabelController>("UGUIPrefabs/Common/TeamLabel").arrSprite = new Sprite[3];

        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        FormationController formation = (FormationController)Root("Formation", typeof(FormationController));
        formation.goFormation = Child(formation.gameObject, "goFormation");
        formation.arrCharacterLabel = new FormationCharacterLabelController[5];
        formation.arrEquipInfo = new FormationShowEquipInfoController[5];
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
        }
        formation.commonToggleGruopController = formation.transform.Find("Formation/Left/Scroller/Team").gameObject.AddComponent<CommonToggleGroupController>();
        formation.listController = CharacterList(formation.gameObject);
        TileSettingPrefab();
    }

    // The grid screen (FormationSettingController): nine tiles and their buff displays, each with the 3x3 preview of a
    // character's buff cells.
    static void TileSettingPrefab()
    {
        FormationSettingController setting = Prefab<FormationSettingController>("UGUIPrefabs/Formation/TileSetting");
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
        scroll.onValueChanged.AddListener(v => list.OnListMove());
        go.SetActive(false);
        return list;
    }

    static void CharacterListPrefabs()
    {
        foreach (string path in new[] { "UGUIPrefabs/Common/CharacterListLabel", "UGUIPrefabs/Common/CharacterListLabelEmpty" })
        {
            CommonCharacterListLabelControler label = Prefab<CommonCharacterListLabelControler>(path);
            CharacterLabelArrays(label);
            label.arrSpriteStatus = new Sprite[5];
            label.arrSpriteTeam = new Sprite[8];
            label.arrSpriteTeamLeader = new Sprite[8];
            Unset(label.parentController);
        }
        CommonCharacterListLabelHolderController holder = Prefab<CommonCharacterListLabelHolderController>("UGUIPrefabs/Common/CharacterListLabelHolder");
        Unset(holder.parentController);
        Unset(holder.currentLabel);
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

    // A reference the game sets at run time, empty in the saved prefab: the blank stand-in made for it goes.
    static void Unset(Component c)
    {
        Object.DestroyImmediate(c.gameObject);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
