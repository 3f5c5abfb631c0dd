// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script messages found by name, Invoke, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        // Finds a method of this script by name, whatever its access, as the engine finds its messages.
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.ContainsGenericParameters) { found = m; break; }
                }
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        // Calls a message (Awake, Update, ...) if the script has it; an exception is logged, as the engine does.
        internal object SendMessageNow(string methodName, params object[] args)
        {
            MethodInfo m = FindMethod(GetType(), methodName, args.Length);
            if (m == null) return null;
            try { return m.Invoke(this, args); }
            catch (TargetInvocationException e) { EngineHost.ReportError(e.InnerException ?? e, this); }
            catch (ArgumentException e) { EngineHost.ReportError(e, this); }
            return null;
        }

        internal bool HasMessage(string methodName) { return FindMethod(GetType(), methodName, 0) != null; }

        internal void Awaken()
        {
            if (awoken || destroyed) return;
            awoken = true;
            SendMessageNow("Awake");
        }

        internal void RunStart()
        {
            started = true;
            object result = SendMessageNow("Start");
            if (result is IEnumerator) StartCoroutine((IEnumerator)result);
        }

        internal void StopEverything()
        {
            StopAllCoroutines();
            EngineHost.CancelInvokes(this, null);
        }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineHost.CancelInvokes(this, null); }
        public void CancelInvoke(string methodName) { EngineHost.CancelInvokes(this, methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutineNamed(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? FindMethod(GetType(), methodName, 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object routine;
            try { routine = m.Invoke(this, m.GetParameters().Length == 0 ? new object[0] : new object[] { value }); }
            catch (TargetInvocationException e) { EngineHost.ReportError(e.InnerException ?? e, this); return null; }
            return StartCoroutineNamed(routine as IEnumerator, methodName);
        }

        Coroutine StartCoroutineNamed(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (destroyed || go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            EngineHost.coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in EngineHost.coroutines.ToArray()) if (c.owner == this && c.routine == routine) c.Stop();
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in EngineHost.coroutines.ToArray()) if (c.owner == this && c.methodName == methodName) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineHost.coroutines.ToArray()) if (c.owner == this) c.Stop();
        }

        public static void print(object message) { Debug.Log(message); }
    }
}
