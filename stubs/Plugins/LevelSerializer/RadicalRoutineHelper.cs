// Stand-in for Unity Serializer's extended coroutines (not available here): StartExtendedCoroutine runs the coroutine on a helper component of the object.
using System.Collections;
using UnityEngine;

public class RadicalRoutineHelper : MonoBehaviour
{
}

public static class RadicalRoutineExtensions
{
    public static Coroutine StartExtendedCoroutine(this GameObject go, IEnumerator coroutine)
    {
        RadicalRoutineHelper helper = go.GetComponent<RadicalRoutineHelper>();
        if (null == helper)
        {
            helper = go.AddComponent<RadicalRoutineHelper>();
        }
        return helper.StartCoroutine(coroutine);
    }
}
