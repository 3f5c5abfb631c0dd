/*
 * Holds client settings as static fields and saves a subset of them as one JSON object in
 * PlayerPrefs under the key SetConfigData. SetSetting writes each saved field plus one boolean per
 * NotificationSetting, named after the enum member. GetSetting reads the string back and assigns
 * only the keys that are present, so a field missing from an older save keeps its current value.
 * When nothing is stored yet, GetSetting first saves the current values and then loads them. A
 * formula from the server, kept in a private field, can switch ResCenter.NORMAL on through
 * CheckHexieOpen.
 */
using UnityEngine;

public enum VoiceLanguageType
{
	None,
	Chenghuo,
	Han,
	Riben,
	Yingqi,
	YingZu,
	CN,
	JP
}

public class ConfigData : MonoBehaviour
{
	public static string clientVersion;
	public static string dataVersion;

	public static bool hexie = false;

	public static int language = 0;

	public static bool autoSupply = true;

	public static bool playBGM = true;

	public static bool playEffect = true;

	public static bool playVoice = true;

    public static bool playReplay = false;

    public static bool showDetialCaptureInfo = true;//夜战自动拍摄时是否展示小黑板

	public static double BGMValue = 0.5;

	public static double EffectValue = 0.5;

	public static double VoiceValue = 0.5;

	public static bool bulletTime = true;

	public static VoiceLanguageType voiceLanguage = VoiceLanguageType.None;

	public static bool autoLock = true;

    public static bool ad = false;

	public static bool aerialViewSpot = true;

    public static bool enemyQuickMove = true;

	/// <summary>
	/// 0所有推送 1作战 2后宅 3自动任务 4修理 5免打扰
	/// </summary>
	public static bool[] _arrLocalNotification = new bool[]{ true, true, true, false, false, true };

	/// <summary>
	/// Member order must match the indices of _arrLocalNotification, because the getter and setter
	/// cast the enum to an index and both save/load loops cast the index back. The member names are
	/// also the JSON keys, so renaming one leaves its saved value unread.
	/// </summary>
	public enum NotificationSetting
	{
		notifiAll,

		notifiOperation,
		//作战
		notifiBp,//后宅通知
		notifiAutoMission,
		notifiFix,
		notifiDnd
	}

    public static string authenticationUrl = string.Empty;

    public static bool gunBreakProtect = true;

    public static bool showBattleMessage = true;

	/// <summary>
	/// 从服务器获取的HX解析公式
	/// </summary>
	private static string svrHexieFormula = string.Empty;

    public static string catchDataWebPlayer = string.Empty;

    public static bool skillPerformance = true;

	/// <summary>
	/// set must be one of the six defined members; any other cast value indexes outside the array.
	/// </summary>
	public static bool GetLocalNotification(ConfigData.NotificationSetting set)
	{
		return ConfigData._arrLocalNotification[(int)set];
	}

	public static void SetLocalNotification(ConfigData.NotificationSetting set, bool value)
	{
		ConfigData._arrLocalNotification[(int)set] = value;
	}

	/// <summary>
	/// Builds the JSON with LitJson and overwrites the stored string. Fields such as hexie,
	/// language, ad and enemyQuickMove are not written here, so GetSetting never restores them.
	/// </summary>
	public static void SetSetting()
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		LitJson.JsonWriter writer = new LitJson.JsonWriter(builder);
		writer.WriteObjectStart();
        
		writer.WritePropertyName("playBGM");
		writer.Write(ConfigData.playBGM);
		writer.WritePropertyName("playEffect");
		writer.Write(ConfigData.playEffect);
		writer.WritePropertyName("playVoice");
		writer.Write(ConfigData.playVoice);
        writer.WritePropertyName("playReplay");
        writer.Write(ConfigData.playReplay);
		writer.WritePropertyName("autoSupply");
		writer.Write(ConfigData.autoSupply);

		writer.WritePropertyName("BGMValue");
		writer.Write(ConfigData.BGMValue);
		writer.WritePropertyName("EffectValue");
		writer.Write(ConfigData.EffectValue);
		writer.WritePropertyName("VoiceValue");
		writer.Write(ConfigData.VoiceValue);
		writer.WritePropertyName("bulletTime");
		writer.Write(ConfigData.bulletTime);
		writer.WritePropertyName("autoLock");
		writer.Write(ConfigData.autoLock);
		writer.WritePropertyName("voiceLanguage");
		// Saved as its integer value; GetSetting converts it back to VoiceLanguageType.
		writer.Write((int)ConfigData.voiceLanguage);
        writer.WritePropertyName("aerialViewSpot");
        writer.Write(ConfigData.aerialViewSpot);
		writer.WritePropertyName("skillPerformance");
		writer.Write(ConfigData.skillPerformance);

