// Stand-in for UnityEngine.ScreenOrientation (Unity engine): the screen's orientation.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        LandscapeLeft = 3,
        AutoRotation = 5
    }
}
