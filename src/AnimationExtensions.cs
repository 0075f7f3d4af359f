/*
 * Provides a coroutine that plays an Animation clip by name and, when unscaled time is requested,
 * drives the clip manually from real time. Each frame it advances the clip's normalized time and
 * samples it, then calls the optional callback once the clip ends. Run it with StartCoroutine.
 */
using UnityEngine;
using System.Collections;

using System.Runtime.CompilerServices;

public static class AnimationExtensions
{
    /// <summary>
    /// The onComplete callback is only invoked in the unscaled branch; with useTimeScale true the
    /// clip is simply started and the coroutine ends.
    /// </summary>
    public static IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, UnityEngine.Events.UnityAction onComplete = null)
    {
        if (!useTimeScale)
        {
            AnimationState _currState = animation[clipName];

            bool isPlaying = true;
            float _progressTime = 0f;
            float _timeAtLastFrame = 0f;
            float _timeAtCurrentFrame = 0f;
            float deltaTime = 0f;

            animation.Play(clipName);
            _timeAtLastFrame = Time.realtimeSinceStartup;

            while (isPlaying)
            {
                _timeAtCurrentFrame = Time.realtimeSinceStartup;
                // The frame's elapsed real time is measured independently of Time.timeScale, so
                // the clip keeps moving while the game is paused.
                deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
                _timeAtLastFrame = _timeAtCurrentFrame;

                _progressTime += deltaTime;
                // For a 2 second clip, 1 second of progress gives normalizedTime 0.5; Sample
                // applies that pose immediately.
                _currState.normalizedTime = _progressTime / _currState.length;
                animation.Sample();

                if (_progressTime >= _currState.length)
                {
                    // A looping clip resets its progress and never leaves the loop, so onComplete
                    // is never reached for it.
                    if (_currState.wrapMode != WrapMode.Loop)
                    {
                        isPlaying = false;
                    }
                    else
                    {
                        _progressTime = 0.0f;
                    }
                }

                yield return new WaitForEndOfFrame();
            }

            // Waits one more frame after the last sampled pose before the callback runs.
            yield return null;

            if (onComplete != null)
                onComplete.Invoke();

        }
        else
        {
            animation.Play(clipName);
        }
    }
}
