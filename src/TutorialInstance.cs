using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One tutorial: the TutorialAssistant steps on this object run one after another, in component
/// order. Each step is kept disabled (so its Start does not run) until its turn. The tutorial
/// completes when the last step completes and fails when a step fails.
/// </summary>
[DisallowMultipleComponent]
public class TutorialInstance : MonoBehaviour
{
    /// <summary>
    /// Raised once when the tutorial ends: true when completed, false when failed or aborted.
    /// </summary>
    public event UnityAction<TutorialInstance, bool> finishedEvent;

    private TutorialAssistant[] _steps = new TutorialAssistant[0];
    private int _stepIndex = -1;
    private bool _isFinished;

    /// <summary>
    /// Decides when the tutorial may start (on this object; may be null).
    /// </summary>
    public TutorialValidator validator { get; private set; }

    public bool isRunning
    {
        get { return _stepIndex >= 0 && !_isFinished; }
    }

    public TutorialAssistant currentStep
    {
        get { return isRunning && _stepIndex < _steps.Length ? _steps[_stepIndex] : null; }
    }

    private void Awake()
    {
        validator = GetComponent<TutorialValidator>();
        _steps = GetComponents<TutorialAssistant>();
        foreach (TutorialAssistant step in _steps)
        {
            step.enabled = false;
            step.completeEvent += OnStepCompleted;
            step.failEvent += Abort;
        }
    }

    public void Run()
    {
        if (isRunning || _isFinished)
        {
            return;
        }
        if (null != validator)
        {
            validator.OnTutorialStart();
        }
        NextStep();
    }

    private void NextStep()
    {
        _stepIndex++;
        if (_stepIndex >= _steps.Length)
        {
            if (null != validator)
            {
                validator.OnTutorialComplete();
            }
            Finish(true);
            return;
        }
        // Enabling the step lets its Start run: Init, then DoStart unless it waits for a trigger.
        _steps[_stepIndex].enabled = true;
    }

    private void OnStepCompleted()
    {
        TutorialAssistant step = currentStep;
        if (null != step)
        {
            step.Reset();
        }
        NextStep();
    }

    /// <summary>
    /// Passes a TutorialManager.CallMethod on to the current step, as each of the given triggers.
    /// </summary>
    public void CallMethod(TutorialCall.Method method, params TutorialTrigger[] triggers)
    {
        foreach (TutorialTrigger trigger in triggers)
        {
            TutorialAssistant step = currentStep;
            if (null == step)
            {
                return;
            }
            switch (method)
            {
                case TutorialCall.Method.Start:
                    step.ReceiveStartTrigger(trigger);
                    break;
                case TutorialCall.Method.Skip:
                    step.ReceiveSkipTrigger(trigger);
                    break;
                case TutorialCall.Method.Complete:
                    step.ReceiveCompleteTrigger(trigger);
                    break;
            }
        }
    }

    /// <summary>
    /// Stops the tutorial where it is; the current step is reset.
    /// </summary>
    public void Abort()
    {
        if (_isFinished)
        {
            return;
        }
        TutorialAssistant step = currentStep;
        foreach (TutorialAssistant each in _steps)
        {
            each.enabled = false;
        }
        if (null != step)
        {
            step.Reset();
        }
        Finish(false);
    }

    private void Finish(bool isCompleted)
    {
        _isFinished = true;
        if (null != finishedEvent)
        {
            finishedEvent(this, isCompleted);
        }
    }
}
