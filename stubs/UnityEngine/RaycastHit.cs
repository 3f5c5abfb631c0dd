// Stand-in for UnityEngine.RaycastHit (Unity engine): what a ray hit; physics is no-op, so raycasts leave it empty.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
    }
}
