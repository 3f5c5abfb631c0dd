// Stand-in for cn.sharesdk.unity3d.ShareType (ShareSDK for Unity): the kind of content shared.
namespace cn.sharesdk.unity3d
{
    public enum ShareType
    {
        Image
    }
}
