// Stand-in for UnityEngine.MeshCollider (Unity engine): a mesh shape; no mesh is kept, so raycasts pass through it.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
    }
}
