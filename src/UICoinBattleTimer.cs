/*
 * Counts down a battle time limit on a Text and runs an optional callback when it runs out.
 * SetTimer stores the limit and callback and starts a coroutine that works out the remaining time
 * each frame from BattleController's current battle time, then hides the text.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class UICoinBattleTimer : MonoBehaviour
{
    Text timerText;
    public static UICoinBattleTimer Instance;
    float secondCount = 0f;
    Action callBack;
    void Awake() {
        Instance = this;
    }
    public void SetTimer(float _secondCount, Action _callBack = null) {
        timerText = this.GetComponent<Text>();
        secondCount = _secondCount;
        callBack = _callBack;
        timerText.text = secondCount.ToString("00''00");
        timerText.gameObject.SetActive(true);
        StartCoroutine(SetTime());
    }
    IEnumerator SetTime() {
        float leftTime = secondCount;

        while (leftTime > 0) {
            // Remaining time is recomputed from the battle clock each frame rather than counted
            // down locally.
            leftTime = secondCount - GF.Battle.BattleController.Instance.CurBattleTime;
            // The decimal point becomes two apostrophes, so 12.5 shows as 12''50.
            string strTimerText = Math.Round(leftTime, 2).ToString("F2").Replace(".", "''");
            timerText.text = strTimerText;
            yield return null;
        }
        if (callBack != null)
            callBack();
        timerText.gameObject.SetActive(false);
    }
}
