// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine): an Animator's state machine; here its clips, each the state of its name, and the states a trigger moves on to.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        readonly Dictionary<(string, string), string> transitions = new Dictionary<(string, string), string>();

        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];

        // As the editor's AnimatorState.AddTransition with a trigger condition: in state from, the trigger moves to state to.
        public void AddTransition(string from, string trigger, string to)
        {
            transitions[(from, trigger)] = to;
        }

        internal string Transition(string from, string trigger)
        {
            string to;
            return transitions.TryGetValue((from, trigger), out to) ? to : null;
        }
    }
}
