// Stand-in for UnityEngine.Events.UnityEvent<T0> (Unity engine): an event with one argument that keeps and calls its listeners and its saved calls.
namespace UnityEngine.Events
{
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls())
            {
                call(arg0);
            }
            InvokePersistent();
        }
    }
}
