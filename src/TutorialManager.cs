using System.Collections.Generic;
using UnityEngine;
using CalriRio;

/// <summary>
/// Runs the game's tutorials, one at a time. Each tutorial prefab (a TutorialInstance with its
/// steps and validator) not completed yet is kept as a waiting copy under this object, so its
/// validator listens to the game; the first whose validator agrees is run. Completed tutorials
/// are remembered in PlayerPrefs; an aborted one is replaced by a fresh copy to run again later.
/// </summary>
public class TutorialManager : Singleton<TutorialManager>
{
    private const string PREF_TUTORIAL_COMPLETED = "TutorialCompleted_";

    [SerializeField]
    private List<TutorialInstance> _tutorialPrefabs = new List<TutorialInstance>();

    private readonly List<TutorialInstance> _waitingTutorials = new List<TutorialInstance>();
    private readonly Dictionary<TutorialInstance, TutorialInstance> _prefabByTutorial = new Dictionary<TutorialInstance, TutorialInstance>();
    private TutorialInstance _currentTutorial;

    public static bool isRunningATutorial
    {
        get { return s_InstanceExists && null != s_Instance._currentTutorial; }
    }

    private void Start()
    {
        foreach (TutorialInstance prefab in _tutorialPrefabs)
        {
            if (null == prefab || IsCompleted(prefab))
            {
                continue;
            }
            // A returning player, whose save at launch is past the tutorial, has seen it already.
            // Checked once here: a player who gets there while playing is shown it.
            TutorialValidator validator = prefab.GetComponent<TutorialValidator>();
            if (null != validator && validator.IsCompletedForReturnPlayer())
            {
                SetCompleted(prefab);
            }
            else
            {
                AddWaitingTutorial(prefab);
            }
        }
    }

    private void Update()
    {
        if (null != _currentTutorial)
        {
            return;
        }

        foreach (TutorialInstance tutorial in _waitingTutorials)
        {
            TutorialValidator validator = tutorial.validator;
            if (null == validator || validator.IsValidated())
            {
                _currentTutorial = tutorial;
                _waitingTutorials.Remove(tutorial);
                tutorial.Run();
                return;
            }
        }
    }

    private static bool IsCompleted(TutorialInstance prefab)
    {
        return PlayerPrefs.GetInt(PREF_TUTORIAL_COMPLETED + prefab.name, 0) == 1;
    }

    private static void SetCompleted(TutorialInstance prefab)
    {
        PlayerPrefs.SetInt(PREF_TUTORIAL_COMPLETED + prefab.name, 1);
        PlayerPrefs.Save();
    }

    private void AddWaitingTutorial(TutorialInstance prefab)
    {
        TutorialInstance tutorial = Instantiate(prefab, transform);
        tutorial.name = prefab.name;
        tutorial.finishedEvent += FinishTutorial;
        _prefabByTutorial[tutorial] = prefab;
        _waitingTutorials.Add(tutorial);
    }

    private void FinishTutorial(TutorialInstance tutorial, bool isCompleted)
    {
        TutorialInstance prefab = _prefabByTutorial[tutorial];
        _prefabByTutorial.Remove(tutorial);
        _waitingTutorials.Remove(tutorial);
        if (_currentTutorial == tutorial)
        {
            _currentTutorial = null;
        }
        Destroy(tutorial.gameObject);

        if (isCompleted)
        {
            SetCompleted(prefab);
        }
        else
        {
            AddWaitingTutorial(prefab);
        }
    }

    /// <summary>
    /// Starts, skips or completes the current step of the running tutorial. The step receives the
    /// Call trigger, and also OnClick when the caller is a TutorialCall made for a click.
    /// </summary>
    public static void CallMethod(GameObject caller, TutorialCall.Method method)
    {
        if (!isRunningATutorial)
        {
            return;
        }

        TutorialCall call = null != caller ? caller.GetComponent<TutorialCall>() : null;
        bool isClick = null != call && (call.callOnFunction == TutorialCall.Function.OnClick
            || call.callOnFunction == TutorialCall.Function.OnPress
            || call.callOnFunction == TutorialCall.Function.OnRelease);

        if (isClick)
        {
            s_Instance._currentTutorial.CallMethod(method, TutorialTrigger.Call, TutorialTrigger.OnClick);
        }
        else
        {
            s_Instance._currentTutorial.CallMethod(method, TutorialTrigger.Call);
        }
    }

    /// <summary>
    /// Stops the running tutorial; it will be offered again.
    /// </summary>
    public static void AbortCurrentTutorial()
    {
        if (isRunningATutorial)
        {
            s_Instance._currentTutorial.Abort();
        }
    }
}
