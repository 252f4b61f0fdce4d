// Stand-in for Forge Networking's BMSLogger (library absent): the kept-alive logger object; lines go to the engine's Debug with a tag.
using BeardedManStudios.Forge.Logging;
using UnityEngine;

namespace BeardedManStudios.Forge.Networking.Unity
{
    public class BMSLogger : MonoBehaviour, IBMSLogger
    {
        public static BMSLogger Instance { get; private set; }

        private void Awake()
        {
            if (Instance && Instance != this)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
            BMSLog.Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
                BMSLog.Instance = null;
            }
        }

        public void Log(string log)
        {
            Debug.Log("[Forge] " + log);
        }

        public void LogFormat(string log, params object[] args)
        {
            Log(string.Format(log, args));
        }

        public void LogWarning(string log)
        {
            Debug.LogWarning("[Forge] " + log);
        }

        public void LogWarningFormat(string log, params object[] args)
        {
            LogWarning(string.Format(log, args));
        }

        public void LogException(string log)
        {
            Debug.LogError("[Forge] " + log);
        }

        public void LogExceptionFormat(string log, params object[] args)
        {
            LogException(string.Format(log, args));
        }
    }
}
