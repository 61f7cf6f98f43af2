// Stands in for Unity's Animator (with its animator controller) and the legacy Animation component.
// Nothing moves: they record what the scripts set. A scene builder gives an Animator what its
// controller would have: parameters, the state a trigger leads to, and animation events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;

        public int nameHash { get { return Animator.StringToHash(name); } }
    }

    public struct AnimatorStateInfo
    {
        private readonly int fullPath;
        private readonly int shortName;

        internal AnimatorStateInfo(string fullPathName)
        {
            fullPath = fullPathName == null ? 0 : Animator.StringToHash(fullPathName);
            shortName = fullPathName == null ? 0 : Animator.StringToHash(fullPathName.Substring(fullPathName.LastIndexOf('.') + 1));
        }

        public int fullPathHash { get { return fullPath; } }
        public int shortNameHash { get { return shortName; } }

        /// <summary>True for the state's full path ("BaseLayer.Ending") or its short name ("Ending").</summary>
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return fullPath != 0 && (hash == fullPath || hash == shortName);
        }
    }

    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

        private List<AnimatorControllerParameter> declared = new List<AnimatorControllerParameter>();
        private Dictionary<string, string> stateAfter = new Dictionary<string, string>();
        private List<AnimationEvent> events = new List<AnimationEvent>();

        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private string currentState;
        private List<PendingEvent> pending = new List<PendingEvent>();

        /// <summary>The name of the last trigger set, null if none.</summary>
        public string LastTrigger { get; private set; }

        /// <summary>Every trigger set, in order.</summary>
        public List<string> Triggers { get; private set; } = new List<string>();

        /// <summary>CRC-32 of the name, as Unity computes it; the name is remembered for the hash.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            int hash = unchecked((int)~crc);
            lock (hashNames)
                hashNames[hash] = name;
            return hash;
        }

        private static string NameOf(int id)
        {
            lock (hashNames)
            {
                string name;
                return hashNames.TryGetValue(id, out name) ? name : id.ToString();
            }
        }

        // ---- builder API (what the animator controller would define) ----

        public void AddParameter(string name, AnimatorControllerParameterType type = AnimatorControllerParameterType.Trigger)
        {
            declared.Add(new AnimatorControllerParameter { name = name, type = type });
        }

        /// <summary>After this trigger the current state is stateFullPath (e.g. "BaseLayer.Ending").</summary>
        public void AddState(string trigger, string stateFullPath)
        {
            stateAfter[trigger] = stateFullPath;
        }

        /// <summary>Runs handler delay seconds of game time after the trigger, if the animator is still active.</summary>
        public void AddEvent(string trigger, float delay, Action handler)
        {
            events.Add(new AnimationEvent { trigger = trigger, delay = delay, handler = handler });
        }

        // ---- Unity API ----

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                return declared.ConvertAll(p => new AnimatorControllerParameter { name = p.name, type = p.type }).ToArray();
            }
        }

        public void SetTrigger(string name)
        {
            if (!Accepts(name))
                return;
            LastTrigger = name;
            Triggers.Add(name);
            string state;
            if (stateAfter.TryGetValue(name, out state))
                currentState = state;
            foreach (AnimationEvent e in events)
                if (e.trigger == name)
                    pending.Add(new PendingEvent { handler = e.handler, remaining = e.delay });
        }

        public void SetTrigger(int id) { SetTrigger(NameOf(id)); }

        /// <summary>Triggers are used up as soon as they are set here, so there is nothing to reset.</summary>
        public void ResetTrigger(string name) { }

        public void ResetTrigger(int id) { }

        public void SetBool(string name, bool value)
        {
            if (Accepts(name))
                bools[name] = value;
        }

        public void SetBool(int id, bool value) { SetBool(NameOf(id), value); }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public bool GetBool(int id) { return GetBool(NameOf(id)); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(currentState);
        }

        internal override string Describe()
        {
            return LastTrigger == null ? null : "animator " + name + ": " + LastTrigger;
        }

        /// <summary>
        /// As in Unity, an inactive animator ignores what is set, and a parameter its controller does
        /// not have is ignored with a warning. An animator given no parameters takes any name.
        /// </summary>
        private bool Accepts(string name)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Animator is not playing an AnimatorController (" + this.name + ", " + name + ")");
                return false;
            }
            if (declared.Count > 0 && !declared.Exists(p => p.name == name))
            {
                Debug.LogWarning("Parameter '" + name + "' does not exist. (" + this.name + ")");
                return false;
            }
            return true;
        }

        private void Update()
        {
            foreach (PendingEvent e in pending.ToArray())
            {
                e.remaining -= Time.deltaTime;
                // A little slack so a delay of n frames does not wait one frame more by rounding.
                if (e.remaining <= 0.0001f && pending.Remove(e) && isActiveAndEnabled)
                    e.handler();
            }
        }

        /// <summary>As in Unity, a disabled animator goes back to its default state and values.</summary>
        private void OnDisable()
        {
            pending.Clear();
            currentState = null;
            bools.Clear();
        }

        internal override void OnCloned(Func<object, object> remap)
        {
            declared = new List<AnimatorControllerParameter>(declared);
            stateAfter = new Dictionary<string, string>(stateAfter);
            events = new List<AnimationEvent>(events);
            bools = new Dictionary<string, bool>(bools);
            pending = new List<PendingEvent>();
            Triggers = new List<string>(Triggers);
        }

        private class AnimationEvent
        {
            public string trigger;
            public float delay;
            public Action handler;
        }

        private class PendingEvent
        {
            public Action handler;
            public float remaining;
        }
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
    }

    /// <summary>The legacy Animation component: its clips are AnimationStates.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> states = new List<AnimationState>();

        /// <summary>The name of the last clip played, null if none.</summary>
        public string LastPlayed { get; private set; }

        /// <summary>Builder: adds a clip; the first one is the default clip that Play() plays.</summary>
        public void AddClip(string name)
        {
            states.Add(new AnimationState { name = name });
        }

        public bool Play()
        {
            return states.Count > 0 && Play(states[0].name);
        }

        public bool Play(string animation)
        {
            // Like the Animator, an Animation given no clips takes any name.
            if (states.Count > 0 && !states.Exists(s => s.name == animation))
            {
                Debug.LogWarning("The AnimationState '" + animation + "' could not be played because it couldn't be found! (" + name + ")");
                return false;
            }
            LastPlayed = animation;
            return true;
        }

        public IEnumerator GetEnumerator()
        {
            return states.GetEnumerator();
        }

        internal override void OnCloned(Func<object, object> remap)
        {
            states = states.ConvertAll(s => new AnimationState { name = s.name, speed = s.speed });
        }
    }
}
