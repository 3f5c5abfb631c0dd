// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): an event with no argument that keeps and calls its listeners and its saved calls.
namespace UnityEngine.Events
{
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in Calls())
            {
                call();
            }
            InvokePersistent();
        }
    }
}
