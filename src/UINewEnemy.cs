/*
 * Shows newly seen enemies. An enemySeenEvent fills a mini hint panel and a larger detail view
 * with the enemy's icon and localised texts. Clicking the hint opens the full view and pauses the
 * game, and any hide resumes it. The view is hidden when a game ends, when the state becomes
 * MainMenu and on newEnemyHidEvent.
 */
using UnityEngine;

public class UINewEnemy : UIBase
{
    [SerializeField] private GameObject _miniPanelGO;
    [SerializeField] private UITexture _miniIconTexture;
    [SerializeField] private UITexture _largeIconTexture;
    [SerializeField] private UILabel _enemyNameLabel;
    [SerializeField] private UILabel _discriptionLabel;
    [SerializeField] private UILabel _featureLabel;

    /// <summary>
    /// Last enemy shown, kept so its icon texture can be unloaded when the next one arrives.
    /// </summary>
    private EnemyData _prevEnemyData;

    void Awake()
    {
        EnemyAlmanacManager.enemySeenEvent += ShowNewEnemy;
        StateManager.stateChangedEvent += CheckState;
        GameManager.gameEndedEvent += Hide;
        EnemyManager.newEnemyHidEvent += Hide;
    }

    void OnDestroy()
    {
        EnemyAlmanacManager.enemySeenEvent -= ShowNewEnemy;
        StateManager.stateChangedEvent -= CheckState;
        GameManager.gameEndedEvent -= Hide;
        EnemyManager.newEnemyHidEvent -= Hide;
    }

    public void ShowNewEnemy(EnemyData enemyData)
    {
        _miniPanelGO.SetActive(true);

        // The previous icon is unloaded before the new one is assigned. The current enemy's
        // texture stays loaded until another enemy replaces it.
        if (_prevEnemyData != null)
        {
            _prevEnemyData.UnloadIconTexture();
        }

        _prevEnemyData = enemyData;

        _miniIconTexture.mainTexture = _prevEnemyData.iconTexture;
        // Both textures are resized to the icon's native pixel size.
        _miniIconTexture.MakePixelPerfect();

        _largeIconTexture.mainTexture = _prevEnemyData.iconTexture;
        _largeIconTexture.MakePixelPerfect();

        _enemyNameLabel.text = LocalizeUtils.Localize(TermCategory.Enemy, _prevEnemyData.name);
        _discriptionLabel.text = LocalizeUtils.Localize(TermCategory.Enemy, _prevEnemyData.description);
        _featureLabel.text = LocalizeUtils.Localize(TermCategory.Enemy, _prevEnemyData.feature);
    }

    void CheckState(State state)
    {
        if (state == State.MainMenu)
        {
            Hide();
        }
    }

    protected override void Toggle(bool doShow)
    {
        base.Toggle(doShow);

        // The mini hint is closed whether the full view opens or closes.
        _miniPanelGO.SetActive(false);

        // Every hide resumes the game speed, including hides from game end or the main menu, even
        // when the view was not open.
        if (!doShow)
        {
            GameSpeedManager.Resume();
        }
    }

    public void OnHintClicked()
    {
        Show();

        // The game is paused only after the full view is shown; Toggle(false) resumes it.
        GameSpeedManager.Pause();
    }
}
