/*
 * Scrolls a child Text leftwards when it is wider than this element, pausing timerDelay seconds
 * before and after each pass, and otherwise leaves it still with the mask off. SetText and
 * OnEnable both rebuild the scroll: stop any running pass, reset the position, then switch on a
 * RectMask2D to clip the overflow.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RollingText : _tBaseUIElement<RollingText>
{
    public float rollSpeed = 2.2f;
    public float timerDelay = 3f;

    private Coroutine coroutineRolling;

    private float rollingdistance;

    public Text text
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Text");
        }
    }

    protected override void InitUIElements()
    {
    }

    public void SetText(string t)
    {
        text.text = t;
        UpdateRollingInfo();
    }

    void OnEnable()
    {
        UpdateRollingInfo();
    }

    private void OnDisable()
    {
        if (coroutineRolling != null){
            StopCoroutine(this.coroutineRolling);
        }
    }

    void UpdateRollingInfo()
    {
        // Coroutines cannot start on an inactive object, so nothing happens here; OnEnable repeats
        // the work once it is active.
        if (!isActiveAndEnabled){
            return;
        }

        if (coroutineRolling != null){
            StopCoroutine(coroutineRolling);
            coroutineRolling = null;
        }

        ResetPos();

        if (rectTransform.rect.width >= text.preferredWidth){
            SetMask(false);
        }
        else{
            SetMask(true);

            // For a width of 200 and text 500 wide, the text starts at x = -100 and moves until
            // about x = -400.
            rollingdistance = rectTransform.rect.width / 2 - text.preferredWidth;

            this.coroutineRolling = StartCoroutine(Rolling());
        }
    }

    void ResetPos()
    {
        text.transform.localPosition = new Vector3(-rectTransform.rect.width / 2, 0f, 0f);
    }

    private IEnumerator Rolling()
    {
        while(true)
        {
            ResetPos();
            yield return new WaitForSeconds(timerDelay);

            while (text.transform.localPosition.x >= rollingdistance)
            {
                // Moves rollSpeed units per frame, not per second, so the speed follows the frame
                // rate.
                text.transform.localPosition -= new Vector3(rollSpeed, 0f);
                yield return 0;
            }

            yield return new WaitForSeconds(timerDelay);
        }
    }

    //设置遮罩组件是否启用
    void SetMask(bool isMask)
    {
        RectMask2D rectMask2D = this.GetComponent<RectMask2D>();
        if (isMask)
        {
            if (rectMask2D == null){
                rectMask2D = this.gameObject.AddComponent<RectMask2D>();
            }
            ((Behaviour)rectMask2D).enabled = true;
        }
        else
        {
            if (rectMask2D != null){
                rectMask2D.enabled = false;
            }
        }
    }
}
