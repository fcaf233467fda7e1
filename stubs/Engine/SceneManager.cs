// Plain stand-in for the engine that lets the scripts run, written for this project.
using System;

namespace UnityEngine.SceneManagement
{
    /// <summary>How a scene is loaded.</summary>
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    /// <summary>A loaded scene (only its name).</summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Scene loading: at the end of the frame the old scene's objects go and the host builds the next one on sceneLoaded.</summary>
    public static class SceneManager
    {
        static string _active = "", _pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = _active };
        public static void LoadScene(string sceneName) => _pending = sceneName;

        internal static void LoadPending()
        {
            if (_pending == null) return;
            _active = _pending;
            _pending = null;
            foreach (GameObject go in EngineLoop.Objects.ToArray())
                if (go.transform.parent == null && !go._prefab) EngineLoop.Kill(go);
            Time._sinceLevelLoad = 0;
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            _active = "";
            _pending = null;
            sceneLoaded = null;
        }
    }
}
