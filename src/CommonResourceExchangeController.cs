/*
 * Shows a floating change amount for one resource. It adds up changes that arrive close together,
 * fades in on the first one and fades out 1.4 seconds after the last one.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonResourceExchangeController : MonoBehaviour
{

    public TweenFade tweenFade;
    private Text _textExchanged;
    private int currentRes;

    /// <summary>
    /// Looks up the first Text under this object on first use and caches it.
    /// </summary>
    public Text textExchanged
    {
        get
        {
            if (_textExchanged == null)
            {
                _textExchanged = GetComponentInChildren<Text>();
            }
            return _textExchanged;
        }
    }

    internal void Exchange(int exchangedRes)
    {
        // A zero change is ignored, so it neither shows the popup nor delays its hide.
        if (exchangedRes == 0)
        {
            return;
        }

        gameObject.SetActive(true);
        if (currentRes == 0)
        {
            Show();
        }

        // Cancels the pending Hide and schedules a new one, so each new change restarts the
        // 1.4-second timer.
        CommonController.CancelInvoke(this, null);
        CommonController.Invoke(new UnityEngine.Events.UnityAction(Hide), 1.4f, this, false);

        currentRes = currentRes + exchangedRes;
        // Running total: a change of +5 then -2 shows "+3", and a negative total shows its own
        // minus sign.
        textExchanged.text = currentRes > 0 ? '+' + currentRes.ToString() : currentRes.ToString();
    }

    public void Show()
    {
        tweenFade.from = 0;
        tweenFade.to = 1;
        tweenFade.duration = 0.2f;
        tweenFade.Play();
    }

    public void Hide()
    {
        tweenFade.from = 1;
        tweenFade.to = 0;
        tweenFade.duration = 0.2f;
        tweenFade.Play();
        // Resets the total so the next Exchange fades the popup in again and starts counting from
        // zero.
        currentRes = 0;
    }

}
