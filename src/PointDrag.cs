/*
 * Lets the user edit a map graph by pointer. A handle either moves its parent spot or, when
 * controllerPoint is set, acts as a curve control point whose position is stored in
 * spotUse.spotInfo.controlPos, keyed by the opposite spot's id. In choose mode, dragging moves the
 * handle or its parent to the cursor and redraws the attached curves. The MapBackgroundEdit
 * StartMovePosition and MovePosition events instead shift it by an offset from a stored start. In
 * DragLine mode, a press on one spot sets creatBrige and startSpotLine, and the CheckLine
 * coroutine on another handle finishes or cancels the bridge on left-button release; in DELETE
 * mode a release deletes lines or the spot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PointDrag: MonoBehaviour,IDragHandler,IPointerDownHandler,IPointerUpHandler,IPointerEnterHandler,IPointerExitHandler
{
    /// <summary>
    /// When true this object is a curve control handle that moves itself; when false it stands for
    /// a spot and moves transform.parent instead.
    /// </summary>
    public bool controllerPoint;
    public List<CurveController> curveControllers = new List<CurveController>();
    public SpotEdit spotUse;
    public SpotEdit spotOpposite;
    /// <summary>
    /// Keeps the ShowCursor coroutine looping; cleared on pointer exit.
    /// </summary>
    bool show=true;
    /// <summary>
    /// Handle of the running CheckLine coroutine so OnPointerExit can stop it; null when none runs.
    /// </summary>
    Coroutine checkLine;

    /// <summary>
    /// Base position captured by StartMove; Move adds each offset to this base rather than to the
    /// current position, so repeated Move calls don't accumulate.
    /// </summary>
    Vector3 startpos;
    public void Start()
    {
        // Seeds the stored control position with where the handle was placed, so the spot's data
        // matches the scene before any drag; spot handles have no opposite and skip this.
        if (spotOpposite != null)
        {
            spotUse.spotInfo.controlPos[spotOpposite.spotInfo.id] = transform.localPosition;
        }
    }

    public void OnEnable()
    {
        // Subscribing on enable and unsubscribing on disable keeps a disabled handle from
        // following background moves and from staying referenced by the static events.
        MapBackgroundEdit.StartMovePosition += StartMove;
        MapBackgroundEdit.MovePosition += Move;
    }

    public void OnDisable()
    {
        MapBackgroundEdit.StartMovePosition -= StartMove;
        MapBackgroundEdit.MovePosition -= Move;
    }

    /// <summary>
    /// Must run before Move, since it records the base that Move offsets from.
    /// </summary>
    public void StartMove()
    {
        if (controllerPoint)
        {
            startpos = transform.localPosition;
        }
        else
        {
            startpos = transform.parent.localPosition;
        }
    }

    /// <summary>
    /// Example: startpos (100, 50, 0) and pos (10, -5, 0) place the target at (110, 45, 0),
    /// whatever earlier Move calls did.
    /// </summary>
    public void Move(Vector3 pos)
    {
        if (controllerPoint)
        {
            transform.localPosition = startpos + pos;
            spotUse.spotInfo.controlPos[spotOpposite.spotInfo.id] = transform.localPosition;
        }
        else
        {
            transform.parent.localPosition =startpos+ pos;
            if (spotUse != null)
            {
                // The cast keeps only the integer part, so a local x of 110.7 is stored as 110.
                spotUse.spotInfo.x = (int)transform.parent.localPosition.x;
                spotUse.spotInfo.y = (int)transform.parent.localPosition.y;
            }
            foreach (CurveController curve in curveControllers)
            {
                curve.HighLight(true);
                curve.DrawPath();
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (CursorEdit.currentState == CursorEdit.State.choose)
        {
            // Converts the pointer's screen position to world space through the main camera; the
            // handle's z is then set to 90.
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y));
            if (controllerPoint)
            {
                transform.position = new Vector3(mousePos.x, mousePos.y, 90);
                // Reads localPosition back after setting the world position, so the stored control
                // point is relative to the parent.
                spotUse.spotInfo.controlPos[spotOpposite.spotInfo.id] = transform.localPosition;
            }
            else
            {
                transform.parent.position = new Vector3(mousePos.x, mousePos.y, 90);
                if (spotUse != null)
                {
                    spotUse.spotInfo.x = (int)transform.parent.localPosition.x;
                    spotUse.spotInfo.y = (int)transform.parent.localPosition.y;
                }
            }
            // Runs for both handle kinds, so curves follow either a moved control point or a moved
            // spot.
            foreach (CurveController curve in curveControllers)
            {
                curve.HighLight(true);
                curve.DrawPath();
                curve.DrawLine();
            }
        }
        else if (CursorEdit.currentState == CursorEdit.State.DragLine&&!controllerPoint)
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y));
            // While a bridge is being dragged, the preview line end follows the cursor.
            MapEdit.Instance.ShowBrigeLine(new Vector3(mousePos.x, mousePos.y, 90));
        }
    }

    public void OnPointerEnter( PointerEventData eventData)
    {
        show = true;
        // Each enter starts a new ShowCursor loop, which keeps calling CursorEdit.Show until show
        // is cleared.
        StartCoroutine(ShowCursor());
        // Watching for mouse release starts only when a drag-line began on some spot; the
        // coroutine ends once creatBrige is cleared or the cursor leaves this handle.
        if (CursorEdit.currentState == CursorEdit.State.DragLine&&MapEdit.Instance.startSpotLine!=null)
        {
            checkLine = StartCoroutine(CheckLine());
        }
        foreach (CurveController curve in curveControllers)
        {
            curve.HighLight(true);
            curve.DrawLine();
        }
    }

    IEnumerator CheckLine()
    {
        // Polls once per frame while the flag set in OnPointerDown stays on.
        while (MapBackgroundEdit.creatBrige)
        {
            if (Input.GetMouseButtonUp(0))
            {
                SpotEdit spot = transform.parent.GetComponent<SpotEdit>();
                // Releasing over a different spot completes the bridge from startSpotLine to this
                // parent; releasing on the start spot itself or on a control handle cancels it,
                // clearing the start and hiding the preview line.
                if (MapEdit.Instance.startSpotLine != spot&&!controllerPoint)
                {
                    MapBackgroundEdit.creatBrige = false;
                    NDebug.Log("松开" + transform.parent.name);
                    MapEdit.Instance.endSpotLine = transform.parent.GetComponent<SpotEdit>();
                    MapEdit.Instance.CreateSpotBrige();
                }
                else
                {
                    MapBackgroundEdit.creatBrige = false;
                    MapEdit.Instance.startSpotLine = null;
                    MapEdit.Instance.BrigeLine.enabled = false;
                }
            }
            yield return null;
        }
    }

    IEnumerator ShowCursor()
    {
        while (show)
        {
            CursorEdit.Instance.Show();
            yield return null;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Ends ShowCursor on its next frame.
        show = false;
        if (checkLine != null)
        {
            StopCoroutine(checkLine);
            checkLine = null;
        }
        foreach (CurveController curve in curveControllers)
        {
            if (curve != null)
            {
                curve.HighLight(false);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Only spot handles can start a bridge; control handles ignore the press.
        if(CursorEdit.currentState == CursorEdit.State.DragLine&&!controllerPoint)
        {
            MapBackgroundEdit.creatBrige = true;
            NDebug.Log("按住" + transform.parent.name);
            MapEdit.Instance.startSpotLine = transform.parent.GetComponent<SpotEdit>();
        }
    }


    public void OnPointerUp(PointerEventData eventData)
    {
        if (CursorEdit.currentState == CursorEdit.State.choose)
        {
            // A right-button release on a spot handle opens the spot message editor for spotUse.
            if (!controllerPoint && Input.GetMouseButtonUp(1))
            {
                SpotMessageEdit.Instance.Show(spotUse);
            }
        }
        else if (CursorEdit.currentState == CursorEdit.State.DELETE)
        {
            if (controllerPoint)
            {
                // Deletes every curve this control handle lists, then recalculates route lines
                // once after all deletions.
                foreach (CurveController curve in curveControllers)
                {
                    MapEdit.Instance.DeleteLine(curve.spotEdit0, curve.spotEdit1, curve);
                }
                MapEdit.Instance.CaculateRouteLines();
            }
            else
            {
                MapEdit.Instance.DeleteSpot(transform.parent.GetComponent<SpotEdit>());
            }
        }
    }

}
