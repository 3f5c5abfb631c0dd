/*
 * 应用程序配置数据
 * */
using UnityEngine;

public class ApplicationConfigData
{
    private const string CHANNEL_ID = "game_channelid";
    private const string USERCENTER_APP_ID = "usercenter_appid";
    private const string USERCENTER_APP_KEY = "usercenter_appkey";
    private const string SHOW_LOG = "show_log";
    private const string PLATFORM_CHANNEL_ID = "platform_channel_id";
    private const string SECOND_PAY_TYPE = "second_pay_type";
    private const string NEED_CONFIRM_PAYMENT = "confirm_payment";   // 华为支付宝限制，充值前是否需要用户输入邮箱

    /// <summary>
    /// Cached AppId; it stays null until a non-empty metadata value has been read on Android.
    /// </summary>
    private static string _appId = null;
    private static string _platformChannelId = null;
    private static string _secondPayType = null;

    /// <summary>
    /// 获取渠道ID
    /// </summary>
    /// <returns></returns>
    public static string GetChannelId()
    {
        // Returns the same fixed string on every platform, without reading Android metadata.
        return "as_tianxia";
    }

    /// <summary>
    /// 获取AppId
    /// </summary>
    public static string AppId
    {
        get
        {
            // Only a non-empty value is cached. Off Android every read returns null, and on
            // Android an empty read is tried again on the next access. The error marker from
            // GetAndroidMetadata is non-empty, so it would be cached.
            if (_appId == null)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    string appId = GetAndroidMetadata(USERCENTER_APP_ID);
                    if (!string.IsNullOrEmpty(appId))
                    {
                        _appId = appId;
                    }
                }
            }
            return _appId;
        }
    }

    /// <summary>
    /// 获取AppKey
    /// </summary>
    public static string GetUserCenterAppKey()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            string appKey = GetAndroidMetadata(USERCENTER_APP_KEY);
            if (!string.IsNullOrEmpty(appKey))
            {
                return appKey;
            }
        }
        // Fallback used when not on Android or when the metadata value is empty.
        return "1234567890";
    }

    /// <summary>
    /// 是否显示Log
    /// </summary>
    /// <returns></returns>
    public static bool GetShowLog()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            string showLog = GetAndroidMetadata(SHOW_LOG);
            // Any non-empty value turns logging on, even text such as "false"; outside Android
            // logging is always on.
            return !string.IsNullOrEmpty(showLog);
        }

        return true;
    }

    /// <summary>
    /// 获取平台渠道ID
    /// </summary>
    public static string PlatformChannelId
    {
        get
        {
            // Always yields an empty string, and the field is overwritten on every read.
            _platformChannelId = string.Empty;
            return _platformChannelId;
        }
    }

    /// <summary>
    /// 获取支付宝、微信支付方式
    /// </summary>
    public static string SecondPayType
    {
        get
        {
            _secondPayType = string.Empty;
            return _secondPayType;
        }
    }

    /// <summary>
    /// 这货，充值之前会让玩家输入邮箱。。 目前只是华为有影响
    /// </summary>
    /// <returns></returns>
    public static bool GetNeedConfirmPayment()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            string need = GetAndroidMetadata(NEED_CONFIRM_PAYMENT);
            // As in GetShowLog, any non-empty value means true; outside Android the answer is
            // false.
            return !string.IsNullOrEmpty(need);
        }

        return false;
    }

    /// <summary>
    /// Calls the static Java method GetMetadata with the current activity and the key, then strips
    /// leading and trailing underscores, so "_abc_" becomes "abc". A null or empty reply gives an
    /// empty string. Any exception gives a fixed non-empty marker, which the boolean getters read
    /// as true.
    /// </summary>
    private static string GetAndroidMetadata(string key)
    {
        try
        {
            string value = TorrerioToolsAndroid.instance.mClass.CallStatic<string>("GetMetadata", TorrerioToolsAndroid.instance.mActivity, key);
            if (!string.IsNullOrEmpty(value))
            {
                return value.Trim(new[] { '_' });
            }
            return string.Empty;
        }
        catch
        {
            return "GetAndroidMetadataField";
        }
    }
}
