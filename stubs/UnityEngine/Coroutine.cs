// Stand-in for UnityEngine.Coroutine (Unity engine): a running coroutine, resumed by the frame loop, which another coroutine can wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done;
        object waitingOn;
        int waitFrame;
        float waitUntil;
        readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        // Runs the routine up to its next yield and notes what it waits on.
        internal void Advance()
        {
            waitingOn = null;
            while (!done)
            {
                if (owner.destroyed) { Finish(); return; }
                bool more;
                try { more = routine.MoveNext(); }
                catch (Exception e) { EngineHost.ReportError(e, owner); more = false; }
                if (!more) { Finish(); return; }
                object y = routine.Current;
                waitFrame = Time.frameCount;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    Coroutine child = new Coroutine(owner, (IEnumerator)y, null);
                    EngineHost.coroutines.Add(child);
                    child.Advance();
                    y = child;
                }
                if (y is Coroutine)
                {
                    Coroutine other = (Coroutine)y;
                    if (other.done) continue;
                    other.waiters.Add(this);
                }
                else if (y is WaitForSeconds)
                {
                    waitUntil = Time.time + ((WaitForSeconds)y).seconds;
                }
                waitingOn = y;
                return;
            }
        }

        // True when what the routine waits on is over; endOfFrame marks the pass after LateUpdate.
        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (waitingOn is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || waitingOn is Coroutine) return false;
            if (Time.frameCount <= waitFrame) return false;
            if (waitingOn is WaitForSeconds) return Time.time >= waitUntil;
            if (waitingOn is CustomYieldInstruction) return !((CustomYieldInstruction)waitingOn).keepWaiting;
            if (waitingOn is AsyncOperation) return ((AsyncOperation)waitingOn).isDone;
            // WaitForFixedUpdate and other yields resume on the next frame here; Unity resumes
            // WaitForFixedUpdate after the physics step.
            return true;
        }

        internal void Stop()
        {
            if (done) return;
            done = true;
            EngineHost.coroutines.Remove(this);
        }

        void Finish()
        {
            Stop();
            foreach (Coroutine w in waiters.ToArray())
            {
                if (!w.done && w.waitingOn == this) w.Advance();
            }
            waiters.Clear();
        }
    }
}
