using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ionic.Zlib;
using LitJson;
using UnityEngine;

/// <summary>
/// Fetches and reads the static tables (catchdata). The CDN serves each data version as a gzip
/// file; it is kept as persistentDataPath/catchdata.dat in the form GameData.ReadCatchDataRawString
/// reads (a BinaryWriter string of the JSON), with its version in PlayerPrefs. Exists while in
/// use: Release removes it.
/// </summary>
public class CatchDataController : MonoBehaviour
{
    /// <summary>
    /// The CDN address of one data version: {0} is the version.
    /// </summary>
    public const string CATCHDATA_URL = "http://catchdata-cdn.example/data/{0}/catchdata.dat";

    private const string PREFS_VERSION = "catchdata_version";

    private static CatchDataController instance;

    public static CatchDataController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("CatchDataController").AddComponent<CatchDataController>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public static string FilePath
    {
        get { return Application.persistentDataPath + "/catchdata.dat"; }
    }

    /// <summary>
    /// The data version of the kept file; empty when there is none.
    /// </summary>
    public static string LocalVersion
    {
        get { return File.Exists(FilePath) ? PlayerPrefs.GetString(PREFS_VERSION, string.Empty) : string.Empty; }
    }

    public static void Release()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
            instance = null;
        }
    }

    /// <summary>
    /// Fetches one data version from the CDN and keeps it; the handler runs once it is written. A
    /// failed fetch asks whether to try again.
    /// </summary>
    public void StartDownloadData(string version, Action handler)
    {
        StartCoroutine(Download(version, handler));
    }

    IEnumerator Download(string version, Action handler)
    {
        ConnectionController.print(Data.GetLang(LanguageConfig.ELANS_TYPE_DOWNLOAD.下载资源_8));
        WWW www = new WWW(string.Format(CATCHDATA_URL, version));
        yield return www;
        string error = www.error;
        string json = null;
        if (error == null)
        {
            try
            {
                json = Gunzip(www.bytes);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
        www.Dispose();
        ConnectionController.CloseConsole();
        if (error != null)
        {
            NDebug.LogError("catchdata " + version + ": " + error);
            CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.网络连接失败是否重试_53), new UnityEngine.Events.UnityAction(() => StartDownloadData(version, handler)));
            yield break;
        }
        using (FileStream fs = new FileStream(FilePath, FileMode.Create, FileAccess.Write))
        using (BinaryWriter bw = new BinaryWriter(fs, Encoding.UTF8))
        {
            bw.Write(json);
        }
        PlayerPrefs.SetString(PREFS_VERSION, version);
        if (handler != null)
        {
            handler();
        }
    }

    /// <summary>
    /// Reads the kept file and hands the parsed tables to the handler (null when there is no file
    /// or it cannot be read). With useCdn, the file may also be a CDN gzip file copied in as it
    /// was served; it is told apart by its first bytes.
    /// </summary>
    public void StartReadData(bool useCdn, Action<JsonData> handler)
    {
        StartCoroutine(Read(useCdn, handler));
    }

    IEnumerator Read(bool useCdn, Action<JsonData> handler)
    {
        ConnectionController.print(Data.GetLang(LanguageConfig.ELANS_TYPE_DOWNLOAD.开始解析数据_12));
        // Lets the message show for a frame before the long parse.
        yield return null;
        JsonData data = null;
        try
        {
            string json = useCdn && IsGzipFile() ? Gunzip(File.ReadAllBytes(FilePath)) : GameData.ReadCatchDataRawString();
            if (!string.IsNullOrEmpty(json))
            {
                data = JsonMapper.ToObject(json);
            }
        }
        catch (Exception e)
        {
            NDebug.LogError("catchdata: " + e.Message);
        }
        ConnectionController.CloseConsole();
        handler(data);
    }

    /// <summary>
    /// Reads the tables of the current data version: the kept file when it is of that version,
    /// else (with useCdn) the version is fetched first. The current version is the one the server
    /// list gave; without a server list yet, it is asked for first.
    /// </summary>
    public void SearchReadData(bool useCdn, Action<JsonData> handler)
    {
        string version = !string.IsNullOrEmpty(ConfigData.dataVersion) ? ConfigData.dataVersion : ServerInfo.Instance.dataVersion;
        if (string.IsNullOrEmpty(version) && useCdn)
        {
            ServerInfo.Instance.RequestServerList((List<Server> list) => SearchReadData(useCdn, handler, ServerInfo.Instance.dataVersion));
            return;
        }
        SearchReadData(useCdn, handler, version);
    }

    void SearchReadData(bool useCdn, Action<JsonData> handler, string version)
    {
        if (!useCdn || (LocalVersion != string.Empty && LocalVersion == version))
        {
            StartReadData(useCdn, handler);
        }
        else
        {
            StartDownloadData(version, () => StartReadData(useCdn, handler));
        }
    }

    bool IsGzipFile()
    {
        if (!File.Exists(FilePath))
        {
            return false;
        }
        using (FileStream fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
        {
            return fs.ReadByte() == 0x1f && fs.ReadByte() == 0x8b;
        }
    }

    static string Gunzip(byte[] data)
    {
        using (MemoryStream input = new MemoryStream(data))
        using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
        using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
        {
            return reader.ReadToEnd();
        }
    }
}
