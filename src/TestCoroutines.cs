/*
 * Starts two endless counting coroutines, each waiting between counts through the frame-by-frame
 * WaitSeconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Storage/Tests/Coroutines")]
public class TestCoroutines : MonoBehaviour
{
	#region MonoBehaviour
	void Start()
	{
        // MyCoroutine is started only when the level is not being deserialized.
        if (!LevelSerializer.IsDeserializing)
        {
            gameObject.StartExtendedCoroutine(MyCoroutine());
        }
        StartCoroutine("Hello");
	}
	#endregion

	#region Coroutines
    IEnumerator Hello()
    {
        int count = 1000;
        while (true)
        {
            count++;
            // Yields the started coroutine, so each loop waits until the 10-second wait finishes.
            yield return StartCoroutine(WaitSeconds(10));
        }
    }

    IEnumerator MyCoroutine()
    {
        int count = 0;
        while (true)
        {
            count++;
            yield return WaitSeconds(1f);
        }
    }


	IEnumerator WaitSeconds(float time)
	{
        float currentTime = 0;
        while (currentTime < time)
        {
            yield return null;
            // Accumulates frame time; at 60 fps one second takes about 60 frames.
            currentTime += Time.deltaTime;
        }
	}
	#endregion
}
