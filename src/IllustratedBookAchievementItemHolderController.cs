/*
 * Acts as a placeholder cell in the achievement list that borrows a pooled item view only while it
 * is near the visible area. UpdateInfo checks the cell's world y position and calls either Show or
 * Hide. Show takes an item from the list controller's queue or instantiates the prefab; Hide moves
 * the item to the inactive pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class IllustratedBookAchievementItemHolderController : MonoBehaviour
{
    IllustratedBookAchievementItemController currentItem;
    AchievementInfo currentInfo;
    bool showFirstTime;
    Button button;

    void Awake()
    {
        gameObject.AddComponent<RectTransform>();
    }

    public void Init(AchievementInfo info)
    {
        this.currentInfo = info;
        // Forces a re-Init on the next Show even if an item is still attached, because the info
        // may have changed.
        showFirstTime = true;
    }

    void Hide()
    {
        if (currentItem)
        {
            // The item is moved under the inactive pool transform and queued for any holder to
            // reuse.
            currentItem.transform.SetParent(IllustratedBookAchievementListController.Instance.inactiveItemPool);
            IllustratedBookAchievementListController.Instance.queueItemPool.Enqueue(currentItem);
            currentItem = null;
        }
    }

    void Show()
    {
        if (!currentItem)
        {
            if (IllustratedBookAchievementListController.Instance.queueItemPool.Count > 0)
                currentItem = IllustratedBookAchievementListController.Instance.queueItemPool.Dequeue();
            else
                currentItem = Instantiate(IllustratedBookAchievementListController.Instance.itemPrefab);

            currentItem.transform.SetParent(transform, false);
            currentItem.transform.localPosition = Vector3.zero;
            currentItem.gameObject.SetActive(true);
            currentItem.Init(currentInfo);
            showFirstTime = false;
        }
        else
        {
            if (showFirstTime)
            {
                showFirstTime = false;
                currentItem.Init(currentInfo);
            }
        }
    }

    public void UpdateInfo()
    {
        // The cell counts as visible while its world y lies strictly between -12 and 10.
        if (transform.position.y < 10.0f && transform.position.y > -12.0f)
            Show();
        else
            Hide();
    }
}
