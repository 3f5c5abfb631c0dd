/*
 * Shows one achievement entry: completed or ongoing visuals, reward amounts, progress, and an
 * extra-reward line that scrolls sideways when it is too long. Init sets the scroll state to 0,
 * and Update then decides once whether to schedule ScrollRewardText. That method keeps
 * rescheduling itself through CommonController.Invoke until OnDisable or the next Init cancels it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IllustratedBookAchievementItemController : _tBaseUIElement<IllustratedBookAchievementItemController>
{
    GameObject gobjBottomCompleted { get { return uiHolder.GetUIElement<GameObject>("BottomCompleted"); } }
    GameObject gobjBottomOngoing { get { return uiHolder.GetUIElement<GameObject>("BottomOngoing"); } }
    GameObject gobjTrophyCompleted { get { return uiHolder.GetUIElement<GameObject>("TrophyCompleted"); } }
    GameObject gobjTrophyOngoing { get { return uiHolder.GetUIElement<GameObject>("TrophyOngoing"); } }
    Text textTitle { get { return uiHolder.GetUIElement<Text>("Title"); } }
    Text textContent { get { return uiHolder.GetUIElement<Text>("Content"); } }
    Text textMP { get { return uiHolder.GetUIElement<Text>("Reward/mp"); } }
    Text textAMMO { get { return uiHolder.GetUIElement<Text>("Reward/ammo"); } }
    Text textMRE { get { return uiHolder.GetUIElement<Text>("Reward/mre"); } }
    Text textPART { get { return uiHolder.GetUIElement<Text>("Reward/part"); } }
    Text textRewardExtra { get { return uiHolder.GetUIElement<Text>("Reward/Mask/extra"); } }
    Image imageProgressBar { get { return uiHolder.GetUIElement<Image>("Progress/ProgressBar"); } }
    Text textProgress { get { return uiHolder.GetUIElement<Text>("Progress/TextProgress"); } }
    GameObject gobjProgressCompleted { get { return uiHolder.GetUIElement<GameObject>("ProgressCompleted"); } }
    GameObject gobjProgressOngoing { get { return uiHolder.GetUIElement<GameObject>("Progress"); } }

    protected override void InitUIElements() { }

    public void Init(AchievementInfo info)
    {
        // Progress counts as 0 when the dictionary has no entry for this achievement type.
        int iProgress = 0;
        if (GameData.dictionaryAchievementProgress.ContainsKey(info.typeName))
        {
            iProgress = GameData.dictionaryAchievementProgress[info.typeName];
        }

        // Complete once progress reaches the target count, so a progress above the count still
        // shows as complete.
        bool bComplete = iProgress >= info.count;
        gobjBottomCompleted.SetActive(bComplete);
        gobjBottomOngoing.SetActive(!bComplete);
        gobjTrophyCompleted.SetActive(bComplete);
        gobjTrophyOngoing.SetActive(!bComplete);
        textTitle.text = info.title;
        textContent.text = info.content;
        textMP.text = info.package.mp.ToString();
        textAMMO.text = info.package.ammo.ToString();
        textMRE.text = info.package.mre.ToString();
        textPART.text = info.package.part.ToString();
        textRewardExtra.text = info.package.ToString(false, false, 0) + string.Format(Data.GetLang(1180) + "x{0}; ", info.userExp);

        // Items are pooled and initialised again on reuse, so any scroll or tween left from an
        // earlier Init is stopped and the text is reset.
        CommonController.CancelInvoke(this);
        DOTween.Kill(textRewardExtra.rectTransform);
        textRewardExtra.rectTransform.anchoredPosition = REWARD_TEXT_INITIAL_POSITION;
        // Characters minus the number of space-separated parts; for example, 'ab cd ef' has 8
        // characters and 3 parts, which gives 5.
        rewardTextLength = textRewardExtra.text.Length - textRewardExtra.text.Split(' ').Length;
        // Setting 0 makes the next Update decide whether this text scrolls.
        scrollSequence = 0;

        if (bComplete)
        {
            imageProgressBar.fillAmount = 1;
        }
        else
        {
            imageProgressBar.fillAmount = 1.0f * iProgress / info.count;
            textProgress.text = string.Format("{0}/{1}", iProgress, info.count);
        }
        gobjProgressCompleted.SetActive(bComplete);
        gobjProgressOngoing.SetActive(!bComplete);
    }

    static readonly Vector2 REWARD_TEXT_INITIAL_POSITION = new Vector2(960, 0);
    int rewardTextLength;
    int scrollSequence;
    void ScrollRewardText()
    {
        textRewardExtra.rectTransform.anchoredPosition = REWARD_TEXT_INITIAL_POSITION;
        // A third of a second per character beyond 12; for example, length 30 gives 6 s. The text
        // moves left 14 units per character after a 2 s delay, and the next run starts 3 s after
        // the scroll ends.
        float duration = (rewardTextLength - 12) / 3.0f;
        CommonController.Invoke(ScrollRewardText, duration + 2f + 3f, this, false);
        textRewardExtra.rectTransform.DOAnchorPosX(960 - (rewardTextLength * 14), (rewardTextLength - 12) / 3.0f).SetEase(Ease.Linear).SetDelay(2f);
    }

    void OnDisable()
    {
        scrollSequence = 0;
        DOTween.Kill(textRewardExtra.rectTransform);
        CommonController.CancelInvoke(this);
    }

    void Update()
    {
        // Runs once per Init: texts longer than 20 get a scroll scheduled in 3 s (state 1), and
        // the others stay put (state -1).
        if (scrollSequence == 0)
        {
            textRewardExtra.rectTransform.anchoredPosition = REWARD_TEXT_INITIAL_POSITION;
            if (rewardTextLength > 20)    // 放不下时才滚动
            {
                CommonController.Invoke(ScrollRewardText, 3f, this, false);
                scrollSequence = 1;
            }
            else
            {
                DOTween.Kill(textRewardExtra.rectTransform);
                scrollSequence = -1;
            }
        }
    }
}
