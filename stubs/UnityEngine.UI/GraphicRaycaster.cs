// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity engine): finds the UI under the pointer; here only switched on and off.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
