// The scene Dorm as the editor saved it: the dorm's canvas (DormUIController and its panels), the room with its boards,
// the camera, and the inspector values of the prefabs the dorm opens.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Scene_Dorm()
    {
        // The camera on its rig, which DormInteractionController moves over the room, tilted down onto the room's middle.
        GameObject rig = new GameObject("CameraRig");
        rig.transform.position = new Vector3(0f, 9.7f, -28f);
        rig.transform.eulerAngles = new Vector3(16f, 0f, 0f);
        GameObject camera = Camera();
        camera.transform.SetParent(rig.transform, false);
        camera.AddComponent<DormCamera>();

        // The canvas renders in front of the camera.
        GameObject canvas = Canvas();
        canvas.transform.position = new Vector3(0f, 9.7f, -27f);
        DormUIController ui = canvas.AddComponent<DormUIController>();
        ui.FuSprites = new Sprite[2];
        ui.GiftSprites = new Sprite[2];
        ui.progresses = new Scrollbar[3];
        ui.rankPointSprites = new Sprite[4];
        Part(canvas, "Home/Roomlist/RoomPrefab").AddComponent<RoomItem>().sprites = new Sprite[2];
        Part(canvas, "BoxPanel/FurnitureList").AddComponent<CommonFurnitureListController>().sortImage = new Image[4];
        Part(canvas, "BoxPanel/GiftList").AddComponent<CommonGiftListController>();
        // The recycle button starts with no piece selected.
        GameObject recycle = new GameObject("FuRecycle");
        recycle.AddComponent<Image>();
        recycle.AddComponent<DormFuRecycle>();
        GameObject area = Part(canvas, "InteractionArea");
        area.AddComponent<Button>();
        area.AddComponent<DormInteractionController>().transCamera = rig.transform;
        Part(area, "LoveItem/emojiObject/Image");
        area.transform.Find("LoveItem").gameObject.AddComponent<ShowGunLoveItem>();

        DormController room = (DormController)Root("Dorm", typeof(DormController));
        room.matPrefabFloorBG = new Material(Shader.Find("Unlit/Texture"));
        room.matPrefabWallBG = new Material(Shader.Find("Unlit/Texture"));
        GameObject dorm = room.gameObject;
        // The room (10 x 10 units) lies before the camera, centred on it.
        Part(dorm, "Boards").transform.position = new Vector3(-5f, 0f, 0f);
        room.highlightPrefab = Prefab<DormBoardHighlightGrid>("DormBoardHighlightGrid");
        Board(dorm, "Boards/MainBoard", 10f, 10f, DormFurnitureBoardController.BoardAxis.X_Z);
        Board(dorm, "Boards/WallBoard", 10f, 4f, DormFurnitureBoardController.BoardAxis.X_Y);
        Board(dorm, "Boards/CarpetBoard", 10f, 10f, DormFurnitureBoardController.BoardAxis.X_Z);

        // The lists make their rows from label prefabs (the lists keep no row of their own).
        LabelList(Part(canvas, "BoxPanel/FurnitureList/ItemPanel"), "UGUIPrefabs/Common/FurnitureListLabel");
        LabelList(Part(canvas, "BoxPanel/GiftList/ItemPanel"), "UGUIPrefabs/Common/GiftListLabel");
    }

    // The prefabs the dorm opens: the room's cell highlight and furniture templates, whose scripts the code fills; the
    // prize list window and its rows' holders, which start without a label; the labels with their saved arrays (their
    // rank sprites).
    static void Prefabs_Dorm()
    {
        EngineHost.RegisterPrefab("DormBoardHighlightGrid", go => EngineHost.KeepEmpty(go.AddComponent<DormBoardHighlightGrid>()));
        foreach (string name in new[] { "FurnitureTemplate", "FloorDecoTemplate", "WallDecoTemplate" })
        {
            EngineHost.RegisterPrefab(name, go => EngineHost.KeepEmpty(go.AddComponent<DormFurnitureController>()));
        }
        EngineHost.RegisterPrefab("CommonPrizeListController", go => EngineHost.KeepEmpty(go.AddComponent<CommonPrizeListController>()));
        EngineHost.RegisterPrefab("UGUIPrefabs/Common/GashaPrizeListLabelHolder", go => EngineHost.KeepEmpty(go.AddComponent<CommonPrizeListLabelHolderController>()));
        EngineHost.RegisterPrefab("UGUIPrefabs/Common/FurnitureListLabel", go => go.AddComponent<CommonFurnitureListLabelController>().RanSprites = new Sprite[4]);
        EngineHost.RegisterPrefab("UGUIPrefabs/Common/GiftListLabel", go => go.AddComponent<CommonGiftListLabelController>().RanSprites = new Sprite[4]);
        EngineHost.RegisterPrefab("UGUIPrefabs/Common/ShowSellFuInfo", go => go.AddComponent<ShowSellFuInfo>().rankSprite = new Sprite[4]);
    }

    static void Board(GameObject dorm, string path, float width, float height, DormFurnitureBoardController.BoardAxis axis)
    {
        DormFurnitureBoardController board = Part(dorm, path).AddComponent<DormFurnitureBoardController>();
        board.width = width;
        board.height = height;
        board.axis = axis;
    }
}
