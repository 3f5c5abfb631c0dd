// Stand-in for UnityEngine.MeshCollider (Unity engine): a mesh shape; physics is no-op.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
    }
}