        writer.WritePropertyName("gunBreakProtect");
        writer.Write(gunBreakProtect);

        writer.WritePropertyName("showBattleMessage");
        writer.Write(showBattleMessage);

		// With the default array this writes notifiAll, notifiOperation, notifiBp and notifiDnd as
		// true and notifiAutoMission and notifiFix as false.
		for (int i = 0; i < ConfigData._arrLocalNotification.Length; ++i)
		{
			NotificationSetting set = (NotificationSetting)i;
			writer.WritePropertyName(set.ToString());
			writer.Write(ConfigData.GetLocalNotification(set));
		}
		writer.WriteObjectEnd();
		PlayerPrefs.SetString("SetConfigData", builder.ToString());
	}

	public static void GetSetting()
	{
		string text = PlayerPrefs.GetString("SetConfigData");
		// PlayerPrefs.GetString returns an empty string for a missing key, so the first launch
		// takes the else branch.
		if (text != null && text != string.Empty)
		{
			LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(text);
			if (jsonData.Contains("playBGM"))
			{
				ConfigData.playBGM = jsonData["playBGM"].Bool;
			}
			if (jsonData.Contains("playEffect"))
			{
				ConfigData.playEffect = jsonData["playEffect"].Bool;
			}
			if (jsonData.Contains("playVoice"))
			{
				ConfigData.playVoice = jsonData["playVoice"].Bool;
			}
            if (jsonData.Contains("playReplay"))
            {
                ConfigData.playReplay = jsonData["playReplay"].Bool;
            }
			if (jsonData.Contains("autoSupply"))
			{
				ConfigData.autoSupply = jsonData["autoSupply"].Bool;
			}
			if (jsonData.Contains("BGMValue"))
			{
				ConfigData.BGMValue = jsonData["BGMValue"].Double;
			}
			if (jsonData.Contains("EffectValue"))
			{
				ConfigData.EffectValue = jsonData["EffectValue"].Double;
			}
			if (jsonData.Contains("VoiceValue"))
			{
				ConfigData.VoiceValue = jsonData["VoiceValue"].Double;
			}
			if (jsonData.Contains("autoLock"))
			{
				ConfigData.autoLock = jsonData["autoLock"].Bool;
			}
			if (jsonData.Contains("bulletTime"))
			{
				ConfigData.bulletTime = jsonData["bulletTime"].Bool;
			}
            if (jsonData.Contains("gunBreakProtect"))
            {
                ConfigData.gunBreakProtect = jsonData["gunBreakProtect"].Bool;
            }
            if (jsonData.Contains("showBattleMessage"))
            {
                ConfigData.showBattleMessage = jsonData["showBattleMessage"].Bool;
            }

			if (jsonData.Contains("voiceLanguage"))
			{
				ConfigData.voiceLanguage = jsonData["voiceLanguage"].ToEnum<VoiceLanguageType>();
			}
            if (jsonData.Contains("aerialViewSpot"))
            {
                // The stored value is read when the key is present.
                ConfigData.aerialViewSpot = jsonData["aerialViewSpot"].Bool;
            }
			if (jsonData.Contains("skillPerformance"))
			{
				ConfigData.skillPerformance = jsonData["skillPerformance"].Bool;
			}

			// Reads the notification flags back by the same enum-name keys that SetSetting writes.
			for (int i = 0; i < ConfigData._arrLocalNotification.Length; ++i)
			{
				NotificationSetting set = (NotificationSetting)i;
				if (jsonData.Contains(set.ToString()))
				{
					ConfigData.SetLocalNotification(set, jsonData[set.ToString()].Bool);
				}
			}
		}
		else
		{
			// Saves the current values first, so the recursive call finds a non-empty string and
			// goes only one level deep.
			ConfigData.SetSetting();
			ConfigData.GetSetting();
		}
	}

	public static void SetSvrHexieFormula(string strFormula)
	{
		svrHexieFormula = strFormula;
	}

	/// <summary>
	/// Sets ResCenter.NORMAL to true only when a non-empty server formula has been stored and
	/// matches strFormula exactly. It never sets it back to false. Until SetSvrHexieFormula is
	/// called, the field is empty and this method does nothing.
	/// </summary>
	public static void CheckHexieOpen(string strFormula)
	{
		if (svrHexieFormula.Length > 0 && svrHexieFormula == strFormula)
		{
			if(!ResCenter.NORMAL)
				ResCenter.NORMAL = true;
		}
	}
}

/// <summary>
/// Display constants shared by the event screens.
/// </summary>
public static class Config
{
	/// <summary>
	/// Remaining time of an event: {0} days, {1} hours (the same wording as the gashapon timer).
	/// </summary>
	public const string EVENT_TIME_REMAIN_FORMAT = "剩余{0}天{1}小时";
}
