// Stand-in for UnityEngine.CanvasRenderer (Unity engine): the part that draws a UI graphic; drawing is no-op.
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        public void SetMesh(Mesh mesh) { }
    }
}
