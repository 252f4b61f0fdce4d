// Stand-in for the engine's player loop (engine absent): object registry, Unity messages, the frame loop, destroys, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameDelta = 1f / 60f;

        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static int buildDepth;

        /// <summary>Raised each frame after the Update calls and coroutines (tweens, animators, particles).</summary>
        public static event Action Ticked;

        /// <summary>Raised each frame right after the FixedUpdate calls (physics).</summary>
        public static event Action PhysicsStep;

        /// <summary>Raised by Reset, after every object is gone (plug-in stand-ins clear their state).</summary>
        public static event Action Resetting;

        public static bool InFrame { get; private set; }

        public static void Step()
        {
            InFrame = true;
            try
            {
                // Each frame passes the fixed FrameDelta to Time.Advance, whatever real time went
                // by; Unity measures each frame's length instead.
                Time.Advance(FrameDelta);
                SceneManager.RunPending();
                foreach (Behaviour b in Live())
                {
                    if (!b.started && b.awoken && b.isActiveAndEnabled)
                    {
                        b.started = true;
                        Call(b, "Start", null);
                    }
                }
                // FixedUpdate, the physics step and the fixed-update coroutines run exactly once
                // per frame here; Unity runs them as many times as its fixed timestep fits into
                // the elapsed time, which can be zero or several.
                foreach (Behaviour b in Live())
                {
                    if (b.started && b.isActiveAndEnabled)
                    {
                        Call(b, "FixedUpdate", null);
                    }
                }
                PhysicsStep?.Invoke();
                Coroutines.Resume(Coroutines.Phase.FixedUpdate);
                foreach (Behaviour b in Live())
                {
                    if (b.started && b.isActiveAndEnabled)
                    {
                        Call(b, "Update", null);
                    }
                }
                Coroutines.Resume(Coroutines.Phase.Update);
                Ticked?.Invoke();
                foreach (Behaviour b in Live())
                {
                    if (b.started && b.isActiveAndEnabled)
                    {
                        Call(b, "LateUpdate", null);
                    }
                }
                Coroutines.Resume(Coroutines.Phase.EndOfFrame);
                RunDestroys();
                SceneManager.RunPending();
                // What scene loads and unloads asked to destroy is gone before the next frame too.
                RunDestroys();
            }
            finally
            {
                InFrame = false;
                Input.EndFrame();
            }
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameDelta));
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>Runs frames until the condition holds or the time runs out; answers whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0f; t < maxSeconds; t += FrameDelta)
            {
                if (condition())
                {
                    return true;
                }
                Step();
            }
            return condition();
        }

        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToList())
            {
                if (!go.destroyed && go.transform.parentValue == null)
                {
                    DestroyNow(go);
                }
            }
            gameObjects.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            buildDepth = 0;
            Coroutines.Clear();
            SceneManager.Clear();
            Time.Clear();
            Input.Clear();
            Resetting?.Invoke();
        }

        /// <summary>
        /// While a build scope is open (a scene builder, a prefab builder, a test setting up objects),
        /// new components are not woken; when the outermost scope closes, every live object is woken in
        /// order, as the engine does after loading a scene's serialized objects.
        /// </summary>
        public static IDisposable Build()
        {
            buildDepth++;
            return new BuildScope();
        }

        sealed class BuildScope : IDisposable
        {
            bool disposed;

            public void Dispose()
            {
                if (disposed)
                {
                    return;
                }
                disposed = true;
                buildDepth--;
                if (buildDepth == 0)
                {
                    foreach (GameObject go in gameObjects.ToList())
                    {
                        if (go.transform.parentValue == null)
                        {
                            Wake(go);
                        }
                    }
                }
            }
        }

        /// <summary>Makes a prefab root: an asset outside every scene whose components are never woken.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isAsset = true;
            go.sceneValue = default;
            return go;
        }

        public static IEnumerable<T> Objects<T>()
        {
            return behavioursAndComponents().OfType<T>();
        }

        static IEnumerable<Component> behavioursAndComponents()
        {
            foreach (GameObject go in gameObjects.ToList())
            {
                if (go.destroyed || go.IsAsset)
                {
                    continue;
                }
                foreach (Component c in go.components.ToList())
                {
                    if (!c.destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            return gameObjects.Where(g => !g.destroyed && !g.IsAsset).ToList();
        }

        internal static IEnumerable<Object> FindLive(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                return LiveGameObjects().Where(g => includeInactive || g.activeInHierarchy).ToList();
            }
            return behavioursAndComponents()
                .Where(c => type.IsInstanceOfType(c) && (includeInactive || c.gameObject.activeInHierarchy))
                .ToList();
        }

        static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();

        /// <summary>Live behaviours, ordered by their DefaultExecutionOrder, then by when they were added.</summary>
        static List<Behaviour> Live()
        {
            // Behaviours with the same order keep the order they were added in, because OrderBy is
            // stable; Unity gives no such guarantee.
            return behaviours.Where(b => !b.destroyed && !b.gameObjectValue.IsAsset).OrderBy(b => ExecutionOrder(b.GetType())).ToList();
        }

        static int ExecutionOrder(Type type)
        {
            if (!executionOrder.TryGetValue(type, out int order))
            {
                DefaultExecutionOrder attribute = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
                order = attribute == null ? 0 : attribute.order;
                executionOrder[type] = order;
            }
            return order;
        }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
            go.sceneValue = SceneManager.SceneForNewObjects();
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is Behaviour behaviour)
            {
                behaviours.Add(behaviour);
                if (buildDepth == 0 && !component.gameObject.IsAsset && component.gameObject.activeInHierarchy)
                {
                    WakeBehaviour(behaviour);
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (wasActive == isActive || go.IsAsset)
            {
                return;
            }
            if (isActive)
            {
                if (buildDepth == 0)
                {
                    Wake(go);
                }
            }
            else
            {
                Sleep(go);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.destroyed || !b.gameObjectValue.activeInHierarchy || b.gameObjectValue.IsAsset)
            {
                return;
            }
            if (b.enabledValue && !b.enabledSent)
            {
                b.enabledSent = true;
                Call(b, "OnEnable", null);
            }
            else if (!b.enabledValue && b.enabledSent)
            {
                b.enabledSent = false;
                Call(b, "OnDisable", null);
            }
        }

        static void Wake(GameObject go)
        {
            if (go.destroyed || go.IsAsset || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToList())
            {
                if (c is Behaviour b && !b.destroyed)
                {
                    WakeBehaviour(b);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Wake(child.gameObject);
            }
        }

        static void WakeBehaviour(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b.enabledValue && !b.enabledSent && !b.destroyed && b.gameObjectValue.activeInHierarchy)
            {
                b.enabledSent = true;
                Call(b, "OnEnable", null);
            }
        }

        internal static void Sleep(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (c is Behaviour b && b.enabledSent)
                {
                    b.enabledSent = false;
                    Call(b, "OnDisable", null);
                }
                if (c is MonoBehaviour m)
                {
                    Coroutines.StopAll(m);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Sleep(child.gameObject);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            float at = Time.time + delay;
            if (obj.destroyAt < 0f || at < obj.destroyAt)
            {
                obj.destroyAt = at;
            }
            if (!pendingDestroys.Contains(obj))
            {
                pendingDestroys.Add(obj);
            }
        }

        static void RunDestroys()
        {
            foreach (Object obj in pendingDestroys.ToList())
            {
                if (obj.destroyed)
                {
                    pendingDestroys.Remove(obj);
                }
                else if (obj.destroyAt <= Time.time)
                {
                    pendingDestroys.Remove(obj);
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToList())
                {
                    DestroyComponent(c);
                }
                go.destroyed = true;
                Transform parent = go.transform.parentValue;
                if (parent != null)
                {
                    parent.children.Remove(go.transform);
                }
                gameObjects.Remove(go);
            }
            else if (obj is Transform t)
            {
                // Destroying a Transform here destroys its whole object; Unity refuses to destroy
                // a Transform component and logs an error instead.
                DestroyNow(t.gameObject);
            }
            else if (obj is Component component)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    Call(obj, "OnDisable", null);
                    Call(obj, "OnDestroy", null);
                }
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is Behaviour b)
            {
                if (b.enabledSent)
                {
                    b.enabledSent = false;
                    Call(b, "OnDisable", null);
                }
                if (b is MonoBehaviour m)
                {
                    Coroutines.StopAll(m);
                }
                if (b.awoken)
                {
                    Call(b, "OnDestroy", null);
                }
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        /// <summary>
        /// Calls the named message on every MonoBehaviour of the object, as the engine's SendMessage
        /// (disabled ones too, as the engine does for trigger and collision messages).
        /// </summary>
        public static void Send(GameObject go, string message, object arg)
        {
            if (go == null)
            {
                return;
            }
            foreach (Component c in go.components.ToList())
            {
                if (c is MonoBehaviour m && !m.destroyed)
                {
                    Call(m, message, arg);
                }
            }
        }

        internal static void Call(object target, string message, object arg)
        {
            MethodInfo method = FindMessage(target.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                ParameterInfo[] parameters = method.GetParameters();
                object result = method.Invoke(target, parameters.Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour m && !m.destroyed && m.gameObject.activeInHierarchy)
                {
                    m.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
                if (found != null)
                {
                    break;
                }
            }
            messageCache[(type, name)] = found;
            return found;
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Cloner.CopyFields(so, copy, new Dictionary<object, object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            using (Build())
            {
                clone = Cloner.CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                clone.isAsset = false;
                if (parent != null)
                {
                    clone.transform.SetParent(parent, worldPositionStays);
                }
                else
                {
                    clone.sceneValue = SceneManager.SceneForNewObjects();
                }
                if (position.HasValue)
                {
                    clone.transform.position = position.Value;
                }
                if (rotation.HasValue)
                {
                    clone.transform.rotation = rotation.Value;
                }
                foreach (KeyValuePair<object, object> pair in map.ToList())
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        Cloner.CopyFields(c, pair.Value, map);
                    }
                }
            }
            return original is GameObject ? clone : (Object)map[original];
        }
    }
}
