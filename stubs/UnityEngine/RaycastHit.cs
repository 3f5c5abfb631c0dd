// Stand-in for UnityEngine.RaycastHit (Unity engine): what a ray hit: the collider and the point (Physics).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
    }
}
