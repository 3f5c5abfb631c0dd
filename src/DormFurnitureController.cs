/*
 * Controls one placed dorm furniture piece. Init picks the board by place type and loads the
 * sprite and an optional alpha texture. It also sets the sort order and material, builds
 * interaction points for seats and beds, and places the piece with a disabled trigger collider.
 * Setting posCurrent re-registers the piece in the board's per-cell dictionary and reruns the
 * board's collision pass, which sets PosAvilible and recolors the highlight grid. Through
 * IDormDraggable it gets click and drag callbacks, which keep the piece centered under the pointer
 * cell and drive DormFuRecycle's marker and flashing. AI controllers find and claim interaction
 * slots through RequestOneInteractPosition and SetInteractingAI.
 */
using UnityEngine;
using DG.Tweening;

/**
 * @brief 寝室家具控制类
 */
public partial class DormFurnitureController : MonoBehaviour, IDormDraggable
{
    /// <summary>
    /// Added to the placement of standing pieces; it is 0.2 along z.
    /// </summary>
    private static readonly Vector3 POS_OFFSET = new Vector3(0.0f, 0.0f, 0.2f);
    private const float PICK_HEIGHT = 0f;       //放置时的高度
    /// <summary>
    /// Applied to the sprite's transform, and reused in the collider and interaction-point math so
    /// they match the drawn size.
    /// </summary>
    private const float SCALE_SIZE = 0.45f;      //家具缩放倍数
    /// <summary>
    /// Used as a pair in Init to split a height measured on the image into local y (this factor)
    /// and local z (SIN_ANGLE). The hit test reuses it for y.
    /// </summary>
    private const float COS_ANGLE = 0.97f;
    private const float SIN_ANGLE = 0.225f;

    public Furniture furniture;                                                                 //家具信息

    private DormSortingController sortingController;                                            //排序挂接脚本

    public DormFurnitureBoardController board;                                                  //碰撞板信息
    /// <summary>
    /// Written only through posCurrent, so the board's cell records always follow it.
    /// </summary>
    private BoardVector _posCurrent;                                                            //家具位置
    public Transform[] transInteractPoints;                                                     //多个交互点
    /// <summary>
    /// Parallel to transInteractPoints and interactCount entries long. A null entry marks a free
    /// slot.
    /// </summary>
    public DormAIController[] aiInteracting;                                                    //在跟我交互的ai
    public int interactCount;                                                                   //交互点的个数

    /// <summary>
    /// Null when no matching _Alpha texture loaded. In that case any hit on the collider counts as
    /// draggable.
    /// </summary>
    private Texture2D alphatex;                                                                 //Alpha纹理图
    private GameObject goFurniture;                                                             //自己的立方体
    private Collider dragCollider;                                                              //自己的拖拽碰撞器
    public SpriteRenderer spriteRenderer;                                                       //图片组件
    private Vector3 posPicked;                                                                  //选中后的位置
    private DormBoardHighlightGrid highlight;                                                   //碰撞示意图
    private bool m_isEditOn = false;
    private Material mat;

    private bool posAvilible = true;

    #region 拖拽相关

    bool IDormDraggable.CanDragOnRaycast(RaycastHit hit)
    {
        // 100 pixels per world unit, the same factor as the /100 used in CreateCollider and Init.
        int multilple = 100;
        //计算出点击位置在图片上的坐标（本地坐标转像素坐标）
        Vector3 posOnImage = this.transform.InverseTransformPoint(hit.point) * multilple / SCALE_SIZE;
        if (alphatex == null)
        {
            return true;
        }
        // Local x times 100 over SCALE_SIZE is shifted by the texture width and then halved. Local
        // x 0 on a 256-wide alpha texture gives (0 + 256) / 2 = 128. Pieces that are not standing
        // add the full height before halving, since their pivot is centered.
        int x = (int)(posOnImage.x + alphatex.width) / 2;
        //这里估算出家具z值的变化，暂时还不知道怎么算才能精确
        int y = (int)(posOnImage.y * COS_ANGLE + (furniture.info.placeType != FurniturePlaceType.Stand ? alphatex.height : 0)) / 2;
        NDebug.LogError(string.Format("x:{0},y:{1},Color:{2},\t {3}", x, y, alphatex.GetPixel(x, y), posOnImage), "k");
        // Only pixels with alpha of at least 0.5 start a drag, so clicks on transparent areas are
        // refused.
        return alphatex.GetPixel(x, y).a >= 0.5f;
    }

