// Stand-in for UnityEngine.AsyncOperation (Unity engine): a background load a coroutine can wait on; here a scene load done by the frame loop.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal string sceneName;
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : (allowSceneActivation ? 0f : 0.9f); } }
        public bool allowSceneActivation { get; set; } = true;
    }
}
