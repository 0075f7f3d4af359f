// Stand-in for Prime31's MonoBehaviourGUI demo base (plug-in not available here): its columns draw nothing, as the GUI stand-in draws nothing.
using UnityEngine;

namespace Prime31
{
    public class MonoBehaviourGUI : MonoBehaviour
    {
        protected void beginColumn()
        {
        }

        protected void endColumn(bool hasSecondColumn)
        {
        }
    }
}