    void IDormDraggable.OnDragBegin(BoardVector pos)
    {
        DoPick();
        UpdatePickPos(pos);
        // Centers the piece on the pointer cell at once, before any dragging frame.
        CheckAndSetPos(pos);

        //显示指示图片
        DormFuRecycle.instance.Show(this);
        // Show selects this piece and resets any earlier selection. The marker is then hidden for
        // the drag while Twinkle starts the flashing. Show in OnDragEnd brings the marker back at
        // the drop spot.
        DormFuRecycle.instance.Hide();
        DormFuRecycle.instance.Twinkle();
    }

    void IDormDraggable.OnDragging(BoardVector pos)
    {
        // Runs on every drag update; the piece only re-registers when its origin cell changes.
        CheckAndSetPos(pos);
    }

    void IDormDraggable.OnDragEnd(BoardVector pos)
    {
        //显示指示图片
        DormFuRecycle.instance.Show(this);
    }

    void IDormDraggable.OnClick()
    {
        //显示指示图片
        DormFuRecycle.instance.Show(this);
        // A click selects the piece, starts the flash and plays the select sound.
        DormFuRecycle.instance.Twinkle();
        CommonAudioController.PlayUI(AudioUI.UI_DormFurnitureSelect);
    }

    Collider IDormDraggable.GetCollider()
    {
        // Returns a Collider on this object. The box from CreateCollider stays disabled until
        // SwitchEditMode(true).
        return GetComponent<Collider>();
    }

    #endregion

    /// <summary>
    /// 家具位置
    /// </summary>
    public BoardVector posCurrent
    {
        get
        {
            return _posCurrent;
        }

        set
        {
            // Stores the position, removes this id from every cell, and adds it to each cell the
            // footprint covers. A 2 by 1 piece at (3,4) on a 10-wide board is registered in cells
            // 43 and 44.
            _posCurrent = value;
            //碰撞信息数据这里要变化
            RemoveMeFromBoardInfo();
            int[] ids = board.GetPositionIds(new BoardRect(_posCurrent.x, _posCurrent.y, furniture.info.size.x, furniture.info.size.y));
            for (int i = 0; i < ids.Length; i++)
            {
                // Ids with no entry, such as those past the last cell, are skipped.
                if (board.dictBoardInfo.ContainsKey(ids[i]))
                {
                    board.dictBoardInfo[ids[i]].Add(furniture.id, this);
                }
            }
            // Recomputes availability for pieces of this place type, which can recolor their
            // highlight grids.
            board.UpdateCollisonInfo(furniture.info.placeType);

        }

    }
    /// <summary>
    /// 摆放指示图是否可独
    /// </summary>
    public bool PosAvilible
    {
        get
        {
            return posAvilible;
        }

        set
        {
            // Returns early when the value is unchanged, so Highlight, and its first-time
            // creation, is only touched on a real change.
            if (posAvilible == value)
            {
                return;
            }
            posAvilible = value;
            if (value)
            {
                // Light green means free, red means overlapping.
                Highlight.SetColor(new Color32(150, 255, 150, 100));
            }
            else
            {
                Highlight.SetColor(new Color32(255, 0, 0, 198));
            }
        }
    }

    /// <summary>
    /// 碰撞指示图
    /// </summary>
    public DormBoardHighlightGrid Highlight
    {
        get
        {
            // Created on first access from DormController's prefab, under the wall or the floor
            // holder. Every access also resets the rectangle to the current position and size.
            if (highlight == null)
            {
                highlight = Instantiate(DormController.instance.highlightPrefab);
                highlight.gameObject.SetActive(true);
                if (furniture.info.placeType == FurniturePlaceType.Wall)
                {
                    // For wall pieces, rotation is zeroed and SetParent with worldPositionStays
                    // false keeps the local values.
                    highlight.transform.localEulerAngles = Vector3.zero;
                    highlight.transform.SetParent(DormController.instance.highlightWallGridHolder, false);
                }
                else
                {
                    highlight.transform.SetParent(DormController.instance.highlightHolder, false);
                }
                highlight.Init(board);
                highlight.fuController = this;
            }
            highlight.SetRect(new BoardRect(posCurrent.x, posCurrent.y, furniture.info.size.x, furniture.info.size.y));
            return highlight;
        }
    }

