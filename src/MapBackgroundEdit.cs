using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The playable area of the map editor: a frame of the map's mapsize placed at its offset
/// (MapEdit.RefreshMap, MapEdit.SetOutLine). Dragging the frame in the plain cursor state moves
/// the whole layout over the background picture: the offset follows, and every spot and curve
/// handle (PointDrag) is shifted by the same amount through StartMovePosition and MovePosition.
/// The mouse wheel zooms the editor view ("CanvasMap/Map"). A tap on it in a placing state
/// (CursorEdit) places a spot there.
/// </summary>
public class MapBackgroundEdit : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    public static MapBackgroundEdit instance;

    /// <summary>
    /// Zoom of the editor view, 1 at its size as loaded. Curve arrows are spaced by length over
    /// this scale, so their count does not change with the zoom.
    /// </summary>
    public static float scale = 1f;

    /// <summary>
    /// True while a route is being dragged from one spot to another (PointDrag).
    /// </summary>
    public static bool creatBrige;

    /// <summary>
    /// A move of the layout begins: handles record where they are.
    /// </summary>
    public static event Action StartMovePosition;

    /// <summary>
    /// The layout is moved by this amount from where it was when the move began.
    /// </summary>
    public static event Action<Vector3> MovePosition;

    /// <summary>
    /// Size of the playable area.
    /// </summary>
    public Vector2 mapSize;

    private readonly OutermostSpots<SpotEdit> outermost = new OutermostSpots<SpotEdit>();

    private Transform view;
    private Vector3 viewBaseScale;

    private bool moving;
    private Vector3 startPointer;
    private Vector3 startPosition;

    private void Awake()
    {
        instance = this;
        GameObject viewObject = GameObject.Find("CanvasMap/Map");
        if (viewObject != null)
        {
            view = viewObject.transform;
            viewBaseScale = view.localScale;
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void Update()
    {
        if (Input.mouseScrollDelta.y != 0f)
        {
            // Each wheel notch zooms by 0.1.
            scale += 0.1f * Input.mouseScrollDelta.y;
            UpdateScalePos();
        }
    }

    /// <summary>
    /// Called for every spot when the routes are rebuilt; keeps the outermost spots. A deleted
    /// spot reads as null and is replaced by the next one seen.
    /// </summary>
    public void AnarysicsSpot(SpotEdit spot)
    {
        outermost.Add(spot);
    }

    /// <summary>
    /// Clamps the zoom and applies it to the view. The widest zoom-out still shows the whole
    /// playable area and every spot on a 2048-wide screen; the closest zoom is 1.5, as on the
    /// deployment map.
    /// </summary>
    public void UpdateScalePos()
    {
        float width = mapSize.x;
        float height = mapSize.y;
        if (outermost.left != null && outermost.right != null && outermost.up != null && outermost.down != null)
        {
            width = Mathf.Max(width, outermost.right.transform.localPosition.x - outermost.left.transform.localPosition.x);
            height = Mathf.Max(height, outermost.up.transform.localPosition.y - outermost.down.transform.localPosition.y);
        }
        if (width > 0f && height > 0f)
        {
            float ratio = (float)Screen.height / (float)Screen.width;
            float minScale = Mathf.Min(2048f / width, 2048f * ratio / height);
            scale = Mathf.Clamp(scale, Mathf.Min(minScale, 1.5f), 1.5f);
        }
        if (view != null)
        {
            view.localScale = new Vector3(viewBaseScale.x * scale, viewBaseScale.y * scale, viewBaseScale.z);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (CursorEdit.currentState != CursorEdit.State.Normal || MapEdit.Instance == null || MapEdit.Instance.currentMapData == null)
        {
            return;
        }
        moving = true;
        startPointer = PointerToLocal(eventData.position);
        startPosition = transform.localPosition;
        if (StartMovePosition != null)
        {
            StartMovePosition();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!moving)
        {
            return;
        }
        Vector3 delta = PointerToLocal(eventData.position) - startPointer;
        delta.z = 0f;
        Vector3 position = startPosition + delta;
        MapEdit.Instance.currentMapData.offset = new Vector2(position.x, position.y);
        MapEdit.Instance.SetOutLine(MapEdit.Instance.currentMapData.mapsize, MapEdit.Instance.currentMapData.offset);
        if (MovePosition != null)
        {
            MovePosition(delta);
        }
    }

    /// <summary>
    /// The routes are drawn again from the moved spots.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!moving)
        {
            return;
        }
        moving = false;
        MapEdit.Instance.CaculateRouteLines();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!eventData.dragging && MapEdit.Instance != null && MapEdit.Instance.currentMapData != null)
        {
            MapEdit.Instance.CreateSpot(eventData.position);
        }
    }

    private Vector3 PointerToLocal(Vector2 screenPosition)
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y));
        return transform.parent != null ? transform.parent.InverseTransformPoint(world) : world;
    }
}
