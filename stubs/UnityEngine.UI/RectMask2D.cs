// Stand-in for UnityEngine.UI.RectMask2D (Unity engine): clips children to a rectangle; clipping is a no-op.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class RectMask2D : UIBehaviour
    {
    }
}
