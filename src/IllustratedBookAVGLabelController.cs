/*
 * Fills one story-playback label in the illustrated book from a mission and its playback info.
 * Init sets the title, then checks whether the mission counts as cleared. If it does, the label
 * shows the description and one play button per script; if not, it shows the locked text and the
 * lock icon.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IllustratedBookAVGLabelController : _tBaseUIElement<IllustratedBookAVGLabelController>
{
    int avgCount;
    AVGPlayBackInfo playInfo;

    protected override void InitUIElements()
    {
    }

    Text textTitle
    {
        get
        {
            return uiHolder.GetUIElement<Text>("textTitle");
        }
    }
    Text textDescription
    {
        get
        {
            return uiHolder.GetUIElement<Text>("textDescription");
        }
    }
    Transform transHolder
    {
        get
        {
            return uiHolder.GetUIElement<Transform>("PartButtonGrid");
        }
    }
    Image imageLine
    {
        get
        {
            return uiHolder.GetUIElement<Image>("line");
        }
    }
    Image imageLock
    {
        get
        {
            return uiHolder.GetUIElement<Image>("Lock");
        }
    }

    public void Init(MissionInfo misinfo, AVGPlayBackInfo playBackInfo)
    {
        playInfo = playBackInfo;

        // A negative campaign marks an event mission, shown as Sp plus the absolute value; for
        // example, campaign -2 and sub 3 give Sp2-3.
        if (misinfo.campaign < 0)
            textTitle.text = string.Format("Sp{0}-{1}", Mathf.Abs(misinfo.campaign), misinfo.sub);
        else
            textTitle.text = string.Format("{0}{1}-{2}", Data.ExChangeMissionTypeToString(misinfo.missionType), misinfo.campaign, misinfo.sub);

        if (misinfo.campaign < 0)
        {
            Mission mission = Data.FromMissionInfoSelectMission(misinfo);
            // An event mission unlocks once its win count reaches the bossHpBars value of the
            // prize entry with that mission's id.
            if (mission.winCount >= GameData.listMissionEventPrize.Find(p => p.missionId == mission.missionInfo.id).bossHpBars)
            {
                ShowLabelContent();
            }
            else
            {
                SetLock();
            }
        }
        else
        {
            // A normal mission unlocks when the player has a mission with playInfo.missionId and a
            // best rank above D.
            if (GameData.listMission.Exists(m => m.missionInfo.id == playInfo.missionId && m.bestRank > RTChapterRank.D)) //过站点MissionID判断
            {
                ShowLabelContent();
            }
            else
            {
                SetLock();
            }
        }
    }

    void ShowLabelContent()
    {
        textDescription.text = playInfo.description;
        avgCount = playInfo.arrScripts.Length;
        for (int i = 0; i < avgCount; i++)
        {
            IllustratedBookPlayAVGButtonController button = Prefab.CreatePlayButton(transHolder, i, playInfo.arrScripts[i], playInfo);
            button.gameObject.SetActive(true);
        }
        // The line spans the gaps between buttons at 137 units each; for example, 4 scripts give
        // 411 and one script gives 0.
        imageLine.rectTransform.sizeDelta = new Vector2(137 * (avgCount - 1), imageLine.rectTransform.rect.height);
    }

    void SetLock()
    {
        textDescription.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.剧情情报未解锁_224);
        imageLine.gameObject.SetActive(false);
        imageLock.gameObject.SetActive(true);
    }
}