    private void RemoveMeFromBoardInfo()
    {
        foreach (var item in board.dictBoardInfo)
        {
            // Scans every cell. Dictionary.Remove returns false where this id is absent.
            item.Value.Remove(furniture.id);
        }
    }


    public void OnDestroy()
    {
        if (highlight != null)
        {
            // Destroy here is the grid's own method.
            highlight.Destroy();
        }

        RemoveMeFromBoardInfo();

        // Skips the collision pass when DormController.instance is null, since UpdateCollisonInfo
        // reads it.
        if (DormController.instance != null)
        {
            board.UpdateCollisonInfo(furniture.info.placeType);
        }


    }

    protected void CreateCollider()
    {
        // The box is a trigger sized to the sprite in world units (pixels / 100 * SCALE_SIZE) with
        // zero depth. A 400 by 200 pixel sprite gives 1.8 by 0.9.
        BoxCollider boxCollider = base.gameObject.AddComponent<BoxCollider>();
        boxCollider.isTrigger = true;

        switch (furniture.info.placeType)
        {
            case FurniturePlaceType.Floor:
            case FurniturePlaceType.Wall:
                boxCollider.center = new Vector3(0, 0, 0.0f);
                break;
            case FurniturePlaceType.Stand:
                // Standing sprites use a bottom pivot, so the center is raised half the height,
                // 0.45 in the example above. Floor and wall sprites are centered.
                boxCollider.center = new Vector3(0, spriteRenderer.sprite.textureRect.height / 100 * SCALE_SIZE / 2, 0);
                break;
            default:
                break;
        }

        boxCollider.size = new Vector3(spriteRenderer.sprite.textureRect.width / 100 * SCALE_SIZE, spriteRenderer.sprite.textureRect.height / 100 * SCALE_SIZE, 0);

        dragCollider = boxCollider;
        // Stays disabled until SwitchEditMode turns on edit mode.
        dragCollider.enabled = false;
    }

    public void SwitchEditMode(bool editOn)
    {
        m_isEditOn = editOn;
        // Before CreateCollider runs, only the flag is stored. After that, reading Highlight can
        // create the grid.
        if (dragCollider != null)
        {
            dragCollider.enabled = editOn;
            Highlight.gameObject.SetActive(editOn);
        }
    }

    //读取shader
    public Material Mat
    {
        get
        {
            if (mat == null)
            {
                // Built once per controller. The float values are properties of that shader.
                mat = new Material(Shader.Find("Unlit/UGUITexComplex"));

                mat.SetFloat("_Size", 1);
                mat.SetFloat("_Move", 0);
                mat.SetFloat("_ScalePic", 1);
                mat.SetFloat("_OffsetPic", 0);
                mat.SetFloat("_UseClip", 0);
            }
            return mat;
        }
    }

