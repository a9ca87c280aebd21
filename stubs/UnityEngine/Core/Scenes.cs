// Stand-in for the game engine's scene management (UnityEngine.SceneManagement).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal SceneData d;
        internal Scene(SceneData d) { this.d = d; }
        public string name => d?.name;
        public bool isLoaded => d != null && d.loaded;
        public int handle => d?.handle ?? 0;
        /// <summary>
        /// Unlike Unity, where the build index is the scene's place in the build list and differs
        /// from its handle, this stub returns the handle.
        /// </summary>
        public int buildIndex => d == null ? -1 : d.handle;
        public int rootCount => d?.roots.Count ?? 0;
        /// <summary>
        /// Unlike Unity, whose scene paths end in .unity under the project's asset folder, this
        /// stub builds a path from the scene name alone.
        /// </summary>
        public string path => d == null ? "" : "Scenes/" + d.name + ".scene";
        public bool IsValid() => d != null;
        public GameObject[] GetRootGameObjects() => d?.roots.ToArray() ?? new GameObject[0];
        public bool Equals(Scene o) => d == o.d;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => d?.handle ?? 0;
        public static bool operator ==(Scene a, Scene b) => a.d == b.d;
        public static bool operator !=(Scene a, Scene b) => a.d != b.d;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;
        internal static void RaiseLoaded(Scene s, LoadSceneMode m) => sceneLoaded?.Invoke(s, m);
        internal static void RaiseUnloaded(Scene s) => sceneUnloaded?.Invoke(s);

        public static int sceneCount => Host.loaded.Count;
        public static Scene GetActiveScene() => new Scene(Host.active);
        public static bool SetActiveScene(Scene s)
        {
            if (!s.isLoaded) return false;
            var old = Host.active; Host.active = s.d;
            activeSceneChanged?.Invoke(new Scene(old), s);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(Host.loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(Host.SceneByName(name));
        public static void LoadScene(string sceneName) => Host.RequestLoad(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Host.RequestLoad(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Host.RequestLoadAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Host.RequestLoadAsync(sceneName, mode);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Host.RequestUnload(Host.SceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => Host.RequestUnload(scene.d);
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.tr.parent != null || scene.d == null) return;
            go.sceneData?.roots.Remove(go); scene.d.roots.Add(go); Host.MoveToScene(go, scene.d);
        }
    }
}
