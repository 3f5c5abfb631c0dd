// Stand-in for UnityEngine.TextAnchor (Unity engine): where text sits in its box.
namespace UnityEngine
{
    public enum TextAnchor
    {
        MiddleLeft = 3
    }
}
