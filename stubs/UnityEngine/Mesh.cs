// Stand-in for UnityEngine.Mesh (Unity engine): a blank mesh; geometry is not kept.
namespace UnityEngine
{
    public class Mesh : Object
    {
    }
}
