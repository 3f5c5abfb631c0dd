/*
 * Holds the place of one gift label in a scrolling list. It creates or shows the real label only
 * while the holder is near the visible area. Update checks the position every 0.25 seconds, and
 * Init passes a new gift to the label if one already exists.
 */
using UnityEngine;

using GF;

public class CommonGiftListLabelHodlerController : MonoBehaviour
{
    public Gift gift;

    public CommonGiftListLabelController currentLabel;

    float checkTime;//检查间隔
    // Use this for initialization
    void Start()
    {

    }

    public void Init(Gift gift)
    {
        this.gift = gift;
        if (currentLabel != null)
        {
            currentLabel.UpdateInfo(gift);
        }
    }

    public void Hide()
    {
        if (currentLabel != null)
        {
            currentLabel.gameObject.SetActive(false);
        }
    }

    private void CheckPos()
    {
        Vector3 screenPos = Camera.main.WorldToViewportPoint(this.gameObject.transform.position);
        // Viewport y runs from 0 to 1 on screen; a quarter-screen margin above and below keeps
        // labels ready before they scroll in. For example, y = 1.3 hides the label and y = 1.1
        // shows it.
        if (screenPos.y > 1.25f || screenPos.y < -0.25f)//显示范围 暂定 1.25倍与 -0.25倍
        {
            Hide();
        }
        else
        {
            // The label is built once from the prefab at the holder's origin and reused after
            // that; Hide only deactivates it.
            if (currentLabel == null)
            {
                NDebug.Log(this.gameObject.transform.position + "/" + gift.info.id);
                GameObject labelPrefab = (GameObject) ResManager.GetObjectByPath("UGUIPrefabs/Common/GiftListLabel");
                currentLabel = Instantiate(labelPrefab).GetComponent<CommonGiftListLabelController>();
                currentLabel.transform.SetParent(this.transform, false);
                currentLabel.transform.localPosition = Vector3.zero;

                currentLabel.UpdateInfo(gift);
            }
            else
            {
                currentLabel.gameObject.SetActive(true);
            }
        }
    }

    void Update()
    {
         if (checkTime < Time.time)
         {
             checkTime = Time.time + 0.25f;
             CheckPos();
         }
    }
}
