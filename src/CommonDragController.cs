/*
 * Forwards each drag gesture to the registered listeners once. OnBeginDrag arms a flag, and the
 * first OnDrag after it invokes every added callback with that event and disarms the flag. Later
 * OnDrag calls in the same drag do nothing until the next begin.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class CommonDragController : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerClickHandler
{
    private bool isTouchDown;
    private Action<PointerEventData> dragEvents;

    public void AddDragEvent(Action<PointerEventData> dragEvent)
    {
        // Adding the same delegate twice makes it run twice per drag.
        dragEvents += dragEvent;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.dragging) return;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isTouchDown = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isTouchDown)
        {
            if (dragEvents != null)
                dragEvents(eventData);
            isTouchDown = false;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isTouchDown = false;
    }
}
