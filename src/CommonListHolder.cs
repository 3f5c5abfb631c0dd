/*
 * Holds one data item for a CommonListController and attaches or detaches its label depending on
 * its position relative to the main camera's viewport, checked every quarter second. When visible,
 * it borrows a label from the controller's labelUse pool, or creates one from the controller's
 * prefab path or child template, then parents it to itself and feeds it info. When off screen, it
 * sends its children back to the pool. InitData must set the controller before Update reaches
 * CheckPos, because Show and Hide read it.
 */
using UnityEngine;

public class CommonListHolder : MonoBehaviour {
    public object info;

    public CommonListLabel currentLabel;

    public CommonListController controller;

    private float checkTime;

    void Start(){
    }

    public void InitData<T>(CommonListController controller, T info)
    {
        this.controller = controller;
        this.info = info;
        // An attached label is refreshed at once. Otherwise Show binds the new info when a label
        // is next acquired.
        if (this.currentLabel != null)
        {
            this.currentLabel.InitData<T>(info);
        }
    }

    public void OnDisable()
    {
    }

    public void Hide()
    {
        if (currentLabel != null)
        {
            // Every child is moved, not just currentLabel, so the loop ends only when the holder
            // has no children left. Each child goes to the pool hidden and parented to the
            // controller.
            while (transform.childCount > 0)
            {
                Transform tLabel = transform.GetChild(0);
                tLabel.gameObject.SetActive(false);
                tLabel.SetParent(controller.transform, false);
                controller.labelUse.Enqueue(tLabel);
            }
            currentLabel = null;
        }
    }

    public void Show()
    {
        if (currentLabel == null)
        {
            // Pooled labels are reused first. New ones are created only when the pool is empty.
            if (controller.labelUse.Count > 0)
            {
                currentLabel = controller.labelUse.Dequeue().GetComponent<CommonListLabel>();
            }
            else
            {
                if (controller.currentItemType == CommonListController.itemType.Path)
                {
                    currentLabel = GameObject.Instantiate((GameObject)ResManager.GetObjectByPath(controller.labelPath, ".prefab")).GetComponent<CommonListLabel>();
                }
                else if (controller.currentItemType == CommonListController.itemType.Child)
                {
                    // In Child mode, a holder that already carries a label child, such as the
                    // template holder, uses that child before cloning childPrefab.
                    if (transform.childCount > 0)
                    {
                        currentLabel = transform.GetChild(0).GetComponent<CommonListLabel>();
                    }
                    if (currentLabel == null)
                    {
                        currentLabel = GameObject.Instantiate(controller.childPrefab).GetComponent<CommonListLabel>();
                    }
                }
            }
            if(currentLabel == null)
            {
                NDebug.LogError("请将其Item组件继承CommonListLabel!");
            }
            currentLabel.transform.SetParent(transform, false);
            currentLabel.transform.SetAsLastSibling();
            currentLabel.transform.localPosition = Vector3.zero;
            currentLabel.InitData(info);
            currentLabel.gameObject.SetActive(true);
        }
        else
        {
            // An attached label is re-enabled and refreshed through ActiveRefresh rather than
            // InitData.
            currentLabel.gameObject.SetActive(true);
            currentLabel.ActiveRefresh(info);
        }
    }

    private void CheckPos()
    {
        Vector3 pos = Camera.main.WorldToViewportPoint(transform.position);
        // Viewport y runs from 0 to 1 across the screen. The extra quarter-screen margin on each
        // side keeps labels bound a little beyond the edges. Example: y = 1.3 hides the label, y =
        // 1.1 shows it.
        if (pos.y > 1.25F || pos.y < -0.25F)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    void Update(){
        if (checkTime < Time.time)
        {
            // Throttles position checks to one every 0.25 seconds of game time.
            checkTime = Time.time + 0.25F;
            CheckPos();
        }
    }
}
