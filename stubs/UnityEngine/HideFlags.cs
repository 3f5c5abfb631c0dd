// Stand-in for UnityEngine.HideFlags (Unity engine): editor visibility and saving flags of an object.
namespace UnityEngine
{
    [System.Flags]
    public enum HideFlags
    {
        None = 0,
        HideAndDontSave = 61
    }
}
