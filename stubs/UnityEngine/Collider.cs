// Stand-in for UnityEngine.Collider (Unity engine): a physics shape; physics is no-op.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }
}
