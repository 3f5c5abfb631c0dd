// Stand-in for UnityEngine.Events.UnityAction (Unity engine): a listener with no argument.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
