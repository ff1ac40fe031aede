// Stand-in for the engine's animation types: triggers are recorded and state exits are simulated; nothing moves.
// A trigger leaves the current state on the animator's next update, as in the engine; its animation events are sent at once.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public List<string> triggers = new List<string>();
        public Dictionary<string, string[]> events = new Dictionary<string, string[]>();
        [SerializeField] private List<float> m_LayerWeights = new List<float>();
        bool exitPending;

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            exitPending = true;
            if (events != null && events.TryGetValue(name, out string[] methods) && methods != null)
                foreach (string method in methods) gameObject.SendMessage(method);
        }

        /// <summary>The animator's update, run by the host after the behaviours' Update: leaves the state that a trigger ended.</summary>
        internal void Update()
        {
            if (!exitPending) return;
            exitPending = false;
            if (behaviours != null)
                foreach (StateMachineBehaviour b in behaviours.ToArray())
                    if (b != null) b.OnStateExit(this, default, 0);
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            while (m_LayerWeights.Count <= layerIndex) m_LayerWeights.Add(0f);
            m_LayerWeights[layerIndex] = weight;
        }

        public float GetLayerWeight(int layerIndex)
        {
            return layerIndex >= 0 && layerIndex < m_LayerWeights.Count ? m_LayerWeights[layerIndex] : 0f;
        }
    }
}
