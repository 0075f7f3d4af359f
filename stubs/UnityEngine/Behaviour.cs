// Stand-in for Unity's Behaviour (engine not available here).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (null != (object)mb && null != (object)m_GameObject && m_GameObject.IsLive && mb.m_Awoken)
                    Engine.CallMessage(mb, value ? Engine.Message.OnEnable : Engine.Message.OnDisable);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && null != (object)m_GameObject && m_GameObject.activeInHierarchy; }
        }
    }
}
