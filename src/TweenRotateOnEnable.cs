/*
 * Rotates the object back to the local angles it had at Awake each time it is enabled, starting
 * from its current angles minus an offset.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class TweenRotateOnEnable : MonoBehaviour
{

    [FormerlySerializedAs("startOffset")]
    [SerializeField]    private Vector3     _startOffset = Vector3.zero;
    [FormerlySerializedAs("speed")]
    [SerializeField]    private float       _duration = 0.3f;
    [FormerlySerializedAs("delay")]
    [SerializeField]    private float       _delay = 0;
    [FormerlySerializedAs("tweenType")]
    [SerializeField]    private LeanTweenType     _tweenType;
    [FormerlySerializedAs("ignoreTimeScale")]
    [SerializeField]    private bool        _ignoreTimeScale = true;

    [SerializeField]    private AudioClip   _soundEffect;

    private Vector3 _finalDegree  = Vector3.zero;


    private void Awake()
    {
        _finalDegree    =   this.transform.localEulerAngles;
    }

    private void OnEnable()
    {
        // The offset is subtracted from the current angles, not from _finalDegree. For example, at
        // rest with z 90 and an offset z of 30, the rotation starts at 60.
        this.transform.localEulerAngles -=  _startOffset;

        // Unlike the other enable tweens, _ignoreTimeScale defaults to true here.
        LeanTween.rotateLocal(gameObject,_finalDegree,_duration).setDelay(_delay).setEase(_tweenType).setIgnoreTimeScale(_ignoreTimeScale);
        if(_soundEffect != null)
        {
            SoundManager.PlaySFX(_soundEffect, false, 0f, float.MaxValue, float.MaxValue, new Vector3());
        }
        
    }
}
