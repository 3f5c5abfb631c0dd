// Stand-in for UnityEngine.SceneManagement.LoadSceneMode (Unity engine): replace the scene or add to it.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
}
