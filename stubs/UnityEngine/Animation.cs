// Stand-in for the engine's animation types: triggers are recorded and state exits are simulated; nothing moves.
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

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (behaviours != null)
                foreach (StateMachineBehaviour b in behaviours.ToArray())
                    if (b != null) b.OnStateExit(this, default, 0);
            if (events != null && events.TryGetValue(name, out string[] methods) && methods != null)
                foreach (string method in methods) gameObject.SendMessage(method);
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
