/*
 * Slides the object into the local position it had at Awake, each time it is enabled, starting
 * from that position plus an offset.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class TweenMoveOnEnable : MonoBehaviour
{
    [FormerlySerializedAs("startOffset")]
    [SerializeField]    private Vector3 _startOffset = Vector3.zero;
    [FormerlySerializedAs("speed")]
    [SerializeField]    private float   _speed = 0.3f;
    [FormerlySerializedAs("delay")]
    [SerializeField]    private float   _delay = 0;
    [FormerlySerializedAs("tweenType")]
    [SerializeField]    private LeanTweenType _tweenType = default(LeanTweenType);
    [FormerlySerializedAs("ignoreTimeScale")]
    [SerializeField]    private bool    _ignoreTimeScale;

    [SerializeField]    private AudioClip   _soundEffect;

    private Vector3 _finalPosition  = Vector3.zero;

    private void Awake()
    {
        _finalPosition  =   this.transform.localPosition;
    }
    private void OnEnable()
    {
        // The start is built from the stored position, not the current one. For example, final
        // (0,0,0) with offset (0,-100,0) always starts at (0,-100,0), even after an interrupted
        // tween.
        this.transform.localPosition    =   _finalPosition+_startOffset;


        // _speed is passed as the tween's duration in seconds.
        LeanTween.moveLocal(gameObject,_finalPosition,_speed).setDelay(_delay).setEase(_tweenType).setIgnoreTimeScale(_ignoreTimeScale);
        if(_soundEffect != null)
        {
            SoundManager.PlaySFX(_soundEffect, false, 0f, float.MaxValue, float.MaxValue, new Vector3());
        }
    }
}
