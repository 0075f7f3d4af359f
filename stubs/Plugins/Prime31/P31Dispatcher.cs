// Stand-in for the native side of the Prime31 plug-ins (not available here): answers reach the game on a later frame, as native callbacks do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    /// <summary>Runs queued answers on the next frame from a hidden object kept across scene loads.</summary>
    internal class P31Dispatcher : MonoBehaviour
    {
        static P31Dispatcher s_Instance;
        static readonly List<Action> s_Pending = new List<Action>();

        public static void Later(Action action)
        {
            if (null == s_Instance)
            {
                GameObject go = new GameObject("P31Dispatcher");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<P31Dispatcher>();
            }
            s_Pending.Add(action);
        }

        /// <summary>Answers still pending when the engine is reset are dropped with it.</summary>
        void OnDestroy()
        {
            s_Pending.Clear();
        }

        void Update()
        {
            Action[] due = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (Action action in due)
            {
                action();
            }
        }
    }

    /// <summary>Prime31's logging helpers for plug-in result objects.</summary>
    public static class P31LogExtensions
    {
        public static void Log(this object obj)
        {
            if (obj is System.Collections.IEnumerable && !(obj is string))
            {
                foreach (object item in (System.Collections.IEnumerable)obj)
                {
                    Debug.Log(item);
                }
            }
            else
            {
                Debug.Log(obj);
            }
        }
    }
}
