/*
 * One day button of the seven-day panel: it stays locked until Init sets its day and unlocks it,
 * then sends clicks to HomeEventController.OnClickDays, which calls Select on every button.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HomeEventDaysController : MonoBehaviour
{
    public int daysCount;

    public Text textDays;

    public GameObject goLock;

    private bool isUnlock;

    public Image imageSelf;

    /// <summary>
    /// Orange when days is null or is this button, white otherwise. The checks use Unity's object
    /// truthiness, so a destroyed object counts as null.
    /// </summary>
    public void Select(HomeEventDaysController days = null)
    {
        if (!days || days && days == this)
        {
            imageSelf.color = ColorData.orange;
        }
        else if (days && days != this)
        {
            imageSelf.color = new Color(1,1,1,1);
        }
    }

    public void Init(int i)
    {
        daysCount = i;
        goLock.SetActive(false);
        isUnlock = true;

        textDays.text = string.Format("第{0}天", i);
    }

    public void OnClickDays()
    {
        if(!isUnlock)
        {
            return;
        }
        
        HomeEventController.Instance.OnClickDays(this);
    }
}
