// Stand-in for UnityEngine.UI.LayoutGroup (Unity engine): base of the layout groups; layout is not computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutGroup : UIBehaviour
    {
    }
}
