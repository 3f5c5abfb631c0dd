// Stand-in for UnityEngine.Collider (Unity engine): a physics shape; raycasts hit the enabled ones of active objects (Physics).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }
}
