/*
 * A placeholder row in the adjutant list. It holds its entry's data and borrows a visual label
 * only while on screen. UpdateInfo attaches a label, taken from the parent's idle queue or from a
 * new prefab instance, and Hide returns it. OnClick opens the detail window for the entry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdjutantListLabelHolderController : MonoBehaviour {
    public AdjutantListController parentController;

    public AdjutantListLabel currentLabel;

    public GunInfo gunInfo;

    public NpcInfo npcInfo;

    public Image blackMask;

    /// <summary>
    /// Passing false keeps the prefab's local position, rotation and scale relative to the new
    /// parent.
    /// </summary>
    public void Init (AdjutantListController parent, Transform itemList) {
        parentController = parent;
        transform.SetParent (itemList.transform, false);
    }

    public void Hide () {
        if (currentLabel != null) {
            currentLabel.gameObject.SetActive (false);
            // While idle, the label stays parented here; the next holder that dequeues it
            // reparents it.
            parentController.queueIdleItem.Enqueue (currentLabel);
            currentLabel = null;
        }
    }

    public void OnClick () {
        // Only one detail window may exist at a time; clicks are ignored while it is open.
        if (_tBaseUIInstanceDynamic<AdjutantDetailController>.isExist) {
            return;
        }

        _tBaseUIInstanceDynamic<AdjutantDetailController>.Open ("UGUIPrefabs/Adjutant/AdjutantDetail", null);
        _tBaseUIInstanceDynamic<AdjutantDetailController>.Instance.Init (npcInfo != null ? new AdjutantInfo (npcInfo) : new AdjutantInfo (gunInfo));
    }

    public void UpdateInfo () {
        // Hides the label when the world y is above 5.6, or below -6.7 while the holder is active
        // and enabled; otherwise makes sure a label is attached.
        if (transform.position.y > 5.6f || transform.position.y < -6.7f && isActiveAndEnabled) {
            Hide ();
        } else {

            // If a label is already attached, it is not redrawn here, even when the entry data has
            // changed.
            if (currentLabel != null) {
                return;
            }

            if (parentController.queueIdleItem.Count > 0) {
                currentLabel = parentController.queueIdleItem.Dequeue ();
                currentLabel.gameObject.SetActive (true);
            } else {
                currentLabel = UnityEngine.Object.Instantiate (ResManager.GetObjectByPath ("UGUIPrefabs/Adjutant/AdjutantListGunLabel", ".prefab") as GameObject).GetComponent<AdjutantListLabel> ();
            }
            currentLabel.transform.SetParent (gameObject.transform);
            currentLabel.transform.localScale = Vector3.one;
            currentLabel.transform.localPosition = Vector3.zero;
            currentLabel.UpdateInfo (gunInfo, npcInfo);
        }
    }
}
