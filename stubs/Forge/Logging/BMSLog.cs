// Stand-in for Forge Networking's BMSLog (library absent): static logging that goes to the installed logger, else to the engine's Debug.
using UnityEngine;

namespace BeardedManStudios.Forge.Logging
{
    public static class BMSLog
    {
        public enum Logtype
        {
            Debug,
            Warning,
            Exception
        }

        // Set by BMSLogger when one exists; any IBMSLogger may be installed.
        public static IBMSLogger Instance { get; set; }

        public static void Log(string log)
        {
            if (Instance != null)
            {
                Instance.Log(log);
            }
            else
            {
                Debug.Log(log);
            }
        }

        public static void LogFormat(string log, params object[] args)
        {
            Log(string.Format(log, args));
        }

        public static void LogWarning(string log)
        {
            if (Instance != null)
            {
                Instance.LogWarning(log);
            }
            else
            {
                Debug.LogWarning(log);
            }
        }

        public static void LogWarningFormat(string log, params object[] args)
        {
            LogWarning(string.Format(log, args));
        }

        public static void LogException(string log)
        {
            if (Instance != null)
            {
                Instance.LogException(log);
            }
            else
            {
                Debug.LogError(log);
            }
        }

        public static void LogExceptionFormat(string log, params object[] args)
        {
            LogException(string.Format(log, args));
        }
    }
}