    /// <summary>
    /// 家具模型初始化
    /// </summary>
    public void Init(Furniture furniture)
    {
        this.furniture = furniture;
        // Must be set before SetPosition, because both the posCurrent setter and the placement
        // math read board.
        board = GetBoard();

        this.gameObject.name = furniture.info.name;
        // Needs a child named "Image" that has a SpriteRenderer.
        spriteRenderer = this.transform.Find("Image").GetComponent<SpriteRenderer>();
        Texture2D tex = ResManager.GetObjectByPath("DaBao/Pics/Furniture/" + furniture.info.code, ".png") as Texture2D;

        // A repeated Init reuses the existing sorting component.
        if (sortingController == null)
        {
            sortingController = gameObject.AddComponent<DormSortingController>();
        }

        // Standing pieces keep a bottom-center pivot and dynamic sorting. Wall and floor pieces
        // get a centered pivot and a fixed order of -340.
        Vector2 pivot = new Vector2(0.5f, 0f);
        switch (furniture.info.placeType)
        {
            case FurniturePlaceType.Wall:
                sortingController.SetFixedOrder(spriteRenderer, -340);
                pivot = new Vector2(0.5f, 0.5f);
                break;
            case FurniturePlaceType.Floor:
                sortingController.SetFixedOrder(spriteRenderer, -340);
                pivot = new Vector2(0.5f, 0.5f);
                break;
            case FurniturePlaceType.Stand:
                sortingController.SetDynamicOrder(spriteRenderer);
                break;
            default:
                break;
        }

        if (tex != null)
        {
            //墙壁背景，不能根据家具中点来定点
            var sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot);
            alphatex = ResManager.GetObjectByPath("DaBao/Pics/Furniture/" + furniture.info.code + "_Alpha", ".png") as Texture2D;
            spriteRenderer.material = Mat;

            //设置渲染层，原图、阿尔法要在第二层，避免多层遮挡
            if (furniture.info.placeType == FurniturePlaceType.Floor || furniture.info.placeType == FurniturePlaceType.Wall)
            {
                // 2500 is Unity's last opaque queue and 3000 is the Transparent queue, so floor
                // and wall art draws before standing pieces.
                Mat.renderQueue = 2500;
            }
            else
            {
                Mat.renderQueue = 3000;
            }

            if (alphatex)
            {
                this.spriteRenderer.material.SetTexture("_AlphaTex", alphatex);
            }
            spriteRenderer.sprite = sprite;
        }

        spriteRenderer.transform.localScale = new Vector3(SCALE_SIZE, SCALE_SIZE, 1);

