/*
 * Handles pointer input over the dorm scene, telling furniture dragging apart from camera panning.
 * Pointer-down raycasts for the first IDormDraggable that accepts the hit. A drag then either
 * begins and continues moving that object in board coordinates once the pointer has moved far
 * enough, or pans the camera offset. Pointer-up ends the object drag or, if the move threshold was
 * never passed, counts as a click. Camera scale and offset are clamped and kept in static fields,
 * so a new instance starts from the last view.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DormInteractionController : CommonFieldInteractionController
{
    public Transform transCamera;

    private IDormDraggable dragObj;
    private bool isDraggingObj = false;
    private Vector2 startDragPosition;

    private DormFurnitureBoardController boardDragging;

    /// <summary>
    /// These statics outlive any instance. UpdateCameraPosition writes them, and Awake restores
    /// them.
    /// </summary>
    static float savedScale = 0.0f;
    static Vector2 savedDragOffset = new Vector2(0.0f, 0.0f);

    private void Awake()
    {
        dragOffset = savedDragOffset;
        scale = savedScale;
        UpdateScalePos();
    }

    override protected void UpdateCameraPosition()
    {
        // The camera moves closer and lower as scale grows. Example: scale 6 with offset (0.5, 0)
        // puts it at (0.5, 7.9, -22).
        transCamera.position = new Vector3(dragOffset.x, 9.7f - 0.3f * scale, -28 + scale + dragOffset.y);
        
        savedScale = scale;
        savedDragOffset = dragOffset;
    }

    override protected void UpdateScalePos()
    {
        // At scale 0, x is limited to ±0.6 and y is pinned to 0. At scale 6, x is limited to ±1.8
        // and y runs from -0.6 up to 3 / screenRatio.
        scale = Mathf.Clamp(scale, 0, 6);
        float posXMax = 0.6f + 0.2f * scale;
        dragOffset.x = Mathf.Clamp(dragOffset.x, -posXMax, posXMax);

        dragOffset.y = Mathf.Clamp(dragOffset.y, -scale * 0.1f, scale / screenRatio * 0.5f);
    }

    /// <summary>
    /// 获取摄像机点到家具板的坐标
    /// </summary>
    BoardVector GetGridPos()
    {
        // Furniture passes its size to the board lookup and other draggables use the plain ray;
        // with nothing picked, the result is (0, 0).
        if (dragObj != null)
        {
            if(dragObj is DormFurnitureController)
            {
                return dragObj.GetBoard().GetBoardPositionFromRay(Camera.main.ScreenPointToRay(Input.mousePosition), 0f, (dragObj as DormFurnitureController).furniture.info.size);
            }
            else
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                return dragObj.GetBoard().GetBoardPositionFromRay(ray, 0f);
            }
        }
        return new BoardVector(0, 0);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        // Objects are picked only for single-touch input when the map is not already being
        // dragged. The first hit whose draggable accepts it wins.
        if (isInteractable && !isDragingMap && Input.touchCount < 2)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit[] hits = Physics.RaycastAll(ray, 40f);
            for (int i = 0; i < hits.Length; i++)
            {
                IDormDraggable obj = hits[i].collider.GetComponent<IDormDraggable>();
                if (obj != null && obj.CanDragOnRaycast(hits[i]))
                {
                    this.dragObj = obj;
                    this.isDragingMap = false;
                    startDragPosition = eventData.position;
                    break;
                }
            }
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (!isInteractable)
        {
            return;
        }
        if (Input.touchCount < 2)
        {
            if (isDraggingObj)
            {
                dragObj.OnDragging(GetGridPos());
            }
            else if (dragObj != null)
            {
                Vector2 deltaPos = eventData.position - startDragPosition;
                // The move threshold is the sum of the x and y movement in pixels. Example: 6
                // right and 5 up gives 11, which starts the object drag.
                if (Mathf.Abs(deltaPos.x) + Mathf.Abs(deltaPos.y) > 10)
                {
                    // 开始拖拽物体
                    dragObj.OnDragBegin(GetGridPos());
                    isDraggingObj = true;
                }
            }
            else
            {
                // With no object picked, the view pans opposite to the pointer at 0.01 per pixel
                // and is then clamped.
                dragOffset = startCameraPos - (eventData.position - startPointerPos) * 0.01f;
                UpdateScalePos();
            }
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (dragObj != null)
        {
            if (isDraggingObj)
            {
                dragObj.OnDragEnd(GetGridPos());
            }
            else
            {
                // A release before the threshold counts as a click. Both flags are then reset, so
                // the next press starts clean.
                dragObj.OnClick();
            }
            isDraggingObj = false;
            dragObj = null;
        }
    }
}
