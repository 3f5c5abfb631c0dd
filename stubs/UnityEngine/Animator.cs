// Stand-in for UnityEngine.Animator (Unity engine): keeps its parameters and the state asked for; a state plays nothing but calls its clip's events on the object; a trigger takes its state's transition.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        object state;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }

        public void Play(string stateName)
        {
            state = stateName;
            AnimationClip clip = null;
            if (runtimeAnimatorController != null)
            {
                foreach (AnimationClip c in runtimeAnimatorController.animationClips) if (c != null && c.name == stateName) clip = c;
            }
            if (clip != null && clip.events.Length > 0 && gameObject.activeInHierarchy)
            {
                ClipEvents player = GetComponent<ClipEvents>() ?? gameObject.AddComponent<ClipEvents>();
                player.Play(this, clip);
            }
        }
        public void Play(int stateNameHash) { state = stateNameHash; }
        public void Stop() { state = null; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetTrigger(string name)
        {
            string next = runtimeAnimatorController != null && state is string ? runtimeAnimatorController.Transition((string)state, name) : null;
            if (next != null) Play(next);
            else triggers.Add(name);
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        // Calls a playing clip's events, at their times, on the object's scripts (as SendMessage); a new state stops the last one's.
        internal class ClipEvents : MonoBehaviour
        {
            internal void Play(Animator animator, AnimationClip clip)
            {
                StopAllCoroutines();
                StartCoroutine(Run(animator, clip));
            }

            System.Collections.IEnumerator Run(Animator animator, AnimationClip clip)
            {
                float t = 0f;
                foreach (AnimationEvent e in clip.events)
                {
                    while (t < e.time)
                    {
                        yield return null;
                        t += (animator.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * animator.speed;
                    }
                    foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                    {
                        if (mb == this) continue;
                        // A function of one argument gets the event's int or string, as its parameter's type asks.
                        MethodInfo one = FindMethod(mb.GetType(), e.functionName, 1);
                        if (mb.HasMessage(e.functionName)) mb.SendMessageNow(e.functionName);
                        else if (one != null) mb.SendMessageNow(e.functionName, one.GetParameters()[0].ParameterType == typeof(string) ? (object)e.stringParameter : e.intParameter);
                    }
                }
            }
        }
    }
}
