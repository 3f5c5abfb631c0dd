/*
 * Side-bar toggle for one carnival label. Init joins the parent's toggle group and sets the text
 * and click behaviour by lock state; UpdateProgress then shows the accomplished-task count and
 * attaches CheckBadge as the button's badge condition.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CarnivalLabelController : ExToggle
{
    public CarnivalLabelInfo carnivalLabelInfo;

    public Text txChs { get { return uiHolder.GetUIElement<Text>("txChs"); } }
    public Text txProgress { get { return uiHolder.GetUIElement<Text>("txProgress"); } }
    public ExButton button { get { return uiHolder.GetUIElement<ExButton>(""); } }

    internal void Init(CarnivalLabelInfo carnivalLabelInfo)
    {
        this.carnivalLabelInfo = carnivalLabelInfo;

        toggleGroup = transform.parent.GetComponent<CommonToggleGroupController>();
        // The Contains check keeps a re-initialised label from being added to the group twice.
        if (!toggleGroup.listToggle.Contains(this))
        {
            toggleGroup.listToggle.Add(this);
        }
        txChs.text = carnivalLabelInfo.text;
        if (carnivalLabelInfo.isLock)
        {
            // Clicking a locked label shows the time left until startTime instead of opening its
            // tasks.
            button.AddLockOnClick(CommonController.MessageBox,
                string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.该页将在_62) + "{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.后解锁_66), Data.FormatTimeStamp(carnivalLabelInfo.startTime - GameData.GetCurrentTimeStamp())),
                AudioUI.UI_default);
            image.color = new Color32(87, 87, 87, 255);
            txChs.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.未解锁_60);
            button.SetLock();
            txChs.color = new Color32(202, 202, 202, 255);
        }
        else
        {
            // Clicking an unlocked label opens its task list in the singleton carnival screen.
            button.AddOnClick<CarnivalLabelInfo>(CarnivalController.Instance.CreateTasks, carnivalLabelInfo, AudioUI.UI_default);
        }
        UpdateProgress();
    }

    public void UpdateProgress()
    {
        if (carnivalLabelInfo.isLock)
        {
            txProgress.gameObject.SetActive(false);
        }
        else
        {
            txProgress.gameObject.SetActive(true);

            // Counts accomplished tasks, so 3 of 5 done shows 3/5; a locked label hides the
            // counter.
            int total = carnivalLabelInfo.listCarnivalTasks.Count;
            int accomplished = 0;
            for (int j = 0; j < total; j++)
            {
                if (carnivalLabelInfo.listCarnivalTasks.GetDataByIndex(j).IsAccomplished)
                    accomplished++;
            }
            txProgress.text = string.Format("{0}/{1}", accomplished, total);
        }
        button.SetBadge(CheckBadge);
    }

    private bool CheckBadge()
    {
        // && binds tighter than ||: the badge shows if the label is unlocked and has never been
        // opened through CreateTasks, or if it has new task rewards, whether locked or not.
        return !carnivalLabelInfo.isLock && !Data.GetPlayerPrefStringsExists("carnival_label", Data.GetCurrentCarnival().id + "_" + carnivalLabelInfo.id) || Data.ExistsNewCarnivalTaskRewards(carnivalLabelInfo);
    }
}
