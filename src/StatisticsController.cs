/*
 * Exposes a set of game-event methods on a single scene object named StatisticsSystem, which
 * Instance finds lazily. It ties the session calls to Unity's lifecycle: Start keeps the object
 * alive across scene loads and calls GameStart, focus changes call GameStart or GameEnd, and
 * quitting calls GameEnd.
 */
using UnityEngine;

public class StatisticsController : MonoBehaviour
{
    public enum AccountType
    {
        None,
    }

    private const string APP_ID = "YOUR_APP_ID";
    private const string CHANNEL_ID = "GooglePlay";



    private static StatisticsController _inst;

    /// <summary>
    /// Searches the scene only while the cache is empty. If no such object exists, it returns null
    /// and searches again on the next access.
    /// </summary>
    public static StatisticsController Instance
    {
        get
        {
            if (null == _inst)
            {
                GameObject statObj = GameObject.Find("StatisticsSystem");
                if (null != statObj)
                {
                    _inst = statObj.GetComponent<StatisticsController>();
                }
            }

            return _inst;
        }
    }

    public void GameStart()
    {
    }

    public void GameEnd()
    {
    }
    
    public void Register(string userId, AccountType accountType)
    {
    }

    public void Login(string userId, int level)
    {
    }

    public void SetLevel(int level)
    {
    }

    public void Logout()
    {
    }

    //game specific
    public void RewardGem(int num, string reason)
    {
    }

    public void SpendGem(string itemType, int num, int price)
    {
    }

    public void UseContract(GoodItem type, int num = 1)
    {
    }

    public void MissionBegin(string missionId)
    {
    }

    public void MissionComplete(string missionId)
    {
    }

    public void MissionFailed(string missionId, string reason)
    {
    }

    public void PayRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
    }

    public void PaySuccess(string orderId)
    {

    }

	void Start ()
	{
		// Keeping the object through scene loads also keeps the cached _inst pointing at a live
		// component.
		DontDestroyOnLoad(gameObject);
        GameStart();
    }

    void Update()
    {
    }

    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
            GameStart();
        else
            GameEnd();
    }
    void OnApplicationQuit()
    {
        GameEnd();
    }

}
