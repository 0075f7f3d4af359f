using UnityEngine;


/// <summary>
/// Class handle the display of the curtain.
/// </summary>
public class UICurtain : UIBase
{
    [SerializeField]    private UnityEngine.Animation   _curtainAnim   = null;

    void Awake()
    {
        // Subscribed here and removed in OnDestroy, so the static event never holds a destroyed
        // curtain.
        Curtain.toogledEvent    +=  Toggle;
    }

    void OnDestroy()
    {
        Curtain.toogledEvent    -=  Toggle;
    }
    /// <summary>
    /// Toggle the specified boolean value.
    /// </summary>
    /// <param name="doShow">If set to <c>true</c> do show, otherwise <c>false</c>.</param>
    override protected void Toggle(bool doShow)
    {
        base.Toggle(doShow);

        if(doShow)
        {
            _curtainAnim.Play("Curtain");
            var animState   =   _curtainAnim["Curtain"];
            // Rewind to the start at normal speed, so a repeated show replays the animation.
            // Hiding plays no animation here.
            animState.time  =   0.0f;
            animState.speed =   1f;
            _curtainAnim.Play("Curtain");
        }
    }
}
