/*
 * Displays one leaderboard entry and, on the local player's own row, lets the player rename
 * themselves through an input box. Set stores the entry and fills the rank, name and score labels.
 * ChangeName updates the label only when the stored entry belongs to the local player. It runs
 * both on confirm and from the player manager's name change event, so every such slot follows a
 * rename.
 */
using UnityEngine;
using CalriRio;

public class UIServerLeaderboardScoreSlot : UISlot
{
    [SerializeField] protected UILabel _rankLabel;
    [SerializeField] protected UILabel _nameLabel;
    [SerializeField] protected UILabel _scoreLabel;
    [SerializeField] protected GameObject _myScoreGO;

    private ServerLeaderboardScore _slScore;

    private void Awake()
    {
        ServerPlayerManager.nameChangeEvent += ChangeName;
    }

    private void OnDestroy()
    {
        ServerPlayerManager.nameChangeEvent -= ChangeName;
    }

    public virtual void Set(ServerLeaderboardScore slScore)
    {
        if (slScore == null)
        {
            return;
        }

        _slScore = slScore;
        // A rank of 0 or below shows an empty rank label.
        _rankLabel.text = _slScore.rank > 0 ? _slScore.rank.ToString() : string.Empty;
        // A missing name falls back to a localized "Player {id}" label.
        _nameLabel.text = string.IsNullOrEmpty(_slScore.name) ? LocalizeUtils.LocalizeFormat("Player {0}", _slScore.playerId) : _slScore.name;
        _scoreLabel.text = _slScore.score.ToString();
        // Marks the row that belongs to the local player.
        _myScoreGO.SetActive(_slScore.playerId == ServerPlayerManager.playerId);
    }

    /// <summary>
    /// Opens the name editor with allowedCharacters set to 12, prefilled with the current name or a
    /// localized prompt; edits go to OnChangeNameChange and confirmation goes to
    /// OnChangeNameConfirm.
    /// </summary>
    public void OnMyRowClick()
    {
        new InputBox
        {
            title = LocalizeUtils.Localize(TermCategory.Leaderboard, "Name"),
            content = LocalizeUtils.Localize(TermCategory.Leaderboard, "Name:"),

            // Bug: Keyboard can handle the empty text even when the input text is empty. So handle by ourself.
            // Please refer to UIInputField.ProcessEvent.UnityEngine.Event current = Event.current; ,line 404
            inputText = ServerPlayerManager.hasPlayerName ? ServerPlayerManager.playerName : LocalizeUtils.Localize(TermCategory.Leaderboard, "Enter Your Name"),

            textChangedAction = OnChangeNameChange,
            confirmClickedAction = OnChangeNameConfirm,
            allowHide = true,
            allowedCharacters = 12
        }.Show();
    }

    private void OnChangeNameChange(string name)
    {
        // An empty input is replaced by the prompt text, and its length of 0 keeps Confirm
        // disabled.
        if (string.IsNullOrEmpty(name))
        {
            InputBox.SetInputText(LocalizeUtils.Localize(TermCategory.Leaderboard, "Enter Your Name"));
        }

        // Confirm is enabled only for names of 3 or more characters.
        InputBox.ToggleConfirmButton(name.Length >= 3);
    }

    private void OnChangeNameConfirm(string name)
    {
        // Updates this label at once, then sends the name to the player manager.
        ChangeName(name);
        ServerPlayerManager.ChangePlayerName(name);
    }

    private void ChangeName(string name)
    {
        // Renames are ignored by other players' rows and by slots that have not been Set.
        if (_slScore == null || _slScore.playerId != ServerPlayerManager.playerId)
        {
            return;
        }

        if (_nameLabel.text == name)
        {
            return; // Avoid the empty input when user do not change the name
        }

        _nameLabel.text = name;
    }
}
