/*
 * Fades a UIWidget in every time its object is enabled, tweening alpha from a set starting value
 * to the alpha the widget had at Awake.
 */
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(UIWidget))]
public class TweenAlphaOnEnable : MonoBehaviour
{
    [SerializeField,Range(0,1)]   private float   _startingAlpha = 0;
    [FormerlySerializedAs("delay"),SerializeField]
    private float   _delay = 0;

    private TweenAlpha  _tweenAlpha;
    private float   _finalAlpha = 0;
    private UIWidget _widget;

    public  float   _duration = 0.5f;

    private void Awake()
    {
        _widget     =   this.GetComponent<UIWidget>();
        _tweenAlpha =   this.GetComponent<TweenAlpha>();

        // An existing TweenAlpha on the object is reused, and one is added only if none exists.
        if(_tweenAlpha  == null)
        {
            _tweenAlpha =   this.gameObject.AddComponent<TweenAlpha>();
        }
        
        if(_widget  != null)
        {           
            // The target alpha is read once here. Alpha changes made after Awake are not picked up
            // by later enables.
            _finalAlpha =   _widget.alpha;
        }
    }
    private void OnEnable()
    {
        if(_widget != null && _tweenAlpha != null )
        {
            _tweenAlpha.enabled =   true;
            _tweenAlpha.from    =   _startingAlpha;
            _tweenAlpha.ResetToBeginning();
            _tweenAlpha.to      =   _finalAlpha;
            _tweenAlpha.duration=   _duration;
            _tweenAlpha.delay   =   _delay;
            _tweenAlpha.PlayForward();
        }                
    }
}
