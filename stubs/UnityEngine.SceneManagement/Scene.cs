// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): the name and build index of a loaded scene.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName; } }
        public int buildIndex { get { return EngineHost.SceneIndex(sceneName); } }
        public bool isLoaded { get { return sceneName != null && sceneName == Application.loadedLevelName; } }
    }
}
