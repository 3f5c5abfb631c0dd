// Stand-in for UnityEngine.UI.GridLayoutGroup (Unity engine): a grid layout; a plain holder, layout is not computed.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
    }
}
