/*
 * Grows the object to the local scale it had at Awake each time it is enabled, starting from that
 * scale multiplied by _startOffset.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class TweenScaleOnEnable : MonoBehaviour
{

    
    [FormerlySerializedAs("startOffset")]
    [SerializeField]    private float   _startOffset = 0f;
    [FormerlySerializedAs("speed")]
    [SerializeField]    private float   _duration = 0.3f;
    [SerializeField]    private float   _delay = 0;
    [FormerlySerializedAs("tweenType")]
    [SerializeField]    private LeanTweenType tweenType;
    [FormerlySerializedAs("ignoreTimeScale")]
    [SerializeField]    private bool    _ignoreTimeScale;

    [SerializeField]    private AudioClip   _soundEffect;

    private Vector3 _finalScale = Vector3.zero;
    
    private void Awake()
    {
        _finalScale    =   this.transform.localScale;
    }

    private void OnEnable()
    {
        // _startOffset is a multiplier. The default 0 starts from zero size, and with 0.5 a final
        // scale of (2,2,2) starts at (1,1,1).
        this.transform.localScale   =   _finalScale*_startOffset;

        LeanTween.scale(gameObject,_finalScale,_duration).setDelay(_delay).setEase(tweenType).setIgnoreTimeScale(_ignoreTimeScale);
        if(_soundEffect != null)
        {
            SoundManager.PlaySFX(_soundEffect, false, 0f, float.MaxValue, float.MaxValue, new Vector3());
        }          
    }
}
