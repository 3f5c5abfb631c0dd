/*
 * Top bar showing four resource counts, refreshed through a static event that any code can fire
 * with TriggerRefershResourceEvent. On each refresh after the first, it compares the new GameData
 * values with the numbers currently shown and passes each difference to that resource's exchange
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonTopController : MonoBehaviour
{
    public delegate void RefreshResourceHandler();

    /// <summary>
    /// Static event shared by every top bar. Each instance subscribes in Awake.
    /// </summary>
    public static RefreshResourceHandler RefershResourceEvent;

    public static void TriggerRefershResourceEvent()
    {
        // With no subscribers, triggering the event does nothing.
        if (RefershResourceEvent != null)
        {
            RefershResourceEvent();
        }
    }

    public Text textMp;
    public Text textAmmo;
    public Text textMre;
    public Text textPart;

    public CommonResourceExchangeController exMp;
    public CommonResourceExchangeController exAmmo;
    public CommonResourceExchangeController exMre;
    public CommonResourceExchangeController exPart;

    /// <summary>
    /// True until the first refresh, which only writes the counts, so no change popup appears when
    /// the bar first opens.
    /// </summary>
    bool isInit = true;

    void OnDestroy()
    {
        // This removes only this bar's subscriber.
        RefershResourceEvent -= RefreshResource;
    }

    void Awake()
    {
        RefershResourceEvent += RefreshResource;
    }

	void Start ()
	{
        RefreshResource();
	}

    public virtual void RefreshResource()
    {
        if (!isInit)
        {
            // The shown text is parsed as the old value: text "100" and mp 130 give +30.
            // Convert.ToInt32 throws if the text isn't an integer.
            exMp.Exchange(GameData.userInfo.mp - System.Convert.ToInt32(textMp.text));
            exAmmo.Exchange(GameData.userInfo.ammo - System.Convert.ToInt32(textAmmo.text));
            exMre.Exchange(GameData.userInfo.mre - System.Convert.ToInt32(textMre.text));
            exPart.Exchange(GameData.userInfo.part - System.Convert.ToInt32(textPart.text));
        }
        else
        {
            isInit = false;

        }

        // Writing the new counts after the differences are taken sets the baseline for the next
        // refresh.
        textMp.text = GameData.userInfo.mp.ToString();
        textAmmo.text = GameData.userInfo.ammo.ToString();
        textMre.text = GameData.userInfo.mre.ToString();
        textPart.text = GameData.userInfo.part.ToString();
    }
}
