/*
 * Each time the object is enabled, it snaps the sprite to a start color and tweens it to a final
 * color with LeanTween, optionally playing a sound.
 */
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(SpriteRenderer))]
public class TweenColorOnEnable : MonoBehaviour
{

    [FormerlySerializedAs("speed")]
    [SerializeField]    private float   _duration = 0.3f;
    [SerializeField]    private float   _delay = 0;
    [SerializeField]    private bool    _ignoreTimeScale;
    [FormerlySerializedAs("tweenType")]
    [SerializeField]    private LeanTweenType _tweenType = default(LeanTweenType);
    [FormerlySerializedAs("startColor")]
    [SerializeField]    private Color   _startColor;
    [FormerlySerializedAs("finalColor")]
    [SerializeField]    private Color   _finalColor;

    [SerializeField]    private AudioClip   _soundEffect;

    private void Awake()
    {
        // RequireComponent ensures a SpriteRenderer exists, and OnEnable relies on this cached
        // reference.
        _spriteRenderer =   this.GetComponent<SpriteRenderer>();
    }

    private SpriteRenderer _spriteRenderer;

    private void OnEnable()
    {
        _spriteRenderer.color   =   _startColor;
        // The tween type is assigned to the descriptor's tweenType field, not through setEase.
        LeanTween.color(gameObject,_finalColor,_duration).setDelay(_delay).tweenType  =   _tweenType;
        if(_soundEffect != null)
        {
            // The sound plays as soon as the object is enabled, without waiting for _delay.
            SoundManager.PlaySFX(_soundEffect, false, 0f, float.MaxValue, float.MaxValue, new Vector3());
        }
    }
}
