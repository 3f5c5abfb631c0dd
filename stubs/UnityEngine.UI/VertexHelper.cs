// Stand-in for UnityEngine.UI.VertexHelper (Unity engine): the mesh a Graphic fills; meshes are not built.
namespace UnityEngine.UI
{
    public class VertexHelper
    {
    }
}
