/*
 * Detects inactivity during the final wave. A static constructor listens for wave changes. When
 * the current wave equals the max wave, the checker becomes active and starts a 60-second
 * Listening budget, which a coroutine lowers by one each second. Damaging enemies and building
 * towers add time, capped at the limit of the current phase. If the Listening budget runs out, the
 * countdown is shown and a 10-second Warning phase starts, reporting the remaining time each tick.
 * If that also runs out, the House is destroyed and enemies are despawned 0.6 s later.
 */
using System.Collections;
using System.Collections.Generic;
using CalriRio;
using UnityEngine;
using UnityEngine.Events;

public static class InGameNoActionChecker
{
    private enum Status
    {
        Listening,
        Warning
    }

    public const float WARNING_SECONDS = 10f;

    private const float TIMEOUT_SECONDS = 60f;

    public static event UnityAction<bool> countdownToggledEvent;

    public static event UnityAction<float> countdownUpdatedEvent;

    static Status _status;

    static IEnumerator _noActionCoroutine;

    public static bool isActive { get; private set; }

    /// <summary>
    /// The remaining budget in seconds. The coroutine lowers it, the action hooks raise it, and
    /// SetStatus resets it.
    /// </summary>
    static float _timeoutSeconds = TIMEOUT_SECONDS;

    static InGameNoActionChecker()
    {
        WaveManager.waveChangedEvent += CheckWave;
    }

    public static void Init()
    {
        ToggleCountdown(false);
    }

    private static void CheckWave(int currentWave, int maxWave)
    {
        if (currentWave == maxWave)
        {
            isActive = true;
            Listen();
        }
    }

    public static void Pause()
    {
        StopRunningCoroutine();
    }

    public static void Stop()
    {
        ToggleCountdown(false);
        isActive = false;
        StopRunningCoroutine();
    }

    public static void OnDamageEnemy()
    {
        // Each hit adds 0.5 s, capped at 10 in Warning or 60 in Listening. For example, 59.8
        // becomes 60, and 4 in Warning becomes 4.5.
        _timeoutSeconds = Mathf.Min(_timeoutSeconds + 0.5f, _status == Status.Warning ? WARNING_SECONDS : TIMEOUT_SECONDS);
    }

    public static void OnBuildTower()
    {
        _timeoutSeconds = Mathf.Min(_timeoutSeconds + 3, _status == Status.Warning ? WARNING_SECONDS : TIMEOUT_SECONDS);
    }

    /// <summary>
    /// Hides the countdown. If the final wave has been reached, it restarts the 60-second Listening
    /// phase, which also cancels any Warning in progress.
    /// </summary>
    public static void Listen()
    {
        ToggleCountdown(false);

        if (isActive)
        {
            SetStatus(Status.Listening);
        }
    }

    private static void SetStatus(Status status)
    {
        _timeoutSeconds = TIMEOUT_SECONDS;
        _status = status;

        if (status == Status.Warning)
        {
            _timeoutSeconds = WARNING_SECONDS;
        }

        if (_timeoutSeconds <= 0f)
        {
            return;
        }

        StartCoroutine();
    }

    private static void StartCoroutine()
    {
        // Only one countdown coroutine runs at a time; the previous one is stopped before the new
        // one starts.
        StopRunningCoroutine();

        _noActionCoroutine = CheckNoActionCoroutine();
        TimeManager.Start(_noActionCoroutine);
    }

    private static void StopRunningCoroutine()
    {
        if (_noActionCoroutine != null)
        {
            TimeManager.Stop(_noActionCoroutine);
            _noActionCoroutine = null;
        }
    }

    private static IEnumerator CheckNoActionCoroutine()
    {
        // The loop runs while the budget is zero or above, so a budget of 10 reports 10 down to 0
        // and ends after 11 waits. These waits use scaled time, unlike the real-time waits in
        // GameManager.
        while (_timeoutSeconds >= 0f)
        {
            if (_status == Status.Warning && countdownUpdatedEvent != null)
            {
                countdownUpdatedEvent(_timeoutSeconds);
            }

            yield return new WaitForSeconds(1f);
            _timeoutSeconds--;
        }

        if (_status == Status.Warning)
        {
            House.DestroyInstance(false);
            yield return new WaitForSeconds(0.6f);
            EnemyGenerator.DespawnAll();
        }
        else
        {
            ToggleCountdown(true);
            SetStatus(Status.Warning);
        }
    }

    public static void ToggleCountdown(bool isShown)
    {
        if (countdownToggledEvent != null)
        {
            countdownToggledEvent(isShown);
        }
    }
}
