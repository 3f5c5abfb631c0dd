/*
 * Forwards the interpreter's plain, error and warning messages to Unity's Debug.Log,
 * Debug.LogError and Debug.LogWarning.
 */
using CLRSharp;

namespace GF.LSharp
{
    class LSLogger : ICLRSharp_Logger
    {
        public void Log(string str)
        {
            UnityEngine.Debug.Log(str);
        }

        public void Log_Error(string str)
        {
            UnityEngine.Debug.LogError(str);
        }

        public void Log_Warning(string str)
        {
            UnityEngine.Debug.LogWarning(str);
        }
    }
}
