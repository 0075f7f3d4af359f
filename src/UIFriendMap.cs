/*
 * Builds a horizontal road of habitat slots, with a marker for each friend and one for the player,
 * placed by score. OnEnable sizes the slot list from the highest score and reuses markers cached
 * per player. It then stretches the foreground road to the player's marker. SetPlayerSlotPosition
 * turns a map level into a marker position. Dragging the scroll view pauses the orbit camera.
 */
using UnityEngine;
using System.Collections.Generic;
using CalriRio;

public class UIFriendMap : UIScrollSlots
{
	[SerializeField]
	GameObject _facebookPlayerSlotPrefab;

	[SerializeField]
	GameObject _roadHolderGO;

	[SerializeField]
	UISprite _roadBackgroundSprite;

	[SerializeField]
	UISprite _roadForegroundSprite;

	Transform _mySlotTF;
	/// <summary>
	/// Keeps one marker per friend across enables, so reopening the map moves the existing markers
	/// instead of duplicating them.
	/// </summary>
	Dictionary<GameFacebookPlayer, Transform> _friendSlotTFDict = new Dictionary<GameFacebookPlayer, Transform>();

    void Awake()
    {
		_scrollView.onDragStarted += DisableCameraRotation;
		_scrollView.onDragFinished += EnableCameraRotation;
    }

    void OnDestroy()
    {
		_scrollView.onDragStarted -= DisableCameraRotation;
		_scrollView.onDragFinished -= EnableCameraRotation;
    }

    void DisableCameraRotation()
    {
		GE_OrbitCamera.SetEnabled(false);
    }

    void EnableCameraRotation()
    {
		GE_OrbitCamera.SetEnabled(true);
    }

	#region Methods
	void OnEnable()
	{
		List<GameFacebookPlayer> players = GameFacebookState.meAndFriendPlayers;
		
		int maxScore = players[0].score;
		maxScore = Mathf.Max(maxScore, HometownManager.unlockedMapCount);

		int mapsPerSlot = HometownWorldController.CHANGE_HABITAT_MAP_COUNT;
		// Example with 10 maps per slot: a top score of 23 gives 3 slots, and there is never less
		// than one slot.
		int slotCount = Mathf.Max(1, Mathf.CeilToInt(1f * maxScore/mapsPerSlot));

		for (int i = 0; i < slotCount; ++i)
		{
			UIFriendMapSlot slot = (UIFriendMapSlot)GetSlot(i);

			slot.Set(i);

			// Centers the slot whose map range contains the player's score.
			if (GameFacebookState.myPlayer.score >= i * mapsPerSlot && GameFacebookState.myPlayer.score < (i + 1) * mapsPerSlot)
			{
				WaitAndCenterSlot(slot);
			}
		}

		_roadBackgroundSprite.width = Mathf.RoundToInt(slotCount * _grid.cellWidth);

		int depth = 0;
        for (int i = 0, imax = GameFacebookState.friendPlayers.Count; i < imax; ++i)
        {
            GameFacebookPlayer player = GameFacebookState.friendPlayers[i];

			if (!_friendSlotTFDict.ContainsKey(player))
			{
				GameObject go = NGUITools.AddChild(_roadHolderGO, _facebookPlayerSlotPrefab);
				go.GetComponent<UIFacebookPlayerSlot>().Set(player);
				_friendSlotTFDict.Add(player, go.transform);
				UIUtils.AddDepth(go.transform, depth);
				// Each new marker is drawn 5 depth units above the previous one, and the player's
				// marker is added after the friends' markers.
				depth += 5;
			}

			SetPlayerSlotPosition(_friendSlotTFDict[player], player.score);
		}

		if (_mySlotTF == null)
		{
			GameObject go = NGUITools.AddChild(_roadHolderGO, _facebookPlayerSlotPrefab);
			go.GetComponent<UIFacebookPlayerSlot>().Set(GameFacebookState.myPlayer);
			_mySlotTF = go.transform;
			UIUtils.AddDepth(_mySlotTF, depth);
		}

		float XPos = SetPlayerSlotPosition(_mySlotTF, GameFacebookState.myPlayer.score);
		// The foreground road ends at the player's marker, so it shows the player's progress.
		_roadForegroundSprite.width = Mathf.RoundToInt(XPos);

		RemoveUnusedSlots(slotCount);

		ResetPosition(false);
	}

	float SetPlayerSlotPosition(Transform tf, int mapLevel)
	{
		int mapsPerSlot = HometownWorldController.CHANGE_HABITAT_MAP_COUNT;
		float XPos = 1f * mapLevel/mapsPerSlot * _grid.cellWidth;

		// Y follows a zigzag inside each slot: mod 0 gives 70, 0.25 gives 0, 0.5 gives -70, 0.75
		// gives 0, and values near 1 rise back toward 70.
		float mod = 1f * (mapLevel % mapsPerSlot) / mapsPerSlot;
	
		float YPos = 70 * (1f - 4f * mod);
		
		if (mod > 0.5f)
		{
			YPos = 70 * (4f * mod - 3f);
		}

		tf.localPosition = new Vector3(XPos, YPos, 0);

		return XPos;
	}
	#endregion
}
