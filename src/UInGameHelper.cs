/*
 * Shows the in-game helper popup: a new deal list rebuilds the slots and opens it, and any state
 * change closes it. Game speed is paused while the popup is open and resumed when it closes.
 */
using System.Collections.Generic;

public class UInGameHelper : UIGroupedBaseSlots {
    void Awake() {
        InGameHelperManager.inGameHelperInitEvent += Init;
        InGameHelperManager.inGameHelperToggleEvent += Toggle;
        StateManager.stateChangedEvent += OnStateChange;
    }

    void OnDestroy() {
        InGameHelperManager.inGameHelperInitEvent -= Init;
        InGameHelperManager.inGameHelperToggleEvent -= Toggle;
        StateManager.stateChangedEvent -= OnStateChange;
    }

    protected override void Init(List<BaseItem> items, bool resetView = true) {
        DestroySlots();
        base.Init(items, resetView);
        Toggle();
    }

    void OnStateChange(State dump) {
        Toggle(false);
    }

    protected override void Toggle(bool doShow = true) {
        // Outside a game the popup stays hidden, so asking to open it there only resumes game
        // speed.
        if (!GameManager.isInGame) doShow = false;

        base.Toggle(doShow);

        if (doShow) GameSpeedManager.Pause();
        else GameSpeedManager.Resume();

        if (doShow) RepositionGrid();
    }
}
