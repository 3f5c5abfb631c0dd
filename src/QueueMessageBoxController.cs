/*
 * Message box for a server queue: Init stores the server name, queue position and wait text,
 * formats them into one localized message, raises the canvas order and keeps the handler. Update
 * counts unscaled seconds and rebuilds the message about once a second from the stored values, and
 * OnClickCancel runs the handler before closing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class QueueMessageBoxController : CommonMessageBoxController
{
    // 界面标签
    private string m_serverName;
    private string m_queuePosition;
    private string m_queueWaitTime;
    float currentTime = 0f;
    float lastTime = 0f;
    private string playerWaitTime;
    public string PlayerWaitTime
    {
        get
        {
            // Splits the elapsed unscaled seconds: 125.7 gives 2 minutes and 5 seconds, each
            // followed by its localized unit word.
            int minutes = Mathf.FloorToInt(currentTime / 60f);
            int seconds = Mathf.FloorToInt(currentTime) % 60;
            return string.Format( "{0}"+ Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.分钟_120) + "{1}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.秒_200), minutes, seconds);
        }
    }
    /// <summary>
    /// 字符条控制器初始化方法
    /// </summary>
    public void Init(string serverName, string queuePosition, string queueWaitTime, UnityAction handler, int orderOffset = 0)
    {
        // 获取传入的界面标签
        m_serverName = serverName;
        m_queuePosition = queuePosition;
        m_queueWaitTime = queueWaitTime;
        // Adds to the prefab's order instead of setting it: an offset of 2 on an order of 10 gives
        // 12.
        GetComponent<Canvas>().sortingOrder += orderOffset;
        string format = Data.GetLang(36029) + "{0}\n" + Data.GetLang(36030)+"</color>" + "\n\n" + Data.GetLang(36031) + "{1}\n" + Data.GetLang(36032)+"{2}</color>" + Data.GetLang(1120);
        text.text = string.Format(format,serverName,queuePosition,queueWaitTime);
        // 设置大小
        this.transform.localScale = new Vector3(1, 1, 1);
        // 赋予点击事件
        this.handler = handler;
        InitExTextElement();
    }
    public override void InitExTextElement()
    {
        base.InitExTextElement();
    }
    /// <summary>
    /// 更新提示内容
    /// </summary>
    public void UpdateContent()
    {
        UpdateContent(m_serverName, m_queuePosition, m_queueWaitTime);
    }

    public void UpdateContent(string serverName, string queuePosition, string queueWaitTime)
    {
        m_serverName = serverName;
        m_queuePosition = queuePosition;
        m_queueWaitTime = queueWaitTime;
        string format = Data.GetLang(36029) + "{0}\n" + Data.GetLang(36030) + "</color>" + "\n\n" + Data.GetLang(36031) + "{1}\n" + Data.GetLang(36032) + "{2}</color>" + Data.GetLang(1120);
        text.text = string.Format(format, serverName, queuePosition, queueWaitTime);
    }

    /// <summary>
    /// 处理点击关闭按钮返回的执行事件
    /// </summary>
    public void OnClickCancel()
    {
        handler();
        this.OnClickClose();
    }

    void Update()
    {
        currentTime += Time.unscaledDeltaTime;

        // The > test first refreshes once over a second has built up; lastTime then jumps to
        // currentTime, and unscaled time keeps it running while timeScale is 0.
        if (currentTime - lastTime > 1f)
        {
            lastTime = currentTime;
            UpdateContent();
        }
    }
}
