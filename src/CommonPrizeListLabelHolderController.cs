/*
 * Stands for one prize slot in the prize grid and lends it a label only while the slot is near the
 * screen. Init parents the slot under the owning controller's grid with a reset transform.
 * UpdateInfo, called from the controller's Update, returns the label to the controller's
 * queueIdleItem when the slot is well off screen. When the slot is in range and has no label, it
 * takes one from the queue or instantiates the prefab, then binds it to this slot.
 */
using UnityEngine;

public class CommonPrizeListLabelHolderController : MonoBehaviour
{

    public CommonPrizeListController parentController;
    public CommonFurnitureListLabelController currentLabel;
    public GashaPrize prize;
    /// <summary>
    /// Passed on to each label this slot takes, so the label knows whether it belongs to the
    /// black-card list.
    /// </summary>
    private bool _blackCardPool;

    public void Init(GashaPrize prize, CommonPrizeListController parent, bool skinPool)
    {
        parentController = parent;
        this.prize = prize;
        _blackCardPool = skinPool;

        // Resets position, scale and rotation after reparenting, so each slot is placed only by
        // the grid's layout.
        transform.SetParent(parent.prizeGridTran);
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;
    }

    public void Hide()
    {
        if (currentLabel != null)
        {
            currentLabel.gameObject.SetActive(false);
            // The deactivated label goes back to the parent's shared queue for another slot to
            // reuse.
            parentController.queueIdleItem.Enqueue(currentLabel);

            currentLabel = null;
        }
    }

    public void Disable()
    {
        Hide();

        gameObject.SetActive(false);
    }

    public void UpdateInfo()
    {
        // Viewport y runs from 0 at the bottom of the screen to 1 at the top. The check below
        // allows a margin of a quarter screen on each side before the label is released.
        Vector3 screenPoint = Camera.main.WorldToViewportPoint(transform.position);
        if (screenPoint.y > 1.25f || screenPoint.y < -0.25f)
        {
            Hide();
            return;
        }

        // A slot already holding a label keeps it, so repeated passes while the slot is visible do
        // no work.
        if (currentLabel != null)
        {
            return;
        }

        if (parentController.queueIdleItem.Count > 0)
        {
            currentLabel = parentController.queueIdleItem.Dequeue();
            // The dequeued label may have been destroyed since it was queued. Unity's null check
            // catches that case, and a fresh label is instantiated instead.
            if (currentLabel)
            {
                currentLabel.gameObject.SetActive(true);
            }
            else
            {
                currentLabel = (Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Common/FurnitureListLabel", ".prefab") as GameObject) as GameObject).GetComponent<CommonFurnitureListLabelController>();
            }
        }
        else
        {
            currentLabel = (Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Common/FurnitureListLabel", ".prefab") as GameObject) as GameObject).GetComponent<CommonFurnitureListLabelController>();
        }
        currentLabel.Init(this, _blackCardPool);
    }
}
