using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The battle speed (x1, x2) and pausing, both through Time.timeScale.
/// </summary>
public static class GameSpeedManager
{
    static readonly float[] SPEEDS = { 1f, 2f };

    static int _speedIndex;
    static bool _isPaused;

    public static event UnityAction<float> gameSpeedChangedEvent;

    /// <summary>
    /// True once the player has changed the speed in this session; ResetGameSpeed keeps it.
    /// </summary>
    public static bool hasSpeedChanged { get; private set; }

    public static float currentSpeed
    {
        get { return SPEEDS[_speedIndex]; }
    }

    public static void CycleSpeed()
    {
        _speedIndex = (_speedIndex + 1) % SPEEDS.Length;
        hasSpeedChanged = true;
        ApplySpeed();
    }

    public static void ResetGameSpeed()
    {
        _speedIndex = 0;
        _isPaused = false;
        ApplySpeed();
    }

    public static void Pause()
    {
        _isPaused = true;
        Time.timeScale = 0f;
    }

    public static void Resume()
    {
        _isPaused = false;
        Time.timeScale = currentSpeed;
    }

    static void ApplySpeed()
    {
        // A speed chosen while paused takes effect on Resume.
        if (!_isPaused)
            Time.timeScale = currentSpeed;

        if (gameSpeedChangedEvent != null)
            gameSpeedChangedEvent(currentSpeed);
    }
}
