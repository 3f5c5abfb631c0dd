using UnityEngine;
using System.Collections.Generic;

#region 数据集合

/// <summary>
/// 立绘特效实体
/// </summary>
public class AVGEffect
{
    /// <summary>
    /// 特效类别
    /// </summary>
    public AVGEffectType type;

    /// <summary>
    /// 效果序号 
    /// </summary>
    public int typeId = 0;

    /// <summary>
    /// 等待时间
    /// </summary>
    public float delay;

    /// <summary>
    /// 速度
    /// </summary>
    public float speed;
}

/// <summary>
/// 声音属性
/// </summary>
public class VoiceProperty
{
    /// <summary>
    /// 声音类型
    /// </summary>
    public AVGVoiceType type;

    /// <summary>
    /// 声音名称
    /// </summary>
    public string voiceName;

    /// <summary>
    /// 声音数值
    /// </summary>
    public double voiceValue;

    /// <summary>
    /// 声音延迟时间
    /// </summary>
    public float voiceDelay;

    /// <summary>
    /// 声音慢升时间
    /// </summary>
    public float SlowUpDuration;
}

/// <summary>
/// 背景信息
/// </summary>
public class BackgroundInfo
{
    /// <summary>
    /// 背景图片序号
    /// </summary>
    public int backgroundImageNumber;

    /// <summary>
    /// 背景边框序号
    /// </summary>
    public int backgroundFrameNumber;

    /// <summary>
    /// 特效1
    /// </summary>
    public List<AVGEffect> listEffect1 = new List<AVGEffect>();

    /// <summary>
    /// 特效2
    /// </summary>
    public List<AVGEffect> listEffect2 = new List<AVGEffect>();
}

/// <summary>
/// 图片信息
/// </summary>
public class PicInfo
{
    /// <summary>
    /// 图片唯一标识
    /// </summary>
    public string picId;

    /// <summary>
    /// 图片名称
    /// </summary>
    public string picName;

    /// <summary>
    /// 立绘位置
    /// </summary>
    public string picPosition;

    /// <summary>
    /// 是否说话者
    /// </summary>
    public bool isSpeaker;

    /// <summary>
    /// 图片X偏移
    /// </summary>
    public float OffsetX;

    /// <summary>
    /// 图片Y偏移
    /// </summary>
    public float OffsetY;

    /// <summary>
    /// 立绘特效列表
    /// </summary>
    public List<AVGEffect> listEffect = new List<AVGEffect>();
}

/// <summary>
/// 行数据
/// </summary>
public class LineData
{
    /// <summary>
    /// 对话人物
    /// </summary>
    public string dialogueName;

    /// <summary>
    /// 对话内容
    /// </summary>
    public string content;

    /// <summary>
    /// 速度
    /// </summary>
    public float SpeakSpeed;

    /// <summary>
    /// 该行图片配置
    /// </summary>
    public PicInfo[] arrPicInfo;

    /// <summary>
    /// 声音设定
    /// </summary>
    public VoiceProperty[] arrVoiceProperty = new VoiceProperty[4];

    /// <summary>
    /// 背景信息
    /// </summary>
    public BackgroundInfo backgroundInfo = new BackgroundInfo();
}
#endregion
