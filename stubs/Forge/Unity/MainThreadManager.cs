// Stand-in for Forge Networking's MainThreadManager (library absent): queued actions run on the main thread at the next frame pump (Engine.Ticked).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using BeardedManStudios.Source.Threading;
using UnityEngine;

namespace BeardedManStudios.Forge.Networking.Unity
{
    public class MainThreadManager : MonoBehaviour, IThreadRunner
    {
        public enum UpdateType
        {
            FixedUpdate,
            Update,
            LateUpdate
        }

        private static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

        public static MainThreadManager Instance { get; private set; }

        static MainThreadManager()
        {
            Engine.Ticked += RunQueued;
            Engine.Resetting += () =>
            {
                while (queue.TryDequeue(out Action dropped))
                {
                }
                Instance = null;
            };
        }

        // Makes the kept-alive object that holds the manager, once.
        public static void Create()
        {
            if (Instance)
            {
                return;
            }
            GameObject holder = new GameObject("Main Thread Manager");
            holder.AddComponent<MainThreadManager>();
            DontDestroyOnLoad(holder);
        }

        /// <summary>
        /// Unlike Forge's manager, which runs each action in the engine's FixedUpdate, Update or
        /// LateUpdate as chosen by an UpdateType argument, this stub takes no UpdateType and runs
        /// every action from one queue when Engine.Ticked fires.
        /// </summary>
        public static void Run(Action action)
        {
            if (action != null)
            {
                queue.Enqueue(action);
            }
        }

        public void Execute(Action action)
        {
            Run(action);
        }

        private void Awake()
        {
            if (Instance && Instance != this)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        // Runs what was queued before this pump; actions queued while running wait for the next one.
        private static void RunQueued()
        {
            int count = queue.Count;
            List<Action> batch = new List<Action>(count);
            for (int i = 0; i < count && queue.TryDequeue(out Action action); i++)
            {
                batch.Add(action);
            }
            foreach (Action action in batch)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
