/*
 * Shows or hides the pre-game screen along with its card collection and deck panels on
 * GameManager's prepare-game toggle. It also sends the back, almanac and start-game clicks on to
 * their managers.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPrepareGame : UIBase
{
	#region VARIABLES
	[SerializeField]
	private UICardCollection _cardCollection;
	[SerializeField]
	private UICardDeck _cardDeck;
	#endregion

	private void Awake()
	{
		// This handler is paired with the removal in OnDestroy, so it stays registered for the
		// component's lifetime, not just while it is enabled.
		GameManager.prepareGameToggledEvent += Toggle;
	}

	private void OnDestroy()
	{
		GameManager.prepareGameToggledEvent -= Toggle;
	}

	protected override void Toggle(bool doShow)
	{
		base.Toggle(doShow);

		if (doShow)
		{
			_cardCollection.Show();
			_cardDeck.Show();
		}
		else
		{
			_cardCollection.Hide();
			_cardDeck.Hide();
		}
	}

	public override void OnBackClick()
	{
		GameManager.CancelPrepareGame();
	}

	public void OnShowAlmanacClick()
	{
		EnemyAlmanacManager.ToggleUI(true);
	}

	public void OnStartGameClick()
	{
		GameManager.StartGame(true);
	}
}
