/*
 * Entry button of the event list: it loads its image by type and subId, and on click shows its
 * panel and moves the cursor under itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeEventListItemController : MonoBehaviour
{
    public enum EventType
    {
        attendance,
        other,
        CDKey,
        SevenSupply,
        FirstPurchase,
        draw,
    }

    public EventType type;

    public int subId;

    public void Awake()
    {
        // The image key joins the enum name and subId, e.g. attendance with subId 2 gives
        // "attendance2".
        ResCenter.instance.SetImageTexture(gameObject.GetComponent<Image>(), type.ToString() + subId.ToString());
    }

    public void OnClick()
    {
        HomeEventController.Instance.OnClickSubTitle(type, subId);

        HomeEventController.Instance.cursor.SetParent(this.transform, false);
    }
}
