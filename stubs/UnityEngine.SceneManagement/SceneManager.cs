// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): scene loads go to the scene builders registered with EngineHost.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Additive) EngineHost.LoadSceneNow(sceneName, true);
            else EngineHost.LoadScene(sceneName);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineHost.LoadSceneAsync(sceneName); }
        /// <summary>
        /// This stub ignores the mode, while Unity's Additive keeps the loaded scenes.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return EngineHost.LoadSceneAsync(sceneName); }
    }
}
