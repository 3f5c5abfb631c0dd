using System;

/// <summary>
/// 横幅类型
/// </summary>
[Serializable]
public enum EventBannerType
{
    /// <summary>
    /// 活动
    /// </summary>
    EventCampaign = 1,
    /// <summary>
    /// 商城
    /// </summary>
    Mall = 2,
    /// <summary>
    /// 出击
    /// </summary>
    Battle = 3,
    /// <summary>
    /// 厂区
    /// </summary>
    Factory = 4,
    /// <summary>
    /// 活动签到
    /// </summary>
    EventAttendance =5,
    /// <summary>
    /// 网站
    /// </summary>
    Website = 6,
    /// <summary>
    /// 家园
    /// </summary>
    Dorm = 7,
    /// <summary>
    /// 七日狂欢
    /// </summary>
    Carnival = 8,
    /// <summary>
    /// 研发
    /// </summary>
    Research = 9
}
