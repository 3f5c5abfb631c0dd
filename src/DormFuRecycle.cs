/*
 * Shows a UI marker over the selected dorm furniture piece, moves the marker with that piece every
 * frame, and tints the piece's shader flash color by whether its spot is free. Awake publishes the
 * one scene instance through the static field, and OnDestroy clears it. DormFurnitureController
 * calls Show, Hide and Twinkle on it from click and drag callbacks. Show records the selected
 * controller, and Update, Twinkle, Recycle and ClearData then act on that controller. Recycle and
 * RecycleAllFu queue furniture for the box, remove it from DormController's lists and destroy its
 * objects.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DormFuRecycle : MonoBehaviour
{
    /// <summary>
    /// The Image on this object. Whether it is enabled decides whether Update repositions the
    /// marker.
    /// </summary>
    private Image showImage;

    public static DormFuRecycle instance;
    /// <summary>
    /// The selected piece. It is null before the first Show and after ClearData. Recycle reads it
    /// without a null check, so a selection must exist first.
    /// </summary>
    public DormFurnitureController currentfuController;

    private void Awake()
    {
        // Unity runs every Awake before any Start, so other components can reach the instance from
        // their Start onward.
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        showImage = this.transform.GetComponent<Image>();
        // The marker stays hidden until the first Show.
        showImage.enabled = false;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void Show(DormFurnitureController fuController)
    {
        NDebug.Log("显示");

        // Floor and wall backgrounds can't be selected, so the marker and the current selection
        // stay as they were.
        if (fuController.furniture.info.type == FurnitureType.FloorBackground || fuController.furniture.info.type == FurnitureType.WallBackground)
        {
            return;
        }

        if (currentfuController!=null)
        {
            // Showing the same piece again keeps its tweens and colors. Switching pieces restores
            // the old one to white, clears its flash alpha and kills its tweens, such as Twinkle's
            // fade loop.
            if (currentfuController != fuController)
            {
                currentfuController.spriteRenderer.color = Color.white;
                currentfuController.spriteRenderer.material.SetColor("_FlashColor", new Color32(100, 255, 255, 0));
                currentfuController.spriteRenderer.DOKill();
                currentfuController = fuController;
            }
        }
        else
        {
            currentfuController = fuController;
        }

        showImage.enabled = true;
        Vector3 pos = Camera.main.WorldToViewportPoint(fuController.transform.position);
        // Maps viewport coordinates (0 to 1) into a UI space centered on the origin. Width is
        // scaled to 2048, height to ScreenHeight, then lowered by 50. For example, viewport x 0.75
        // gives 512, and y 0.5 gives -50.
        Vector2 res = new Vector2((pos.x - 0.5f) * 2048f, (pos.y - 0.5f) * MyMonoBehaviour.ScreenHeight - 50);
        this.transform.localPosition = res;
        // Each Show makes the marker pop from zero to full scale over 0.3.
        UITweenManager.PlayScaleTween(this.transform, Vector3.zero, Vector3.one, 0.3f, 0, null);
    }

    public void Twinkle()
    {
        // Kills running tweens and resets the color to white before starting the new fade. The
        // fade goes to alpha 0.8 over 0.3, yoyos, and loops without end (-1). It only stops when
        // ClearData or a switch in Show kills it.
        if (currentfuController != null)
        {
            currentfuController.spriteRenderer.DOKill();
            currentfuController.spriteRenderer.color = Color.white;
            currentfuController.spriteRenderer.DOFade(0.8f, 0.3f).SetLoops(-1, LoopType.Yoyo).Play();
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // Runs while a piece is selected, even when the marker is hidden. Repositioning needs the
        // image enabled; the flash tint is applied regardless.
        if (currentfuController != null)
        {
            if (showImage.isActiveAndEnabled)
            {
                Vector3 pos = Camera.main.WorldToViewportPoint(currentfuController.transform.position);
                Vector2 res = new Vector2((pos.x - 0.5f) * 2048f, (pos.y - 0.5f) * MyMonoBehaviour.ScreenHeight - 50);

                // For wall decorations the marker sits 100 units lower than the spot Show uses.
                if (currentfuController.furniture.info.type == FurnitureType.WallDeco)
                {
                    this.transform.localPosition = res + new Vector2(0, -100);
                }
                else
                {
                    this.transform.localPosition = res;
                }
            }


            //示意图颜色判断
            if (currentfuController.PosAvilible)
            {
                // Alpha 180 makes the flash visible. Cyan means PosAvilible is true; red means it
                // is false, which the board's UpdateCollisonInfo sets when pieces share a cell.
                currentfuController.spriteRenderer.material.SetColor("_FlashColor", new Color32(100, 255, 255, 180));
            }
            else
            {
                currentfuController.spriteRenderer.material.SetColor("_FlashColor", new Color32(255, 100, 100, 180));
            }
        }
    }

    public void Hide()
    {
        // Only hides the marker. The selection, its tint and its tweens stay until ClearData.
        showImage.enabled = false;
    }

    public void ClearData()
    {
        if (currentfuController!=null)
        {
            currentfuController.spriteRenderer.color = Color.white;
            // Clears the flash with alpha 0 and drops the selection, so Update stops tinting.
            currentfuController.spriteRenderer.material.SetColor("_FlashColor", new Color32(255, 255, 255, 0));
            currentfuController.spriteRenderer.DOKill();
        }
        currentfuController = null;
    }

    public void Recycle()
    {
        // Queues the furniture for the box, removes its controller from the floor list and the
        // current list, and takes it out of BoxToFuPrepare if it is there.
        DormUIController.Instance.fuToBoxPrepare.Add(currentfuController.furniture);
        DormController.instance.listFurnitureControllerCurrentFloor.Remove(currentfuController);
        if (DormController.instance.currentFurnitureControllers.Contains(currentfuController))
        {
            DormController.instance.currentFurnitureControllers.Remove(currentfuController);
        }
        if (DormUIController.Instance.BoxToFuPrepare.Contains(currentfuController.furniture))
        {
            DormUIController.Instance.BoxToFuPrepare.Remove(currentfuController.furniture);
        }
        // The piece is destroyed only after its shrink tween ends; the lambda uses the piece
        // captured at call time.
        DormFurnitureController recycledController = currentfuController;
        UITweenManager.PlayScaleTween(recycledController.transform, Vector3.one, Vector3.zero, 0.2f, 0, () =>
        {
            GameObject.DestroyImmediate(recycledController.gameObject);
        });

        // The marker shrinks over 0.3 after a 0.1 delay, and Hide runs when that ends.
        UITweenManager.PlayScaleTween(this.transform, Vector3.one, Vector3.zero, 0.3f, 0.1f, Hide);
    }

    public void RecycleAllFu()
    {
        NDebug.Log("回收所有家具");
        // The OnDestroy shown for these controllers does not edit this list. The list is emptied
        // only after the loop, which plays no tweens.
        foreach (DormFurnitureController fuController in DormController.instance.listFurnitureControllerCurrentFloor)
        {
            DormUIController.Instance.fuToBoxPrepare.Add(fuController.furniture);
            if (DormController.instance.currentFurnitureControllers.Contains(fuController))
            {
                DormController.instance.currentFurnitureControllers.Remove(fuController);
            }
            if (DormUIController.Instance.BoxToFuPrepare.Contains(fuController.furniture))
            {
                DormUIController.Instance.BoxToFuPrepare.Remove(fuController.furniture);
            }

            // DestroyImmediate runs the controller's OnDestroy right away. That removes the
            // controller from the board cells and reruns collision checks.
            GameObject.DestroyImmediate(fuController.gameObject);

        }
        DormController.instance.listFurnitureControllerCurrentFloor.Clear();
    }
}
