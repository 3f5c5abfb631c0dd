/*
 * Lets the player inspect a picture by touch: one finger drags it, two fingers pinch-zoom it, a
 * mouse wheel zooms it, and a tap without movement closes the view through
 * FormationCharacterStatusController. Event handlers only record start positions and set the
 * canScaling and canTranslate flags. Update applies the actual scale and position each frame, and
 * only while the public canTransform flag is true. The drag checks rely on Input.touchCount, so
 * mouse drags, which report zero touches, do not pan.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Random=UnityEngine.Random;


public class IllustratedBookPicController: MonoBehaviour,
    IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler, IScrollHandler {
    public Transform transformPic;
    private float scale;
    private float startScale;
    private float startDistance;
    private bool canScaling;
    public bool canTransform;
    private bool canTranslate;

    private Vector2 startDragPosition;
    private Vector2 dragOffset;
    private Vector2 picStartPosition;
    private Vector2 resultPicPosition;
    private Vector2 resultPicScale;
    private Vector2 startPointerDownPosition;
    private float resultPicPostionX;
    private float resultPicPostionY;

    public void OnBeginDrag(PointerEventData eventData) {
        if(Input.touchCount==1) {
            canTranslate=true;
            startDragPosition=eventData.position;
            picStartPosition=transformPic.localPosition;
        }
    }

    public void OnDrag(PointerEventData eventData) {
        if(Input.touchCount==1) {
            // The offset from the drag start is scaled to a 2048-unit reference width: on a
            // 1024-pixel-wide screen, a 10-pixel drag gives 20 units. Update adds it to
            // picStartPosition, so the move is measured from the drag start rather than
            // accumulated.
            dragOffset=new Vector2(eventData.position.x-startDragPosition.x,eventData.position.y-startDragPosition.y)*2048/Screen.width;
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        if(Input.touchCount<=2) {
            canTranslate=false;
            canScaling=false;
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        if(Input.touchCount==1) {
            startPointerDownPosition=eventData.position;
        } else if(Input.touchCount==2) {
            startScale=transformPic.localScale.x;
            startDistance=Vector2.Distance(Input.touches[0].position,Input.touches[1].position);
            canScaling=true;
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        // A tap counts only when the finger lifts at exactly the position where it went down. It
        // then closes the view and stops all transforms until canTransform is set again.
        if(Input.touchCount==1 && startPointerDownPosition==eventData.position) {
            FormationCharacterStatusController.Instance.OnClickIllusReturn();
            canTransform=false;
            canScaling=false;
            canTranslate=false;
        } else if(Input.touchCount<=2) {
            canTranslate=false;
            canScaling=false;
        }
    }

    public void OnScroll(PointerEventData eventData) {
        canScaling=true;
        scale+=0.05f*eventData.scrollDelta.y;
        // Wheel zoom adds 0.05 per scroll step on top of a 1.4 base and is not clamped the way
        // pinch zoom is.
        transformPic.localScale=new Vector3(1.4f,1.4f,1f)+new Vector3(scale,scale,1f);
    }
    void Update() {
        if(canTransform) {
            if(canScaling&&Input.touchCount==2) {
                float presentDistance=Vector2.Distance(Input.touches[0].position,Input.touches[1].position);
                // Every 200 pixels of change in finger distance adds 1 to the scale: starting at
                // 1.2 and spreading 100 pixels gives 1.7. The result is then clamped to the range
                // 1 to 2.5.
                scale=startScale+1f/200*(presentDistance-startDistance);
                scale=scale<=2.5f ? scale : 2.5f;
                scale=scale>=1f ? scale : 1f;
                transformPic.localScale=new Vector3(scale,scale,1f);
            }
            if(canTranslate) {
                resultPicPosition=picStartPosition+new Vector2(dragOffset.x,dragOffset.y);
                resultPicPostionX=resultPicPosition.x;
                resultPicPostionY=resultPicPosition.y;
                // Position is clamped to x between -1024 and 1024 and y between -400 and 850.
                resultPicPostionX=resultPicPostionX<=1024f ? resultPicPostionX : 1024;
                resultPicPostionX=resultPicPostionX>=-1024f ? resultPicPostionX : -1024;
                resultPicPostionY=resultPicPostionY<=850f ? resultPicPostionY : 850;
                resultPicPostionY=resultPicPostionY>=-400f ? resultPicPostionY : -400;
                resultPicPosition=new Vector2(resultPicPostionX,resultPicPostionY);
                transformPic.localPosition=resultPicPosition;
            }
        }
    }
}
