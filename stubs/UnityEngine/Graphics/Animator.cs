// Stand-in for UnityEngine's Animator (engine absent): holds its controller, parameters and the state last played; no state machine runs.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        HashSet<string> triggers = new HashSet<string>();
        string stateName;
        int stateLayer = -1;
        float stateNormalizedTime = float.NegativeInfinity;

        // Assigning another controller starts over, as the engine rebinds: parameters and state are cleared.
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                if (ReferenceEquals(controller, value))
                {
                    return;
                }
                controller = value;
                bools.Clear();
                ints.Clear();
                floats.Clear();
                triggers.Clear();
                stateName = null;
                stateLayer = -1;
                stateNormalizedTime = float.NegativeInfinity;
            }
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return ints.TryGetValue(name, out value) ? value : 0;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        // A trigger stays set until reset; with no state machine here, no transition consumes it.
        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
        }

        // Records the state asked for (a name, or a "Layer.State" path), its layer and start time.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            this.stateName = stateName;
            stateLayer = layer;
            stateNormalizedTime = normalizedTime;
        }
    }
}
