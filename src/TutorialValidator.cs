using UnityEngine;

// Abstract class for Validator. This should be extend by other validator.
public abstract class TutorialValidator : MonoBehaviour
{
    /// <summary>
    /// 현재 Validator가 정보를 가지고 있지 않을때 기본적으로 유효하다고 판단함
    /// </summary>
    public virtual bool IsValidated()
    {
        // A validator with no information counts as valid, so the base class never blocks a step.
        return true;
    }

    /// <summary>
    /// onTutorialStart is called when the tutorial assistant starts .
    /// </summary>
    public virtual void OnTutorialStart()
    {
    }

    /// <summary>
    /// onTutorialComplete is called when the tutorial validates its requirements.
    /// </summary>
    public virtual void OnTutorialComplete()
    {
    }

    // IsCompletedForReturnPlayer is called when the tutorial had been inspected validates its requirements. 
    // This should be used as a check for suggesting tutorial to returning player so that the player has saw the tutorial.
    public virtual bool IsCompletedForReturnPlayer()
    {
        // The base reports not completed, so returning players are still offered the tutorial
        // unless a subclass overrides this.
        return false;
    }

}
