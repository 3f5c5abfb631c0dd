/*
 * Keeps one placeholder row per equipment and attaches a pooled label to it only while the row is
 * near the visible area. Init copies the equipment's lock flag, parents the row under the list's
 * item container and calls UpdateInfo. UpdateInfo either releases the label to
 * parentController.queueIdleItem or takes one from that queue, instantiating the prefab when none
 * is usable, and then initializes it. The holder owns isLocked, so the lock state outlives any
 * single label.
 */
using UnityEngine;

public class CommonEquipmentListLabelHolderController : MonoBehaviour 
{
    /// <summary>
    /// 是否锁定
    /// </summary>
    public bool isLocked = false;
    /// <summary>
    /// 上级
    /// </summary>
    public CommonEquipmentListController parentController;
    /// <summary>
    /// 当前标签
    /// </summary>
    public CommonEquipmentListLabelController currentLabel;
    /// <summary>
    /// 装备
    /// </summary>
    public Equip equip;

    public void Init(Equip equip, CommonEquipmentListController parent)
    {
        parentController = parent;
        isLocked = equip.isLocked;
        this.equip = equip;
        transform.SetParent(parent.transformItems, false);
        UpdateInfo();
    }

    public void Hide()
    {
        if (currentLabel != null)
        {
            currentLabel.gameObject.SetActive(false);
            // The label is deactivated before it is queued, and currentLabel is cleared so the
            // next UpdateInfo knows it needs a new one.
            parentController.queueIdleItem.Enqueue(currentLabel);
            currentLabel = null;
        }
    }

    public void OnClick()
    {
        // This needs an attached label. After Hide, currentLabel is null.
        currentLabel.OnPointerClick();
    }

    #region 根据显示状态 进行Item的显示和隐藏操作
    public void UpdateInfo()
    {
        // Rows above world y 5.6, or below -6.7 while the row is active, count as off-screen. For
        // example, y = 7 releases the label.
        if (transform.position.y > 5.6f || (transform.position.y < -6.7 && isActiveAndEnabled))
        {
            //回收Item
            Hide();
            return;
        }

        //已经有界面啦 说明是显示着呢
        if (currentLabel != null)
        {
            return;
        }

        //从队列里获取
        if (parentController.queueIdleItem.Count > 0)
        {
            currentLabel = parentController.queueIdleItem.Dequeue();
            // A queued label that Unity has destroyed tests false here, so a fresh prefab instance
            // replaces it.
            if (currentLabel)
            {
                currentLabel.gameObject.SetActive(true);
            }
            else
            {
                currentLabel = GameObject.Instantiate(ResManager.GetObjectByPath<GameObject>("UGUIPrefabs/Common/EquipmentListLabel")).GetComponent<CommonEquipmentListLabelController>();
            }
        }
        else
        {
            currentLabel = GameObject.Instantiate(ResManager.GetObjectByPath<GameObject>("UGUIPrefabs/Common/EquipmentListLabel")).GetComponent<CommonEquipmentListLabelController>();
        }
        currentLabel.Init(this);
    }
    #endregion
}
