/*
 * A toggle-driven entry for one dorm floor. The CurrentOrder setter writes the floor label,
 * UnClock swaps a lock icon for that label, and Select swaps between two sprites. Awake hooks the
 * Toggle so that each value change runs OnClickSelect. For an unlocked room it switches the dorm
 * and refreshes every room's Select flag; for a locked room it asks whether to go to the mall.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class RoomItem : MonoBehaviour
{
    Image image;
    public Transform clock;
    public Text title;
    public Sprite[] sprites;

    private int currentOrder;
    public int CurrentOrder
    {
        set
        {
            // Assigning CurrentOrder also rewrites the label, so title must already be set in the
            // inspector.
            title.text = Data.GetLang(1003) + value + Data.GetLang(20004);
            currentOrder = value;
        }
        get { return currentOrder;}
    }
    private bool unclock;
    public bool UnClock
    {
        set
        {
            unclock = value;
            // Unlocked rooms hide the lock icon and show the floor label; locked ones do the
            // reverse.
            clock.gameObject.SetActive(!value);
            title.gameObject.SetActive(value);
        }
        get
        {
            return unclock;
        }
    }
    private bool select;
    public bool Select
    {
        set
        {
            select = value;
            // sprites needs at least two entries: index 1 when selected, index 0 otherwise.
            image.sprite = value ? sprites[1] : sprites[0];
        }
        get
        {
            return select;
        }
    }
    public void Awake()
    {
        image = transform.GetComponent<Image>();
        transform.GetComponent<Toggle>().onValueChanged.AddListener(OnClickSelect);
    }

    public void OnClickSelect(bool check)
    {
        NDebug.Log(currentOrder + "/" + UnClock);
        if (UnClock)
        {
            if (check)
            {
                // Re-checking the floor already shown skips the switch and only refreshes the
                // selection below.
                if (DormController.currentFloor != CurrentOrder)
                {
                    DormUIController.Instance.currentRoom.text = Data.GetLang(1003) + CurrentOrder + Data.GetLang(20004);
                    DormController.instance.SwitchDorm(CurrentOrder);
                    DormUIController.Instance.Unfold();
                    DormUIController.Instance.SwitchRoom(CurrentOrder);
                }
            }
            // Runs even when check is false, so any toggle change on an unlocked room recomputes
            // every room's highlight; only rooms whose CurrentOrder matches this one end up
            // selected.
            foreach (var item in DormUIController.Instance.allRooms)
            {
                item.Select = item.CurrentOrder == currentOrder;
            }
        }
        else
        {
            // Only turning a locked room's toggle on asks for confirmation; turning it off does
            // nothing.
            if (check)
            {
                CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.当前宿舍未解锁是否前往_73), () =>
                {
                    MallController.JumpToMall(2);
                });
            }
        }
    }
}
