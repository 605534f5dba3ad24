// Stand-in for the Unity engine's Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        // Frame-loop state: Awake sent, OnEnable sent (and not yet undone by OnDisable), Start sent.
        internal bool m_Awoken, m_EnableSent, m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.UpdateState(this);
            }
        }

        // Called once a frame, before MonoBehaviour.Update, for every enabled Behaviour on an active
        // object: the engine's own components act here (an agent moves, an animation advances).
        internal virtual void EngineFrame() { }
    }
}
