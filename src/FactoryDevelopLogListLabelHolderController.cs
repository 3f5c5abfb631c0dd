/*
 * Holds one build record's slot under the controller's transSlotParent and attaches a label only
 * while the slot sits within a vertical band of world space. Hide returns the label to the
 * controller's queueIdleItem. UpdateInfo, run from the controller's Update, hides slots outside
 * the band and gives an empty slot inside it a label. It reuses a pooled label while that label
 * still exists, and otherwise instantiates the prefab for the build type.
 */
using UnityEngine;
using DG.Tweening;

public class FactoryDevelopLogListLabelHolderController : MonoBehaviour {
    public GunDevelopLog gunLog;

    public EquipDevelopLog equipLog;

    public FactoryDevelopLogListLabelController currentLabel;

    public DevelopType type;

    public void Init(GunDevelopLog gunDevelopLog, DevelopType type)
    {
        gunLog = gunDevelopLog;
        this.type = type;
        transform.SetParent(FactoryDevelopLogController.Instance.transSlotParent, false);
    }

    public void Init(EquipDevelopLog equipDevelopLog, DevelopType type)
    {
        equipLog = equipDevelopLog;
        this.type = type;
        transform.SetParent(FactoryDevelopLogController.Instance.transSlotParent, false);
    }

    //隐藏Holder
    public void Hide()
    {
        if (currentLabel != null)
        {
            currentLabel.gameObject.SetActive(false);
            FactoryDevelopLogController.Instance.queueIdleItem.Enqueue(currentLabel);
            currentLabel = null;
        }
    }

    /// <summary>
    /// The band is world y from -5.4 to 4.6; outside it the label is released. A dequeued label
    /// that Unity has already destroyed tests false and is replaced by a new prefab instance.
    /// </summary>
    public void UpdateInfo()
    {
        if (transform.position.y > 4.6f || transform.position.y < -5.4f)
        {
            Hide();
            return;
        }
        else if (currentLabel != null)
        {
            return;
        }

        if (FactoryDevelopLogController.Instance.queueIdleItem.Count > 0)
        {
            currentLabel = FactoryDevelopLogController.Instance.queueIdleItem.Dequeue();
            if(currentLabel)
            {
                currentLabel.gameObject.SetActive(true);
            }
            else if(type == DevelopType.SpecialGun)
            {
                currentLabel = (GameObject.Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Factory/SpDevelopLogItem", ".prefab")) as GameObject).GetComponent<FactoryDevelopLogListLabelController>();
            }
            else
            {
                currentLabel = (GameObject.Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Factory/DevelopLogItem", ".prefab")) as GameObject).GetComponent<FactoryDevelopLogListLabelController>();
            }


        }
        else
        {
            if (type == DevelopType.SpecialGun)
            {
                currentLabel = (GameObject.Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Factory/SpDevelopLogItem", ".prefab")) as GameObject).GetComponent<FactoryDevelopLogListLabelController>();
            }
            else
            {
                currentLabel = (GameObject.Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Factory/DevelopLogItem", ".prefab")) as GameObject).GetComponent<FactoryDevelopLogListLabelController>();
            }
        }
        currentLabel.Init(this, type);
    }

}
