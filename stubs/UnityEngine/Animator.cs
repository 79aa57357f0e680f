// Stand-in for the Unity engine: the Animator and its state machine. The host describes each
// controller (in Unity, the RuntimeAnimatorController asset): states with a clip, the
// StateMachineBehaviours on them and timed animation events, and transitions on triggers, bools
// and ints, or at the clip's end. Transitions are instant; sprites are not animated.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
        public bool isLooping;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
        internal string stateName;
        public bool IsName(string name) => name == stateName;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // Host side: a controller described in code. The first state added is the default one.
    public class RuntimeAnimatorController : Object
    {
        internal sealed class Node
        {
            public string name;
            public AnimationClip clip;
            public StateMachineBehaviour[] behaviours;
            public readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
        }

        internal sealed class Transition
        {
            public string from, to;
            public bool atEnd;
            public string[] conditions;
        }

        internal readonly List<Node> states = new List<Node>();
        internal readonly List<Transition> transitions = new List<Transition>();
        internal readonly Dictionary<string, int> intDefaults = new Dictionary<string, int>();

        public RuntimeAnimatorController(string name) { this.name = name; }

        // A state playing a clip of the same name and length.
        public RuntimeAnimatorController State(string name, float length, bool loop = false, params StateMachineBehaviour[] behaviours)
        {
            states.Add(new Node { name = name, clip = new AnimationClip { name = name, length = length, isLooping = loop }, behaviours = behaviours });
            return this;
        }

        // An int parameter's starting value (others start at 0 or false).
        public RuntimeAnimatorController Parameter(string name, int value)
        {
            intDefaults[name] = value;
            return this;
        }

        // An animation event: at this time into the state's clip, the method is called by name on
        // the animated object's scripts.
        public RuntimeAnimatorController Event(string state, float time, string method)
        {
            Find(state).events.Add(new KeyValuePair<float, string>(time, method));
            return this;
        }

        // A transition taken as soon as its conditions hold; from "Any" means from any other
        // state. Conditions: "Name" a trigger, "Name=true" or "Name=false" a bool, "Name=3",
        // "Name<0" or "Name>0" an int.
        public RuntimeAnimatorController On(string from, string to, params string[] conditions) => Add(from, to, false, conditions);

        // A transition taken when the state's clip reaches its end and the conditions hold.
        public RuntimeAnimatorController After(string from, string to, params string[] conditions) => Add(from, to, true, conditions);

        RuntimeAnimatorController Add(string from, string to, bool atEnd, string[] conditions)
        {
            Find(to);
            transitions.Add(new Transition { from = from, to = to, atEnd = atEnd, conditions = conditions });
            return this;
        }

        internal Node Find(string name) =>
            states.Find(s => s.name == name) ?? throw new ArgumentException($"No state {name} in controller {this.name}");
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] RuntimeAnimatorController.Node current;
        [NonSerialized] float stateTime;
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) =>
            ints.TryGetValue(name, out int value) || runtimeAnimatorController != null && runtimeAnimatorController.intDefaults.TryGetValue(name, out value) ? value : 0;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Begin();
            if (current == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo { normalizedTime = stateTime / Length(current), stateName = current.name };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            Begin();
            if (current == null) return new AnimatorClipInfo[0];
            return new[] { new AnimatorClipInfo { clip = current.clip } };
        }

        static float Length(RuntimeAnimatorController.Node s) => Math.Max(s.clip.length, 1e-4f);

        // The default state is where the machine starts, without an enter message.
        void Begin()
        {
            if (current == null && runtimeAnimatorController != null && runtimeAnimatorController.states.Count > 0)
            {
                current = runtimeAnimatorController.states[0];
                stateTime = 0;
            }
        }

        // Turning the object active again starts the machine over with default parameters.
        internal override void OnActivated()
        {
            current = null;
            triggers.Clear(); bools.Clear(); ints.Clear();
        }

        internal void Tick(float dt)
        {
            Begin();
            if (current == null) return;
            RuntimeAnimatorController.Node state = current;
            float before = stateTime;
            stateTime += dt;
            FireEvents(state, before, stateTime);
            if (current != state || !isActiveAndEnabled) return;
            foreach (StateMachineBehaviour b in state.behaviours)
                Host.Guard(() => b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0));
            if (current != state || !isActiveAndEnabled) return;
            foreach (RuntimeAnimatorController.Transition t in Candidates(state))
            {
                if (t.atEnd && stateTime < Length(state)) continue;
                if (!Array.TrueForAll(t.conditions, Holds)) continue;
                foreach (string c in t.conditions) triggers.Remove(c);
                Enter(runtimeAnimatorController.Find(t.to));
                return;
            }
        }

        // Any-state transitions come first, then the current state's own.
        IEnumerable<RuntimeAnimatorController.Transition> Candidates(RuntimeAnimatorController.Node state)
        {
            foreach (RuntimeAnimatorController.Transition t in runtimeAnimatorController.transitions)
                if (t.from == "Any" && t.to != state.name) yield return t;
            foreach (RuntimeAnimatorController.Transition t in runtimeAnimatorController.transitions)
                if (t.from == state.name) yield return t;
        }

        void FireEvents(RuntimeAnimatorController.Node state, float from, float to)
        {
            float length = Length(state);
            foreach (KeyValuePair<float, string> e in state.events)
            {
                int first = state.clip.isLooping ? (int)Math.Floor(from / length) : 0;
                int last = state.clip.isLooping ? (int)Math.Floor(to / length) : 0;
                for (int loop = first; loop <= last; loop++)
                {
                    float at = loop * length + e.Key;
                    if (at >= from && at < to) gameObject.SendMessage(e.Value);
                }
            }
        }

        // Leaves the current state (OnStateExit) and enters the next (OnStateEnter); during both
        // the next state is already the current one.
        void Enter(RuntimeAnimatorController.Node next)
        {
            RuntimeAnimatorController.Node previous = current;
            current = next;
            stateTime = 0;
            if (previous != null)
                foreach (StateMachineBehaviour b in previous.behaviours)
                    Host.Guard(() => b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0));
            if (current != next) return;
            foreach (StateMachineBehaviour b in next.behaviours)
                Host.Guard(() => b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0));
        }

        bool Holds(string condition)
        {
            int at = condition.IndexOfAny(new[] { '=', '<', '>' });
            if (at < 0) return triggers.Contains(condition);
            string name = condition.Substring(0, at), value = condition.Substring(at + 1);
            if (value == "true" || value == "false") return GetBool(name) == (value == "true");
            int number = int.Parse(value, CultureInfo.InvariantCulture), actual = GetInteger(name);
            return condition[at] == '=' ? actual == number : condition[at] == '<' ? actual < number : actual > number;
        }
    }
}
