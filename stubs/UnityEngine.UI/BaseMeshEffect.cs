// Stand-in for UnityEngine.UI.BaseMeshEffect (Unity engine): base of the effects that change a Graphic's mesh; no-op.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class BaseMeshEffect : UIBehaviour
    {
    }
}
