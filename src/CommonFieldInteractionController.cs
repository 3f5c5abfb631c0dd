/*
 * Base handler that pans and zooms a field view through drag, two-finger pinch and the scroll
 * wheel. The results are kept in the static dragOffset and scale, which every instance shares.
 * OnPointerDown starts a pinch when two touches are present, Update grows scale from the change in
 * finger distance, and OnBeginDrag with OnDrag moves dragOffset by the pointer delta. Every change
 * passes through UpdateScalePos, which clamps both values, and subclasses apply the result in
 * UpdateCameraPosition each frame. When isInteractable is false, all of this is skipped, including
 * the per-frame update.
 */
using GF.Battle;
using UnityEngine;
using UnityEngine.EventSystems;

public class CommonFieldInteractionController : MonoBehaviour, IInitializePotentialDragHandler,
    IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler, IScrollHandler
{
    /// <summary>
    /// 开始时两指间的距离
    /// </summary>
    protected float startDistance;
    /// <summary>
    /// 是否正在缩放
    /// </summary>
    protected bool isScaling;
    /// <summary>
    /// 记录点击点的世界坐标
    /// </summary>
    protected Vector2 startPointerPos;
    /// <summary>
    /// 记录开始时主相机位置
    /// </summary>
    protected Vector2 startCameraPos;
    /// <summary>
    /// 相机的偏移量
    /// </summary>
    public static Vector2 dragOffset;

    /// <summary>
    /// 是否遥感已经拖动
    /// </summary>
    protected bool isDragingMap = false;
    /// <summary>
    /// 是否可互动
    /// </summary>
    protected bool isInteractable = true;

    
    /// <summary>
    /// Screen aspect relative to 16:9, e.g. 1920x1080 gives 1.0 and 2340x1080 gives about 0.82;
    /// read each time it is used.
    /// </summary>
    protected float screenRatio
    {
        // The aspect is read on every use. Wider screens give smaller values, which widen the
        // vertical pan limit.
        get { return (1.7777778f / Screen.width) * Screen.height; }
    }
    public static float scale = 0;

    #region unity method

    protected virtual void Update()
    {
        if (!isInteractable)
        {
            return;
        }
        if (isScaling)
        {
            if (Input.touchCount == 2)
            {
                var currentDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
                // Each pixel of change adds 0.01, so spreading the fingers by 100 px adds 1.
                // Resetting startDistance makes each frame count only new movement.
                scale += 0.01f*(currentDistance - startDistance);
                startDistance = currentDistance;
                UpdateScalePos();
            }
            else
            {
                // The pinch ends as soon as the touch count is not exactly two.
                isScaling = false;
            }
        }

        UpdateCameraPosition();
    }

    protected virtual void UpdateCameraPosition()
    {
    }
    #endregion

    #region interface
    public virtual void OnInitializePotentialDrag(PointerEventData eventData)
    {
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        if (!isInteractable)
        {
            return;
        }

        // The press position is used rather than the current one, so the movement made before the
        // drag threshold was crossed is counted too.
        startPointerPos = eventData.pressPosition;
        startCameraPos = dragOffset;

        isDragingMap = true;
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        if (!isInteractable)
        {
            return;
        }

        if (Input.touchCount < 2)
        {
            // The offset moves opposite to the pointer at 0.01 per pixel; dragging 200 px right
            // lowers x by 2 from where the drag started. Panning is skipped during a pinch.
            dragOffset = startCameraPos - (eventData.position - startPointerPos)*0.01f;
            UpdateScalePos();
        }
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        isDragingMap = false;
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if (!isInteractable)
        {
            return;
        }
        if (Input.touchCount == 2)
        {
            isScaling = true;
            startDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
            return;
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        if (!isInteractable)
        {
            return;
        }
    }

    public virtual void OnScroll(PointerEventData eventData)
    {
        if (!isInteractable)
        {
            return;
        }

        // Each scroll step changes scale by 0.5.
        scale += 0.5f * eventData.scrollDelta.y;

        UpdateScalePos();
    }

    protected virtual void UpdateScalePos()
    {
        // Scale is held between 0 and 5 before the bounds are computed from it.
        scale = scale < 0 ? 0 : scale;
        scale = scale > 5 ? 5 : scale;

        //Offsert 相对于2 * 2的缩放范围
        //Pos 坐标的偏移
        // 屏幕坐标与世界坐标的比值换算（屏宽为中心点)

        float boundsX = -2f - scale * 0.5f;
        // x stays within -2 - scale/2 and 4 + scale; at scale 2 that range is -3 to 6.
        dragOffset.x = dragOffset.x > boundsX ? dragOffset.x : boundsX;
        dragOffset.x = dragOffset.x < (4f + scale) ? dragOffset.x : (4f + scale);

        // y stays within ±scale/screenRatio/2, so at scale 0 it is pinned to 0, and at scale 2 on
        // a 16:9 screen it ranges from -1 to 1.
        dragOffset.y = dragOffset.y > -scale/screenRatio*0.5f
            ? dragOffset.y
            : -scale/screenRatio*0.5f;

        dragOffset.y = dragOffset.y < scale/screenRatio*0.5f
            ? dragOffset.y
            : scale/screenRatio*0.5f;
    }
    #endregion
}
