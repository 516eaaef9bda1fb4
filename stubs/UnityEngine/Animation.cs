/*
 * Stands in for the Unity engine: the Animator keeps the parameters that the scripts set, and calls
 * the StateMachineBehaviours that the host attached when the host enters a state.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        internal string state;
        Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }

        // a trigger reads true once set
        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out bool value) && value;
        }

        public override string ToString()
        {
            List<string> set = new List<string>();
            foreach (KeyValuePair<string, bool> p in parameters)
                set.Add(p.Key + "=" + p.Value);
            return "state " + (state ?? "none") + "; " + string.Join(", ", set);
        }

        internal override void OnCopied()
        {
            parameters = new Dictionary<string, bool>(parameters);
            behaviours = new List<StateMachineBehaviour>(behaviours);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string stateName;

        internal AnimatorStateInfo(string stateName)
        {
            this.stateName = stateName;
        }

        public bool IsName(string name)
        {
            return stateName == name;
        }
    }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
