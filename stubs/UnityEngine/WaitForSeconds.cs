// Stand-in for UnityEngine.WaitForSeconds (Unity engine): a coroutine wait measured on scaled game time.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
