/*
 * Holds a UnityEvent that can be set in the inspector and fires it when AnimationEnd is called, so
 * the listeners added in the editor or through the property run at that point.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Animation call back. 
/// 当Animation 播放动画结束后，触发对应的回调
/// </summary>
public class AnimationCallBack : MonoBehaviour
{
    [Serializable]
    /// <summary>
    /// Animation end event.
    /// </summary>
    public class AnimtionEndEvent : UnityEvent {};
  
    [SerializeField]
    [Tooltip("Event fires when a user starts to change the selection")]
    private AnimtionEndEvent _onAnimationEndEvent = new AnimtionEndEvent();

    public AnimtionEndEvent OnAnimtionEndEvent
    {
        get { return _onAnimationEndEvent; }
        // The setter accepts null, so AnimationEnd checks before invoking.
        set {  _onAnimationEndEvent = value; }
    }

    public void AnimationEnd()
    {
        if (OnAnimtionEndEvent != null)
        {
            OnAnimtionEndEvent.Invoke();
        }
    }
}
