/*
 * Handles the HTTP calls that come before play and during purchases, through a lazily created
 * ServerInfo component that survives scene loads. RequestServerList must run first: it sets
 * SERVER_ADDR, which the product, order and banner requests post to. The server list comes back as
 * XML and fills the static listServer, the audit flag, the website URL and the version strings,
 * and it stops the flow when the local client version is lower. Product JSON becomes PayProduct
 * and MallGood entries, whose store prices are then filled in by the Android user center. Each
 * request runs as a coroutine that waits for its WWW and then calls back.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using LitJson;
using System;
using System.Xml;
using System.Collections.Generic;

public class PayProduct {
	public string channelId;
	public string appStoreBundleId;
	public string googlePlayProductId;
	public string productType;
	public string localizedPrice;
	public string productId;
	public double price;
	public string productName;
	public string productDesc;
	public int gemValue;

	/// <summary>
	/// The id, product_type, price, title, description and channel_id keys are read without a
	/// check; third_product_id and gem are optional, leaving null or 0 when absent.
	/// </summary>
	public PayProduct(JsonData jsonData) {
		productId = jsonData["id"].String;
		productType = jsonData["product_type"].String;
		price = jsonData["price"].Double;
		productName = jsonData["title"].String;
		productDesc = jsonData["description"].String;
		channelId = jsonData["channel_id"].String;

		if(jsonData.Contains("third_product_id")) {
			appStoreBundleId = jsonData["third_product_id"].String;
		}

		if (jsonData.Contains("gem")) {
			gemValue = jsonData["gem"].Int;
		}
	}

	public string PriceString {
		// Formats with two decimals, so a price of 6 gives "6.00"; the decimal separator follows
		// the current culture.
		get { return price.ToString("f2"); }
	}
}

/// <summary>
/// The URL fields hold defaults that GetServerListHandle overwrites from each server entry.
/// </summary>
public class Server {
	public string worldId;
	public string addr;
	public string name;
	public bool recommended;
	public ServerCondition conditon;
	public bool nc;
	public string urlSystemNotice = "http://game.example/yy/pc/index.html";
	public string urlUpdataLog = "http://game.example/yy/pc/index.html";
	public string urlRankingReward = "http://adr.transit.game.example/listAward.html";
    public int updateStartTime;
    public int updateEndTime;
    public bool isCheck;//是否为审核服务器
}

public class ServerInfo : MonoBehaviour {
	public delegate void GenerateOrderIdDelegate(string orderId);

	public const string MELVOFEN_CHANNLE_ID = "as_evrato";

	private static ServerInfo instance;
	public static string DebugChannel = string.Empty;

	public static bool useDebugServerList = true;
    public static List<Server> listServer = new List<Server>();

	public static ServerInfo Instance {
		get {
			if (instance == null) {
				// Creates a new GameObject holding the component on first access and marks it to
				// survive scene loads.
				instance = new GameObject("ServerInfo").AddComponent<ServerInfo>();
				DontDestroyOnLoad(instance.gameObject);
			}

			return instance;
		}
	}

	public string SERVER_ADDR;
	public bool isAudit = false;//是否为提审包

	public string dataVersion; //服务器版本
	public string clientVersion;// 服务器版本

	public string officialWebsiteUrl = "http://game.example";

	/// <summary>
	/// 拉取服务器列表
	/// </summary>
	/// <param name="callback"></param>
	public void RequestServerList(Action<List<Server>> callback) {
		SetDefaultServerAddress();

		string url = string.Empty;

		WWWForm form = new WWWForm();

		url = SERVER_ADDR;

		form.AddField("c", "game");
		form.AddField("a", "serverList");
		form.AddField("channel", MELVOFEN_CHANNLE_ID);
		form.AddField("platformChannelId", ApplicationConfigData.PlatformChannelId);

		form.AddField("check_version", ConfigData.clientVersion);
		// The random field makes each request body differ.
		form.AddField("rnd", UnityEngine.Random.Range(0, 1000000));

		NDebug.Log(string.Format("request serverlist data: \n{0}?{1}", url, Encoding.UTF8.GetString(form.data)));

		WWW www = new WWW(url, form);
		// The callback is not run here; GetServerListHandle runs it after the response is parsed
		// and the version check passes.
		StartCoroutine(GetServerListHandle(www, callback));

		ConnectionController.print(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.正在获取服务器列表_67));
	}


	/// <summary>
	/// 处理返回的服务器列表 并添加到服务器列表
	/// </summary>
	/// <param name="www"></param>
	/// <returns></returns>
	private System.Collections.IEnumerator GetServerListHandle(WWW www, Action<List<Server>> callback) {
        yield return www;

        ConnectionController.listServer = new List<Server>();

		ConnectionController.CloseConsole();

		NDebug.Log(www.text);

        // The static list is cleared before parsing; entries added before a parse failure stay in
        // it.
        listServer.Clear();
		try {
			XmlDocument xmlDoc = new XmlDocument();
			// A null resolver keeps LoadXml from fetching any external resource that the response
			// refers to.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(www.text);
			XmlElement xmlRootElement = xmlDoc.DocumentElement;

			int count = 0;
			// Each child node must contain every element read below; a missing one makes the
			// indexer return null and throw, which the catch turns into a message box with
			// ReLogin, and the callback never runs.
			foreach (XmlNode xn in xmlRootElement.ChildNodes) {
				Server serverInfo = new Server();
				serverInfo.worldId = xn["worldId"].InnerText;
				serverInfo.addr = xn["addr"].InnerText;
				serverInfo.name = xn["name"].InnerText;
				serverInfo.recommended = Convert.ToBoolean(Convert.ToInt32(xn["recommended"].InnerText));
				serverInfo.conditon = (ServerCondition)(Convert.ToInt32(xn["condition"].InnerText));
				serverInfo.urlSystemNotice = xn["notice_url"].InnerText;
				serverInfo.urlUpdataLog = xn["update_log_url"].InnerText;
				serverInfo.updateStartTime = Convert.ToInt32(xn["update_start_time"].InnerText);
				serverInfo.updateEndTime = Convert.ToInt32(xn["update_end_time"].InnerText);
                if (xn.SelectSingleNode("is_check") != null)
                {
                    // Once any server entry has is_check equal to 1, isAudit stays true for the
                    // rest of the loop.
                    if (!isAudit)
                    {
                        isAudit = xn["is_check"].InnerText == "1";
                    }
                    serverInfo.isCheck = xn["is_check"].InnerText == "1";
                }

                // A later entry with a non-empty platform element overwrites an earlier one, so
                // the last such entry wins.
                if((xn.SelectSingleNode("platform") != null) && !string.IsNullOrEmpty(xn["platform"].InnerText)) {
					officialWebsiteUrl = xn["platform"].InnerText;
				}

				listServer.Add(serverInfo);

				// The counter makes only the first server entry supply the client and data
				// versions.
				if (count == 0) {
					this.clientVersion = xn["client_version"].InnerText;
					this.dataVersion = xn["data_version"].InnerText;

					count++;

					NDebug.Log(string.Format("client_version: {0}, data_version: {1}", clientVersion, dataVersion));
				}
			}
		}
		catch (Exception e) {
			CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.获取服务器列表失败请检_69) + e.Message, ConnectionController.ReLogin);
			yield break;
		}

		// Both version strings are compared as integers: a local 105 against a server 106 shows
		// the message, opens the website and quits, and the callback is skipped.
		if (Convert.ToInt32(ConfigData.clientVersion) < Convert.ToInt32(this.clientVersion)) {
			CommonController.MessageBox(Data.GetLang(100026), delegate {
				Application.OpenURL(officialWebsiteUrl);
                Application.Quit();
			});

			yield break;
		}

		callback(listServer);
    }

	/// <summary>
	/// 设置官网给的地址
	/// </summary>
	private void SetDefaultServerAddress() {
        SERVER_ADDR = "https://sn-list.example/index.php";// 正式地址
	}

	#region Mall payment

	List<PayProduct> listPayProduct;
	bool hasRequestId;

	/// <summary>
	/// Request product list.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void RequestProductList(Action callback, Action validateCallback = null) {
		// The callbacks are kept in fields because the store price lookup finishes later, in
		// GetMelvofenIAPProductInfo.
		callbackGetProductList = callback;
		callbackValidateIAP = validateCallback;

		var form = new WWWForm();

		form.AddField("c", "micasdk");
		form.AddField("a", "getProducts");
		form.AddField("channel_id", ApplicationConfigData.GetChannelId());
		form.AddField("check_version", ConfigData.clientVersion);

		var www = new WWW(SERVER_ADDR, form);

		StartCoroutine(WaitForGetProductInfoResult(www, callback));
		ConnectionController.print(Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.获取商品列表_42));
	}

	private IEnumerator WaitForGetProductInfoResult(WWW www, Action callback) {
		yield return www;

		Request.RequestResult requestInfo = new Request.RequestResult(www);

		listPayProduct = new List<PayProduct>();

		if (requestInfo.resultCode == Request.ResultCode.OK) {
			JsonData jsonData = JsonMapper.ToObject(www.text);

			// Every entry except the last two is read as a product; a response with 5 entries
			// yields products 0 to 2.
			for (int i = 0; i < jsonData.Count-2; i++) {
				PayProduct product = new PayProduct(jsonData[i]);
				listPayProduct.Add(product);

				MallGood good = new MallGood(product);
				// Each product is also appended to GameData.listMallGood, which
				// GetMelvofenIAPProductInfo searches later; it is not cleared here.
				GameData.listMallGood.Add(good);
			}

		}
		else {
			CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.获取商城列表失败_43) + requestInfo.errorInfo);
		}

		// Runs whether or not the request succeeded, before store prices arrive.
		callbackGetProductList();

		var arrProductIds = new List<string>();

		foreach (var pProduct in listPayProduct) {
			// A product without third_product_id adds a null id here.
			arrProductIds.Add(pProduct.appStoreBundleId);
		}

		// Asks the user center for store prices for the current server's world id; the results go
		// to GetMelvofenIAPProductInfo.
		MelvofenAndroidUserCenter.GetItemsPriceInfo(arrProductIds.ToArray(),
			ConnectionController.currentServer.worldId, GetMelvofenIAPProductInfo);
	}

	private void GetMelvofenIAPProductInfo(List<MelvofenItemDetail> listItemDetail) {
		foreach (var itemDetail in listItemDetail) {
			var nItemDetail = itemDetail;
			// Matches the store sku against each MallGood's thirdProductId.
			var product = GameData.listMallGood.Find(delegate(MallGood mallGood) {
				return mallGood.thirdProductId == nItemDetail.sku;
			});

			if (product == null) {
				CommonMessageBoxController.Instance.Show("获取充值列表失败！");
				// Returning at the first unmatched sku leaves the remaining goods without prices,
				// and callbackValidateIAP is not called.
				return;
			}

			product.pointPrice = itemDetail.amount;
			product.currency = itemDetail.currency;
			product.displayPrice = itemDetail.displayPrice;
		}

		if (callbackValidateIAP != null) {
			callbackValidateIAP();
		}
	}

	private Action callbackGetProductList;
	private Action callbackValidateIAP;

	private GenerateOrderIdDelegate onGenerateOrderIdCallback;

    /// <summary>
    /// 发起支付 生成订单
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="callback"></param>
	public void GenerateOrderId4MelvofenPayment(string productId, GenerateOrderIdDelegate callback) {
		// Stored in one field, so a second call before the first response arrives replaces it and
		// both results go to the latest callback.
		onGenerateOrderIdCallback = callback;

		var form = new WWWForm();

		form.AddField("uid", ConnectionController.uid);
		form.AddField("product_id", productId);
		form.AddField("zoneid", ConnectionController.currentServer.worldId);
		
		// The controller and action go in the query string here, not in the form fields.
		string url = SERVER_ADDR + "?c=sdk&a=evrato_order";
		
		var www = new WWW(url, form);

		StartCoroutine(WaitForGenerateOrderIdResult(www));
	}

	private IEnumerator WaitForGenerateOrderIdResult(WWW www) {
		yield return www;

		Request.RequestResult requestInfo = new Request.RequestResult(www);

		listPayProduct = new List<PayProduct>();

		if (requestInfo.resultCode == Request.ResultCode.OK) {
			JsonData jsonData = JsonMapper.ToObject(www.text);

			if (onGenerateOrderIdCallback != null) {
				// The order id is read from the order_id key of the JSON response.
				onGenerateOrderIdCallback(jsonData["order_id"].String);
			}
		}
		else {
		    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.生成订单失败_45) + requestInfo.errorInfo);
            // On failure the callback is not called, only the message box and console close.
            ConnectionController.CloseConsole();
		}
	}

	#endregion


	#region 活动 Banner

	public void RequestEventBannerInfo(Action callback) {
		var form = new WWWForm();
		
		form.AddField("c", "game");
		form.AddField("a", "bannerEvent");
		
		var www = new WWW(SERVER_ADDR, form);
		
		StartCoroutine(WaitForEventBanner(www, callback));
		ConnectionController.print(Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.正在获取活动信息_46));
	}
	
	private IEnumerator WaitForEventBanner(WWW www, Action callback) {
		yield return www;
		
		Request.RequestResult requestResult = new Request.RequestResult(www);
		if (requestResult.resultCode == Request.ResultCode.OK) {
			int curPos = 0;
			GameData.listEventBannerInfo = new List<EventBannerInfo>();
			JsonData jsonData = JsonMapper.ToObject(www.text);
			// Reads entries keyed "0", "1" and so on until the first missing key; keys 0, 1 and 3
			// yield only two banners.
			while (jsonData.Contains(curPos.ToString())) {
				EventBannerInfo eventBanner = new EventBannerInfo(jsonData[curPos.ToString()]);
				GameData.listEventBannerInfo.Add(eventBanner);
				curPos++;
			}
		}
		
		// Runs even on failure, when GameData.listEventBannerInfo is left unchanged.
		callback();
	}

	#endregion
}
