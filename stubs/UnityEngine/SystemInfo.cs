// Stand-in for UnityEngine.SystemInfo (Unity engine): what the device supports; rendering is no-op, so no image effects.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static bool supportsImageEffects { get { return false; } }
    }
}
