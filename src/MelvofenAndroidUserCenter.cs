/*
 * Wraps a native Android bridge for sign-in, payments, price queries, sharing, support pages and
 * tracking, calling static Java methods through AndroidBehaviour.instance. A request that expects
 * an answer first stores the caller's delegate in a static field and then invokes the native side.
 * The instance methods that take one string message split it on "|@|" (and "|#|" between items),
 * parse the fields and pass the result to the stored delegate. Only the parameterless Init creates
 * the persistent singleton component, so it should run before other calls.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MelvofenAndroidUserCenter : MonoBehaviour {
#region AndroidSDKSettings
	/// <summary>
	/// Credentials that the parameterless Init passes to the native Init.
	/// </summary>
	private const string appId = "YOUR_APP_ID";
	private const string appKey = "YOUR_APP_KEY";
	private const string fuid = "YOUR_FUID";
#endregion
	/// <summary>
	/// The Instance getter creates this on first use, on a new GameObject that survives scene
	/// loads.
	/// </summary>
	private static MelvofenAndroidUserCenter _inst = null;
	
	public string openId = null;

    public delegate void LoginDelegate(int uid, string sid, string fuid, bool isGuest, bool isBindPhoneNum);
    public delegate void GetItemPriceInfoDelegate(List<MelvofenItemDetail> listItemDetail);
    public delegate void IAPBuyResponseDelegate(MelvofenPaymentDetail paymentDetail);

    /// <summary>
    /// Each field holds the callback for the latest request of its kind, so a new request replaces
    /// the earlier caller's callback.
    /// </summary>
    static LoginDelegate s_onLoginCallback = null;
    static GetItemPriceInfoDelegate s_onGetItemInfoCallback = null;
    static IAPBuyResponseDelegate s_onIAPBuyResponseCallback = null;

    public static MelvofenAndroidUserCenter Instance {
        get {
            if (_inst == null) {
				GameObject gameObject = new GameObject("MelvofenAndroidUserCenter");
				_inst = gameObject.AddComponent<MelvofenAndroidUserCenter>();
				DontDestroyOnLoad(gameObject);
			}
            return _inst;
        }
    }

    /// <summary>
    /// Creates the singleton before initialising the native SDK with the built-in credentials; the
    /// three-argument overload skips that step.
    /// </summary>
    public static void Init() {
		if (_inst == null) {
            _inst = Instance;
        }
		Init(appId, appKey, fuid);
    }
    
    public static void Init(string appId, string appKey, string fuid) {
        AndroidBehaviour.instance.CallStatic ("com.solmera.melvofen.bridge.SDKMelvofenBridge", "Init", appId, appKey, fuid);
    }
    
    public static bool Login(LoginDelegate callback) {
        s_onLoginCallback = callback;
        // The returned bool is the native method's own result, while the login details arrive
        // later as a message to OnLogined.
        return AndroidBehaviour.instance.CallStatic<bool> ("com.solmera.melvofen.bridge.SDKMelvofenBridge", "SignIn");
    }

	/// <summary>
	/// For example, "123|@|abc|@|f1|@|true|@|false" gives uid 123 and isGuest true; any fields
	/// after the fifth are ignored.
	/// </summary>
	void OnLogined(string msg) {
		string[] userDetail = msg.Split(new string[] { "|@|" }, System.StringSplitOptions.None);
        // With fewer than five fields, the callback gets uid 0, empty strings and both flags
        // false.
        if (userDetail.Length < 5) {
            s_onLoginCallback(0, string.Empty, string.Empty, false, false);
            return ;
        }
        // bool.Parse ignores letter case, so "True" and "true" both work; a uid that isn't an
        // integer makes int.Parse throw.
        if (s_onLoginCallback != null) {
            // UserDetail { uid, sid, fuid, isGuest, isBindPhoneNum }
            s_onLoginCallback(int.Parse(userDetail[0]), userDetail[1], userDetail[2], bool.Parse(userDetail[3]), bool.Parse(userDetail[4]));
        }
	}

    public static void SignOut() {
        AndroidBehaviour.instance.CallStatic ("com.solmera.melvofen.bridge.SDKMelvofenBridge", "SignOut");
    }

    public static void CompletedTutorial() {
        AndroidBehaviour.instance.CallStatic ("com.solmera.melvofen.bridge.SDKMelvofenBridge", "CompletedTurtorial");
    }
    
    public static void TrackAccount(int level, string serverID) {
        AndroidBehaviour.instance.CallStatic ("com.solmera.melvofen.bridge.SDKMelvofenBridge", "TrackAccount", level, serverID);
    }

    public static void UnlockedAchievement() {
        AndroidBehaviour.instance.CallStatic ("com.solmera.melvofen.bridge.SDKMelvofenBridge", "UnlockedAchievement");
    }

    /// <summary>
    /// Must run as a coroutine. It waits half a second, asks for a screenshot, then waits another
    /// half second so the file has time to be written before it is shared from persistentDataPath.
    /// </summary>
    public static IEnumerator Share()
    {
        yield return new WaitForSeconds(0.5f);
        Application.CaptureScreenshot("PrintScreen.png");
        yield return new WaitForSeconds(0.5f);
        string imagePath = Application.persistentDataPath;
        imagePath += "/PrintScreen.png";
        ShareContentWithImage("https://play.google.com/store/apps/details?id=tw.melvofen.and.snqx", "少女前线真好玩", imagePath);
    }

    public static void ShareContentWithImage(string url, string content, string imagePath) {
        AndroidBehaviour.instance.CallStatic ("com.solmera.melvofen.bridge.SDKMelvofenBridge", "ShareWithImage", url, content, imagePath);
    }
    
    public static void OpenCustomer(string serverID, string playerName, string gameVersion) {
        AndroidBehaviour.instance.CallStatic("com.solmera.melvofen.bridge.SDKMelvofenBridge", "BugReport", serverID, playerName, gameVersion);
    }

    public static void OpenUserCenter(string serverID, string playerName, string gameVersion) {
        AndroidBehaviour.instance.CallStatic ("com.solmera.melvofen.bridge.SDKMelvofenBridge", "UserCenter", serverID, playerName, gameVersion);
    }

    public static void GetGiftWithServerIDAndPlayerName(string serverID, string playerName) {
        AndroidBehaviour.instance.CallStatic ("com.solmera.melvofen.bridge.SDKMelvofenBridge", "GetGiftWithServerIDAndPlayerName", serverID, playerName);
    }

    void OnGetGift(string msg) {
    }

    /// <summary>
    /// Joins the ids with "|@|" and leaves no trailing separator: {"a","b","c"} becomes
    /// "a|@|b|@|c", and an empty array sends an empty string. The reply goes to
    /// OnGetItemsPriceInfo.
    /// </summary>
    public static void GetItemsPriceInfo(string[] arrProductIds, string serverID, GetItemPriceInfoDelegate callback) {
        s_onGetItemInfoCallback = callback;
        string queryIDs = string.Empty;
        for (int i = 0; i < arrProductIds.Length; i++) {
            if (i < arrProductIds.Length - 1) {
                queryIDs += arrProductIds[i] + "|@|";
            } else {
                queryIDs += arrProductIds[i];
            }
        }
        AndroidBehaviour.instance.CallStatic ("com.solmera.melvofen.bridge.SDKMelvofenBridge", "GetItemsPriceInfo", queryIDs, serverID);
    }

    void OnGetItemsPriceInfo(string msg) {
        List<MelvofenItemDetail> list = new List<MelvofenItemDetail>();
    	// An entry with fewer than four fields is skipped, so an empty message leaves the callback
    	// with an empty list.
    	string[] itemsStr = msg.Split(new string[] {"|#|"}, System.StringSplitOptions.None);
    	foreach (string singleItemStr in itemsStr) {
            // xxx|@|234|@|USD|@|TW$ 31.00
    		string[] singleItemParams = singleItemStr.Split(new string[] { "|@|" }, System.StringSplitOptions.None);
    		if (singleItemParams.Length < 4) {
    			continue;
    		}
            // The amount is parsed with the invariant culture, so "234" or "31.00" reads the same
            // on any device locale. The float is widened to double.
            MelvofenItemDetail detail = new MelvofenItemDetail(singleItemParams[0], 
                float.Parse(singleItemParams[1], System.Globalization.CultureInfo.InvariantCulture), singleItemParams[2], singleItemParams[3]);
            list.Add(detail);
    	}
        s_onGetItemInfoCallback(list);
    }

    /// <summary>
    /// The result comes back through OnMelvofenWillPay, OnMelvofenDidPay or OnMelvofenPayCancelled,
    /// and all of them report to this callback.
    /// </summary>
    public static void PayWithProductID(string productID, string serverID, string mark, int level, IAPBuyResponseDelegate callback) {
        s_onIAPBuyResponseCallback = callback;
        AndroidBehaviour.instance.CallStatic("com.solmera.melvofen.bridge.SDKMelvofenBridge", "PayWithProductID", productID, serverID, mark, level);
    }

	/// <summary>
	/// Reports state 1 from product id, price, currency and quantity. For the sample line this
	/// gives price 348 and quantity 1. An empty message reports null.
	/// </summary>
	void OnMelvofenWillPay(string msg) {
        if (string.IsNullOrEmpty(msg)) {
            s_onIAPBuyResponseCallback(null);
            return;
        }
		string[] arrstring = msg.Split(new string[] {"|@|"}, System.StringSplitOptions.None);
		// melvofen.gems6 348.00 TWD 1 1
		MelvofenPaymentDetail detail = new MelvofenPaymentDetail(arrstring[0], 
            float.Parse(arrstring[1]), arrstring[2], int.Parse(arrstring[3]), 1);
        s_onIAPBuyResponseCallback(detail);
	}

	/// <summary>
	/// Takes the same first four fields as OnMelvofenWillPay plus a fifth, stored as mark, and
	/// reports state 2. The message needs at least five fields.
	/// </summary>
	void OnMelvofenDidPay(string msg) {
        if (string.IsNullOrEmpty(msg)) {
            s_onIAPBuyResponseCallback(null);
            return;
        }
		string[] arrstring = msg.Split(new string[] {"|@|"}, System.StringSplitOptions.None);
		// melvofen.gems6 348.00 TWD 1 1
        MelvofenPaymentDetail detail = new MelvofenPaymentDetail(arrstring[0], 
            float.Parse(arrstring[1]), arrstring[2], int.Parse(arrstring[3]),
            2, arrstring[4]);
        s_onIAPBuyResponseCallback(detail);
	}

	/// <summary>
	/// The whole message becomes mark, and product, price and state keep their default values.
	/// </summary>
	void OnMelvofenPayCancelled(string msg) {
        if (string.IsNullOrEmpty(msg)) {
            s_onIAPBuyResponseCallback(null);
            return;
        }
        MelvofenPaymentDetail detail = new MelvofenPaymentDetail(msg);
        s_onIAPBuyResponseCallback(detail);
	}
}
