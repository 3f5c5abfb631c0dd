/*
 * Floating label over an enemy team that shows the team's power as a number. It tints a power icon
 * by how that power compares with the mission difficulty, and fades up or down arrows when level
 * corrections make the team stronger or weaker. Start hooks UpdateInfo to the team controller's
 * belong-change handler and OnDestroy clears it, so each change of belong re-runs the refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class DeploymentEnemyFloatingSpotInfo : DeploymentFloatingTeamInfo
{
    public bool isBoss;
    int power;
    Color color = Color.white;
    Text powerText;
    Image powerImage, powerUp, powerDown;
    void Awake()
    {
        transform.localPosition = new Vector3(100000, 100000);//暂时挪位置  自己控制 打开和隐藏
        powerText = transform.FindChild("Power/Text").GetComponent<Text>();
        powerImage = transform.FindChild("Power/Image").GetComponent<Image>();
        powerUp = transform.FindChild("Power/Up").GetComponent<Image>();
        powerDown = transform.FindChild("Power/Down").GetComponent<Image>();
        canvasGroup = transform.GetComponent<CanvasGroup>();
    }

    void Start()
    {
        // Plain assignment, so this replaces any handler already set on the controller.
        deploymentTeamController.currentBelongChangeHandle = UpdateInfo;
        // Both arrows start fully transparent; UpdateInfo fades at most one of them in.
        UITweenManager.SetSelfFade(powerUp.transform, 0.0f);
        UITweenManager.SetSelfFade(powerDown.transform, 0.0f);
    }
    void OnDestroy()
    {
        deploymentTeamController.currentBelongChangeHandle = null;
    }

    public override void UpdateInfo()
    {
        if (transform.FindChild("Title") == null)
        {
            NDebug.LogError(gameObject.name, "");
            return;
        }
        transform.FindChild("Title").gameObject.SetActive(isBoss);
        transform.FindChild("Power").gameObject.SetActive(true);
        DeploymentEnemyTeamController dt = (deploymentTeamController as DeploymentEnemyTeamController);
        NDebug.Log(teamId + "梯队之前战斗力" + dt.EnemyTeamPower);
        dt.Init();
        NDebug.Log(teamId + "梯队之后战斗力" + dt.EnemyTeamPower);
        // Sum of the turn and belong level corrections, and only its sign matters. Above zero
        // shows the up arrow with the wait animation, below zero the down arrow with wait2, and
        // zero hides both arrows and plays wait.
        int correction = dt.enemyTeamInfo.TurnLevelCorrect + dt.enemyTeamInfo.BelongLevelCorrect(deploymentTeamController.currentBelong);
        if (correction > 0)
        {
            NDebug.Log(teamId + "队伍变强！");
            powerUp.DOFade(1, 1.5f).Play();
            powerDown.DOFade(0, 1.5f).Play();
            // The animation is switched only when the skeleton data has one by that name.
            if (dt.skeletonAnimation.skeleton.Data.Animations.Exists(anim => { return anim.Name == "wait"; }))
            {
                dt.skeletonAnimation.state.SetAnimation(0, "wait", true);
            }
        }
        else if (correction < 0)
        {
            NDebug.Log(teamId + "队伍变弱！");
            powerUp.DOFade(0, 1.5f).Play();
            powerDown.DOFade(1, 1.5f).Play();
            if (dt.skeletonAnimation.skeleton.Data.Animations.Exists(anim => { return anim.Name == "wait2"; }))
            {
                dt.skeletonAnimation.state.SetAnimation(0, "wait2", true);
            }
        }
        else
        {
            powerUp.DOFade(0, 1.5f).Play();
            powerDown.DOFade(0, 1.5f).Play();
            if (dt.skeletonAnimation.skeleton.Data.Animations.Exists(anim => { return anim.Name == "wait"; }))
            {
                dt.skeletonAnimation.state.SetAnimation(0, "wait", true);
            }
        }
        int per = (deploymentTeamController as DeploymentEnemyTeamController).EnemyTeamPower;
        Color target = DiffcultColor(per, (int)GameData.currentSelectedMissionInfo.difficulty);
        StartCoroutine(ShowColor(target));
        StartCoroutine(ShowText(per));
    }
    Color DiffcultColor(int currentPower, int missionPower)
    {
        // The three enemy_color factors scale the mission value into rounded upper bounds for
        // white, yellow-orange (1,0.8,0) and orange (1,0.4,0); anything above the third bound is
        // red. For example, with value 1000 and factors 0.8, 1.0 and 1.2, power 750 gives white,
        // 900 yellow-orange, 1100 orange and 1300 red.
        float easyC = Data.GetFloatFromStringArray("enemy_color", 0);
        float normalC = Data.GetFloatFromStringArray("enemy_color", 1);
        float hardC = Data.GetFloatFromStringArray("enemy_color", 2);
        if (currentPower <= Mathf.RoundToInt(missionPower * easyC))
            return Color.white;
        if (currentPower > Mathf.RoundToInt(missionPower * easyC) && currentPower <= Mathf.RoundToInt(missionPower * normalC))
            return new Color(1, 0.8f, 0);
        if (currentPower > Mathf.RoundToInt(missionPower * normalC) && currentPower <= Mathf.RoundToInt(missionPower * hardC))
            return new Color(1, 0.4f, 0);
        return new Color(1, 0, 0);
    }

    IEnumerator ShowText(int target)
    {
        float time = 0;
        while (time < 1f)
        {
            time += Time.deltaTime;
            // Counts from the last shown power to the new one over one second; on the final frame
            // time is at or past 1, so the exact target is shown before power is stored for the
            // next count.
            float current = Mathf.Lerp(power, target, time / 1f);
            powerText.text = ((int)current).ToString();
            yield return 0;
        }
        this.power = target;
    }

    IEnumerator ShowColor(Color target)
    {
        float time = 0;
        while (time < 1f)
        {
            time += Time.deltaTime;
            Color current = Color.Lerp(color, target, time / 1f);
            powerImage.color = current;
            yield return 0;
        }
        color = target;
    }
}
