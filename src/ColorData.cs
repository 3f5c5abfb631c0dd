using UnityEngine;

/// <summary>
/// Shared UI colours, given in the 0..1 range or as 0..255 bytes.
/// </summary>
public class ColorData : MonoBehaviour {

    /// <summary>
    /// 橙色，正常
    /// </summary>
    public static readonly Color orange = new Color(1f, 0.6627451f, 0f);

    /// <summary>
    /// 绿色，忠贞大于90
    /// </summary>
    public static readonly Color green = new Color(0.43137255f, 0.8627451f, 0.78431374f);

    /// <summary>
    /// 蓝色，忠贞30-59
    /// </summary>
    public static readonly Color blue = new Color(0.5882353f, 0.78431374f, 0.98039216f);

    /// <summary>
    /// 红色，忠贞小于30
    /// </summary>
    public static readonly Color red = Color.red;

    /// <summary>
    /// 响应色，报警
    /// </summary>
    public static readonly Color alarm = new Color(1f, 0.3137255f, 0.003921569f);

    /// <summary>
    /// 响应色，任务
    /// </summary>
    public static readonly Color mission = new Color(1f, 0.7058824f, 0f);

    /// <summary>
    /// 响应色，修理
    /// </summary>
    public static readonly Color fix = new Color(0.56078434f, 0.7647059f, 0.12156863f);

    /// <summary>
    /// 响应色，研发
    /// </summary>
    public static readonly Color reserch = new Color(0f, 0.69411767f, 1f);

    /// <summary>
    /// 不可用色，基色，灰色
    /// </summary>
    public static readonly Color grey = new Color(0.5882353f, 0.5882353f, 0.5882353f);

    /// <summary>
    /// 浅蓝，强调色，可提示错误信息
    /// </summary>
    public static readonly Color lightBlue = new Color(0.043137256f, 0.5647059f, 1f);

    /// <summary>
    /// 消耗色
    /// </summary>
    public static readonly Color goldYellow = new Color(1f, 0.70980394f, 0f);

    /// <summary>
    /// 警告红
    /// </summary>
    public static readonly Color32 warningRed = new Color32(255, 8, 8, 255);

    /// <summary>
    /// 名称白色
    /// </summary>
    public static readonly Color32 white = new Color32(255, 255, 255, 255);

    /// <summary>
    /// 装备等级颜色(1-6)
    /// </summary>
    private static readonly Color32[] equipRank = new Color32[]
    {
        new Color(),
        new Color(),
        new Color32(255, 255, 255, 255),
        new Color32(94, 180, 216, 255),
        new Color32(143, 195, 31, 255),
        new Color32(255, 216, 0, 255),
        new Color32(244, 54, 65, 255)
    };

    /// <summary>
    /// 枪炮等级颜色(1-6)
    /// </summary>
    private static readonly Color32[] gunRank = new Color32[]
    {
        new Color32(),
        new Color32(),
        Color.white,
        new Color32(111, 221, 203, 255),
        new Color32(210, 224, 92, 255),
        new Color32(255, 180, 0, 255),
        new Color32(255, 79, 0, 255)
    };

    /// <summary>
    /// 装备等级颜色(1-6)
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    public static Color EquipRankColor(int rank)
    {
        // The rank is used as a raw index. Any value outside 0..6 throws IndexOutOfRangeException.
        return equipRank[rank];
    }

    /// <summary>
    /// 装备等级颜色(1-6)
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    public static Color EquipRankColor(EquipRank rank)
    {
        // The enum value is used directly as the index, so its numbering must match the array
        // slots.
        return equipRank[(int)rank];
    }

    /// <summary>
    /// 枪炮等级颜色(1-6)
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    public static Color GunRankColor(int rank)
    {
        // Same layout and range as EquipRankColor: 0..6, with slots 0 and 1 transparent.
        return gunRank[rank];
    }
}
