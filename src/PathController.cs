/*
 * When its object is right-clicked while the editor cursor is in the NONE state, this opens the
 * path panel for its curve at its position; other pointer events do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PathController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public CurveController curveController;

    void Start()
    {

    }

    void Update()
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (CursorEdit.currentState != CursorEdit.State.NONE)
            return;

        if (Input.GetMouseButtonDown(1))
        {
            PathMessageEdit.Instance.Show(transform, curveController);
        }
    }
}
