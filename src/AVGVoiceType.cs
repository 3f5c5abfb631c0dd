/// <summary>
/// VoiceType
/// </summary>
public enum AVGVoiceType
{
    /// <summary>
    /// 效果音
    /// </summary>
    SE,
    /// <summary>
    /// 背景音乐
    /// </summary>
    BGM
}