        //根据需要,加载交互点数据
        if (furniture.info.type == FurnitureType.StandSeat || furniture.info.type == FurnitureType.StandBed)
        {
            // Only seats and beds that have interactPos get slots. Other pieces keep interactCount
            // 0, so the slot queries find none.
            if (furniture.info.interactPos != null)
            {
                this.interactCount = furniture.info.interactPos.Length;
                transInteractPoints = new Transform[interactCount];
                aiInteracting = new DormAIController[interactCount];

                for (int i = 0; i < interactCount; i++)
                {
                    var obj = new GameObject("interact_" + i);
                    transInteractPoints[i] = obj.transform;
                    float width = (float)tex.width / 100 * 1.0f;
                    float height = (float)tex.height / 100 * 1.0f;
                    obj.transform.SetParent(this.transform);
                    // x is measured from the image center. y is split into local y and local z,
                    // and 0.1 is taken off z. For a 200 by 400 texture and interactPos (0.5, 0.5):
                    // x is 0, y is 0.5*4*0.97*0.45 = 0.873, and z is 0.5*4*0.225*0.45 - 0.1 =
                    // 0.1025.
                    obj.transform.localPosition = new Vector3((furniture.info.interactPos[i].x - 0.5f) * width * SCALE_SIZE, furniture.info.interactPos[i].y * height * COS_ANGLE * SCALE_SIZE, furniture.info.interactPos[i].y * height * SIN_ANGLE * SCALE_SIZE - 0.1f);
                }
            }
        }
        // Registers the piece on the board before the collider exists.
        SetPosition(furniture.pos);
        CreateCollider();
    }

    public void InitFurnitureCallback()
    {
        Init(furniture);
    }

    /// <summary>
    /// 设定家具位置
    /// </summary>
    public void SetPosition(BoardVector pos)
    {
        posCurrent = pos;
        BoardVector posEnd = posCurrent + new BoardVector((furniture.info.size.x), (furniture.info.size.y));
        switch (furniture.info.placeType)
        {

            case FurniturePlaceType.Floor:

                // The midpoint of the footprint's two corners is its center. Pos (2,3) with size
                // (2,2) lands on the corner point of cell (3,4).
                this.transform.position = (board.GetWorldPosition(pos) + board.GetWorldPosition(pos + new BoardVector(furniture.info.size.x, furniture.info.size.y))) / 2;
                break;
            case FurniturePlaceType.Stand:
                // Standing pieces sit on the middle of the line at row pos.y + rectCollider.y +
                // rectCollider.height across their width, plus POS_OFFSET, to match their bottom
                // pivot.
                this.transform.position = (board.GetWorldPosition(pos + new BoardVector(0, furniture.info.rectCollider.y + furniture.info.rectCollider.height)) + board.GetWorldPosition(pos + new BoardVector((furniture.info.size.x), furniture.info.rectCollider.y + furniture.info.rectCollider.height))) / 2 + POS_OFFSET;
                break;

            case FurniturePlaceType.Wall:

                // Same centering as floor pieces, on the wall board.
                this.transform.position = (board.GetWorldPosition(pos) + board.GetWorldPosition(pos + new BoardVector(furniture.info.size.x, furniture.info.size.y))) / 2;
                break;

            default:
                break;
        }

    }

    public bool HasAvailableInteractPoint()
    {
        // Returns true when any slot is null. With zero slots the loop never runs, so it returns
        // false.
        bool found = true;
        for (int i = 0; i < interactCount; i++)
        {
            if (aiInteracting[i] == null)
            {
                found = false;
                break;
            }
        }

        return found == false;
    }

    /// <summary>
    /// Index of the first free interact slot, with its position, or -1 when all are taken.
    /// </summary>
    public int RequestOneInteractPosition(out Vector3 position)
    {
        // Only finds a slot; nothing is claimed until SetInteractingAI stores a controller.
        for (int i = 0; i < interactCount; i++)
        {
            if (aiInteracting[i] == null)
            {
                position = transInteractPoints[i].position;
                return i;
            }
        }
        position = Vector3.zero;
        return -1;
    }

    public Vector3 GetInteractPosition(int index)
    {
        // There is no range check; use an index returned by RequestOneInteractPosition.
        return transInteractPoints[index].position;
    }

    public void SetInteractingAI(int index, DormAIController aiController)
    {
        // Out-of-range indexes such as -1 are ignored. Passing null frees the slot.
        if (index >= 0 && index < interactCount)
        {
            aiInteracting[index] = aiController;
        }
    }

    private void UpdatePickPos(BoardVector pos)
    {
        // Uses the main board whatever this piece's own board is, and takes y from that board.
        posPicked = DormController.instance.boardMain.GetWorldPositionGridCenter(pos);
        posPicked.y = DormController.instance.boardMain.transform.position.y;
    }

    private void DoPick()
    {

    }

    /// <summary>
    /// 获取家具当前所占用的世界id
    /// </summary>
    /// <returns></returns>
    public int[] GetWorldPositionId()
    {
        return GetBoard().GetPositionIds(new BoardRect(posCurrent.x, posCurrent.y, furniture.info.size.x, furniture.info.size.y));
    }

    /// <summary>
    /// 检查并设置位置
    /// </summary>
    /// <param name="pos"></param>
    private void CheckAndSetPos(BoardVector pos)
    {
        // Treats the pointer cell as the piece's center by subtracting half the size with integer
        // division. Size 3 by 2 at pointer (10,5) gives origin (9,4). The piece only moves when
        // that origin changes.
        BoardVector posNew = pos - new BoardVector(furniture.info.size.x / 2, furniture.info.size.y / 2);
        if (posNew != posCurrent)
        {
            SetPosition(posNew);
            // Reads the highlight field directly, so the grid must already have been created
            // through the Highlight property.
            highlight.SetPosition(posNew);
        }
    }

    /// <summary>
    /// 获取家具所放的平台上的板
    /// </summary>
    /// <returns></returns>
    public DormFurnitureBoardController GetBoard()
    {
        // Floor goes to the carpet board and wall to the wall board. Standing pieces and any other
        // type use the main board.
        switch (furniture.info.placeType)
        {
            case FurniturePlaceType.Floor:
                return DormController.instance.boardCarpet;
            case FurniturePlaceType.Stand:
                return DormController.instance.boardMain;
            case FurniturePlaceType.Wall:
                return DormController.instance.boardWall;
            default:
                return DormController.instance.boardMain;
        }
    }

    internal void ResetPosition()
    {
        // Returns the piece to its stored furniture.pos. The flag is then forced to true, whatever
        // the collision pass in SetPosition set.
        SetPosition(furniture.pos);
        PosAvilible = true;
    }
}
