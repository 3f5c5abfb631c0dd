// Stand-in for cn.sharesdk.unity3d.ResponseState (ShareSDK for Unity): the outcome of a share.
namespace cn.sharesdk.unity3d
{
    public enum ResponseState
    {
        Success,
        Fail,
        Cancel
    }
}
