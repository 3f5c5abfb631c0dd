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
        canvas.transform.position = InFrontOfCamera;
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

    // Where the dorm's canvases render: in front of the camera on its rig.
    static readonly Vector3 InFrontOfCamera = new Vector3(0f, 9.7f, -27f);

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
        // The prize list renders in front of the camera; its scroll view brings its grid back into view and has each row
        // check its place as it moves.
        EngineHost.RegisterPrefab("CommonPrizeListController", go =>
        {
            CommonPrizeListController list = go.AddComponent<CommonPrizeListController>();
            EngineHost.KeepEmpty(list);
            go.transform.position = InFrontOfCamera;
            ScrollRect scroll = Part(go, "GoodListRoot").AddComponent<ScrollRect>();
            scroll.content = (RectTransform)Part(go, "GoodListRoot/Grid").transform;
            scroll.onValueChanged.AddPersistentListener(list, "OnListMove");
        });
        // A prize's window: two effect lines of a width, the second hidden until the first is full; the prize pool's window
        // with the parts it finds by name (the title and item templates it copies into its group).
        EngineHost.RegisterPrefab("GashaponRewardInfo", go =>
        {
            GashaponRewardInfo info = go.AddComponent<GashaponRewardInfo>();
            info.suitEffectText = new Text[2];
            for (int i = 0; i < 2; i++)
            {
                info.suitEffectText[i] = Part(go, "suitEffectText" + i).AddComponent<Text>();
                info.suitEffectText[i].rectTransform.sizeDelta = new Vector2(400f, 30f);
            }
            info.suitEffectText[1].gameObject.SetActive(false);
        });
        EngineHost.RegisterPrefab("GashaponRewardPool", go =>
        {
            go.AddComponent<GashaponRewardPoolController>();
            foreach (string part in new[] { "CloseBtn", "TitleBar", "SubItemCell", "RewardGroup" }) Part(go, part);
        });
        EngineHost.RegisterPrefab("UGUIPrefabs/Common/GashaPrizeListLabelHolder", go => EngineHost.KeepEmpty(go.AddComponent<CommonPrizeListLabelHolderController>()));
        // A furniture label's tap shows the piece or the prize; a prize row's exchange buttons exchange it.
        EngineHost.RegisterPrefab("UGUIPrefabs/Common/FurnitureListLabel", go =>
        {
            CommonFurnitureListLabelController label = go.AddComponent<CommonFurnitureListLabelController>();
            label.RanSprites = new Sprite[4];
            go.GetComponent<Button>().onClick.AddPersistentListener(label, "ShowInfo");
            Part<Button>(go, "Exchange").onClick.AddPersistentListener(label, "OnShowExchange");
            Part<Button>(go, "BlackCardExchange").onClick.AddPersistentListener(label, "OnShowExchange");
        });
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
