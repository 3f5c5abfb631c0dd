// Stand-in for UnityEngine.MeshRenderer (Unity engine): a renderer of a mesh; drawing is no-op.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
