/*
 * Holds one gun's slot in a scrolling character list and lends it a visible label only while the
 * slot is near the screen. UpdateInfo returns the label to the parent's idle queue when the slot's
 * y position is outside a window. Otherwise it reuses a queued label or instantiates the prefab,
 * and then runs Init before UpdateInfo on it. Lock and selectability live here so they survive
 * label reuse.
 */
using UnityEngine;
using UnityEngine.UI;
using GF.Battle;

/// <summary>
/// 用于管理CharacterListLabel的holder（用于获取具体gun）
/// </summary>
public class CommonCharacterListLabelHolderController : MonoBehaviour
{
    public bool isLocked;
    public CommonCharacterListController parentController;
    public CommonCharacterListLabelControler currentLabel;
    public Gun gun;
    public Image blackMask;
    bool canSelect = true;

    public void Init(Gun gun, CommonCharacterListController parent)
    {
        parentController = parent;
        isLocked = gun.isLocked;
        this.gun = gun;
        transform.SetParent(parent.transformItems, false);
    }

    public void Hide()
    {
        if (currentLabel != null)
        {
            currentLabel.gameObject.SetActive(false);
            // The label is deactivated before queuing and the reference is cleared so a later
            // UpdateInfo fetches a label again.
            parentController.queueIdleItem.Enqueue(currentLabel);
            currentLabel = null;
        }
    }

    public void OnClick()
    {
        if (canSelect)
        {
            currentLabel.OnPointerClick();
            if (parentController.guideAction != null)
            {
                // The guide callback runs after one click and is then cleared, so it fires once.
                parentController.guideAction();
                parentController.guideAction = null;
            }
        }
    }

    public void UpdateInfo()
    {
        if (transform.position.y > 5.6f || transform.position.y < -6.7 && isActiveAndEnabled)
        {
            Hide();
            return;
        }
        if (currentLabel != null)
            return;
        if(parentController.queueIdleItem.Count > 0)
        {
            currentLabel = parentController.queueIdleItem.Dequeue();
            currentLabel.gameObject.SetActive(true);
        }
        else
            currentLabel = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Common/CharacterListLabel",".prefab") as GameObject).GetComponent<CommonCharacterListLabelControler>();
        currentLabel.Init(this);
        currentLabel.UpdateInfo();
        currentLabel.imageBlackMask.gameObject.SetActive(!canSelect);

    }

    public void ChangeSelectStatus()
    {
        // This flips the flag and refreshes the black mask if a label is currently attached;
        // UpdateInfo applies it to labels attached later.
        canSelect = !canSelect;
        if (currentLabel)
        {
            currentLabel.imageBlackMask.gameObject.SetActive(!canSelect);
        }
    }


}
