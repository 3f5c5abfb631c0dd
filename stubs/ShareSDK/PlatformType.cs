// Stand-in for cn.sharesdk.unity3d.PlatformType (ShareSDK for Unity): the share targets the game names.
namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        SinaWeibo,
        WeChatMoments
    }
}
