/*
 * Half a second after Start, tells the active wave manager to start or stop generating waves,
 * depending on the serialized flag.
 */
using UnityEngine;

namespace CalriRio
{
    public class WaveGenerationTrigger : MonoBehaviour
    {
	    [SerializeField]
	    protected bool _startGenerating = true;

        void Start()
        {
	        if (_startGenerating)
	        {
		        // Invoke finds the method by its name string, so renaming StartGenerating or
		        // StopGenerating breaks this call.
		        Invoke("StartGenerating", 0.5f);
	        }
	        else
	        {
                Invoke("StopGenerating", 0.5f);
            }
        }

        void StartGenerating()
        {
            WaveManager.DoStartGenerating();
        }

		void StopGenerating()
		{
            WaveManager.DoStopGenerating();
        }
    }
}
