// Stand-in for UnityEngine.SceneManagement and AsyncOperation (engine absent): scenes are built by code registered under their names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's scene loading with scenes built by registered code. Each load makes a fresh
    /// handle and SceneInfo, runs the builder while new objects go into that scene, then raises
    /// sceneLoaded. Loads and unloads queue as actions that run at once outside a frame and
    /// otherwise wait for RunPending.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        /// <summary>
        /// Stored but never read: loads finish regardless, while Unity holds a load at 0.9 progress
        /// until this is true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>
        /// A handler added after Complete never runs here; Unity calls it at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal int handle;

        public string name
        {
            get { return SceneManager.Info(this)?.name; }
        }

        public int buildIndex
        {
            get { return SceneManager.Info(this)?.buildIndex ?? -1; }
        }

        public bool isLoaded
        {
            get { return SceneManager.Info(this)?.loaded ?? false; }
        }

        public bool IsValid()
        {
            return SceneManager.Info(this) != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            Scene self = this;
            return Engine.LiveGameObjects().Where(g => g.transform.parent == null && g.sceneValue == self).ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.handle == b.handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.handle != b.handle;
        }

        public override bool Equals(object obj)
        {
            return obj is Scene other && other.handle == handle;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }

    public static class SceneManager
    {
        internal sealed class SceneInfo
        {
            internal string name;
            internal int buildIndex;
            internal bool loaded;
        }

        sealed class Registered
        {
            internal string name;
            internal int buildIndex;
            internal Action build;
        }

        static readonly List<Registered> registry = new List<Registered>();
        static readonly Dictionary<int, SceneInfo> infos = new Dictionary<int, SceneInfo>();
        static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<Action> pending = new List<Action>();
        static Scene active;
        static Scene building;
        static Scene dontDestroyOnLoad;
        static int nextHandle;

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;

        /// <summary>Registers the code that builds a scene (stand-in only; src/Scenes calls it).</summary>
        public static void Register(int buildIndex, string name, Action build)
        {
            registry.RemoveAll(r => r.name == name || r.buildIndex == buildIndex);
            registry.Add(new Registered { name = name, buildIndex = buildIndex, build = build });
        }

        internal static bool IsRegistered(string name)
        {
            return registry.Any(r => r.name == name);
        }

        internal static SceneInfo Info(Scene scene)
        {
            infos.TryGetValue(scene.handle, out SceneInfo info);
            return info;
        }

        public static int sceneCount
        {
            get { return loaded.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            return loaded[index];
        }

        public static Scene GetActiveScene()
        {
            // Until a load or a new object makes one, this is a Scene with handle 0, which IsValid
            // reports false; Unity always has one active.
            return active;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!loaded.Contains(scene))
            {
                return false;
            }
            active = scene;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            return loaded.FirstOrDefault(s => s.name == name);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            return loaded.FirstOrDefault(s => s.buildIndex == buildIndex);
        }

        internal static Scene SceneForNewObjects()
        {
            if (building.handle != 0)
            {
                return building;
            }
            if (active.handle == 0)
            {
                active = NewScene("Untitled", -1);
                loaded.Add(active);
            }
            return active;
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (dontDestroyOnLoad.handle == 0)
            {
                dontDestroyOnLoad = NewScene("DontDestroyOnLoad", -1);
            }
            root.sceneValue = dontDestroyOnLoad;
        }

        static Scene NewScene(string name, int buildIndex)
        {
            Scene scene = new Scene { handle = ++nextHandle };
            infos[scene.handle] = new SceneInfo { name = name, buildIndex = buildIndex, loaded = true };
            return scene;
        }

        /// <summary>A scene with no registered builder loads empty.</summary>
        static Registered Find(string name)
        {
            // Unity instead logs an error and loads nothing for a name it doesn't know.
            return registry.FirstOrDefault(r => r.name == name) ?? new Registered { name = name, buildIndex = -1, build = () => { } };
        }

        static Registered Find(int buildIndex)
        {
            Registered found = registry.FirstOrDefault(r => r.buildIndex == buildIndex);
            if (found == null)
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded: no builder is registered for it.");
            }
            return found;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(Find(sceneName), mode, new AsyncOperation());
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Queue(Find(sceneBuildIndex), LoadSceneMode.Single, new AsyncOperation());
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation { isDone = false };
            Queue(Find(sceneName), mode, operation);
            return operation;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation { isDone = false };
            Queue(Find(sceneBuildIndex), mode, operation);
            return operation;
        }

        static void Queue(Registered scene, LoadSceneMode mode, AsyncOperation operation)
        {
            if (scene == null)
            {
                return;
            }
            pending.Add(() =>
            {
                Load(scene, mode);
                operation.Complete();
            });
            // Outside a frame the load runs before this call returns, so LoadSceneAsync hands back
            // a finished operation; Unity never finishes a load within the starting call.
            if (!Engine.InFrame)
            {
                RunPending();
            }
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // The last loaded scene may be unloaded here; Unity refuses that.
            if (!loaded.Contains(scene))
            {
                return null;
            }
            AsyncOperation operation = new AsyncOperation { isDone = false };
            pending.Add(() =>
            {
                Unload(scene);
                operation.Complete();
            });
            if (!Engine.InFrame)
            {
                RunPending();
            }
            return operation;
        }

        internal static void RunPending()
        {
            while (pending.Count > 0)
            {
                Action next = pending[0];
                pending.RemoveAt(0);
                next();
            }
        }

        static void Load(Registered registered, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (Scene scene in loaded.ToList())
                {
                    Unload(scene);
                }
            }
            Scene created = NewScene(registered.name, registered.buildIndex);
            loaded.Add(created);
            if (mode == LoadSceneMode.Single || active.handle == 0)
            {
                active = created;
            }
            Scene outer = building;
            building = created;
            using (Engine.Build())
            {
                try
                {
                    registered.build();
                }
                finally
                {
                    building = outer;
                }
            }
            Time.LevelLoaded();
            sceneLoaded?.Invoke(created, mode);
        }

        /// <summary>Every object of the scene is disabled before any of them is destroyed.</summary>
        static void Unload(Scene scene)
        {
            GameObject[] roots = scene.GetRootGameObjects();
            foreach (GameObject root in roots)
            {
                Engine.Sleep(root);
            }
            foreach (GameObject root in roots)
            {
                Engine.DestroyNow(root);
            }
            loaded.Remove(scene);
            infos[scene.handle].loaded = false;
            if (active == scene)
            {
                active = loaded.FirstOrDefault();
            }
            sceneUnloaded?.Invoke(scene);
        }

        internal static void Clear()
        {
            loaded.Clear();
            pending.Clear();
            infos.Clear();
            active = default;
            building = default;
            dontDestroyOnLoad = default;
        }
    }
}
