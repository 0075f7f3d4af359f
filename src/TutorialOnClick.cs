/*
 * Turns a highlight step into a click step. After the base setup it switches the hand to the click
 * animation. In play mode it waits addOnClickCallWaitSeconds and then attaches a TutorialCall to
 * the target, configured with the chosen function and Method.Complete. It can also play a clip on
 * the target or on the object at animationPath. Reset removes the components it added unless
 * doNotResetHighlightedObjectOnComplete is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialOnClick : TutorialHighlight
{
    public TutorialCall.Function function = TutorialCall.Function.OnClick;
    public float addOnClickCallWaitSeconds;
    public AnimationClip animationClip;
    public string animationPath;

    private Animation _addedAniamtion;
    private TutorialCall _addedTC;

    public override bool Init()
    {
        if (!base.Init())
        {
            return false;
        }

        // These checks run after base.Init, so they use the resolved targetTF; the target must
        // also be on the UI layer and carry a Collider, or Init fails.
        if (targetTF.gameObject.layer != LayerMask.NameToLayer("UI"))
        {
            Debug.LogErrorFormat("{0}:{1}:Init - Target object is not an UI, targetPath={2}", name, GetType(), targetPath);
            return false;
        }

        if (targetTF.GetComponent<Collider>() == null)
        {
            Debug.LogErrorFormat("{0}:{1}:Init - Target object doesn't have a collider, targetPath={2}", name, GetType(), targetPath);
            return false;
        }

        return true;
    }

    public override void SetTutorialPanel()
    {
        base.SetTutorialPanel();
        tutorialPanel.SetHandAnimation("HandClick");

        // Coroutines are only started while playing, so in the editor neither the click hook nor
        // the target animation is set up.
        if (Application.isPlaying)
        {
            StartCoroutine(AddOnClickCallCoroutine());
            PlayTargetAnimation();
        }
    }

    private IEnumerator AddOnClickCallCoroutine()
    {
        yield return new WaitForSeconds(addOnClickCallWaitSeconds);
        AddOnClickCall();
    }

    private void AddOnClickCall()
    {
        _addedTC = targetTF.gameObject.AddComponent<TutorialCall>();
        _addedTC.callOnFunction = function;
        _addedTC.methodToCall = TutorialCall.Method.Complete;
    }

    private void PlayTargetAnimation()
    {
        if (animationClip == null)
        {
            return;
        }

        // animationPath, when set, redirects playback to another object; if that path does not
        // resolve, playback is skipped without a log.
        var tf = targetTF;
        if (!string.IsNullOrEmpty(animationPath))
        {
            tf = TransformUtils.GetTransformByPath(animationPath);
        }

        if (tf == null)
        {
            return;
        }

        var anim = tf.GetComponent<Animation>();
        if (anim != null)
        {
            anim.clip = animationClip;
            anim.Play();
        }
        else
        {
            // An Animation added by an earlier call is destroyed first so repeated setup does not
            // stack components, and toggling the object then lets playAutomatically start the
            // clip.
            if (_addedAniamtion != null)
            {
                Destroy(_addedAniamtion);
            }
            _addedAniamtion = tf.gameObject.AddComponent<Animation>();
            _addedAniamtion.clip = animationClip;
            _addedAniamtion.playAutomatically = true;

            tf.gameObject.SetActive(false);
            tf.gameObject.SetActive(true);
        }
    }

    public override void Reset()
    {
        base.Reset();

        // Both added components stay on the target when doNotResetHighlightedObjectOnComplete is
        // set.
        if (_addedTC != null && !doNotResetHighlightedObjectOnComplete)
        {
            Destroy(_addedTC);
        }

        if (_addedAniamtion != null && !doNotResetHighlightedObjectOnComplete)
        {
            Destroy(_addedAniamtion);
        }
    }
}
