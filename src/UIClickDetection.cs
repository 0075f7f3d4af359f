/*
 * Turns screen clicks during a game into world actions by raycasting from the active camera. In
 * consumable mode, a click passes the hit point to a pending callback. Otherwise it rotates a
 * clickable part, selects a built tower, or sets up construction at a spot and raises an event to
 * show the card slots for that spot's placement type. The static entry points share the enabled
 * flag, the consumable mode and its callback. The object shows or hides itself on game start, game
 * end and world change, and stays visible in GoldRush worlds.
 */
using UnityEngine;
using UnityEngine.Events;

using CalriRio;

public class UIClickDetection : MonoBehaviour
{
	private const float RAYCAST_RANGE = 1000;

	/// <summary>
	/// These are bit masks passed straight to Physics.Raycast. The combined mask is used for
	/// consumable clicks, and the other two for the two passes of a normal click.
	/// </summary>
	private const int INTERACTIBLE_MASK = 1;
	private const int GROUND_MASK = 4096;
	private const int INTERACTIBLE_AND_GROUND_MASK = 4608;

	/// <summary>
	/// Set by SetConsumableClick and kept afterwards, because OnClick clears only the mode flag.
	/// </summary>
	static UnityAction<Vector3> _clickAction;

	public static bool isDoingConsumable { get; private set; }

	public static event UnityAction<bool, CardData.PlacementType> cardSlotsToggleEvent;
	public static event UnityAction<Tower> towerSelectedEvent;

	public static bool isEnabled = true;
	GameObject _myGO;

	void Awake()
	{
		_myGO = gameObject;
		WorldManager.worldChangedEvent += OnWorldChange;
		GameManager.gameStartedEvent += Show;
		GameManager.gameEndedEvent += Hide;
	}

	void OnDestroy()
	{
		_myGO = gameObject;
		WorldManager.worldChangedEvent -= OnWorldChange;
		GameManager.gameStartedEvent -= Show;
		GameManager.gameEndedEvent -= Hide;
	}

	void OnWorldChange(WorldItem worldItem)
	{
		// Entering GoldRush shows the object, and any other world hides it until a game starts.
		Toggle(worldItem.worldType == WorldType.GoldRush);
	}

	void Show()
	{
		Toggle(true);
	}

	void Hide()
	{
		// In GoldRush the object stays visible after the game ends.
		if(WorldManager.currentWorldType == WorldType.GoldRush)
		{
			Toggle(true);
		}
		else
		{
			Toggle(false);
		}
	}

	void Toggle(bool doShow)
	{
		if(_myGO == null)
		{
			return;
		}
		_myGO.SetActive(doShow);
	}

	void OnClick()
	{
		// Clicks are ignored when disabled or when no game is running.
		if(!isEnabled || !GameManager.isInGame)
		{
			return;
		}

		if(isDoingConsumable)
		{
			SetClickPosition();
		}
		else
		{
			TriggerClick(Input.mousePosition);
		}

		// Consumable mode lasts for a single click, whether or not the raycast hit anything.
		isDoingConsumable = false;
	}

	public static void SetConsumableClick(UnityAction<Vector3> clickCallBack)
	{
		isDoingConsumable = true;
		_clickAction = clickCallBack;
	}

	public static void SetClickPosition()
	{
		RaycastHit rayhit;

		// A miss ends the consumable use instead of calling back.
		if(Raycast(Input.mousePosition, out rayhit, INTERACTIBLE_AND_GROUND_MASK))
		{
			if(_clickAction != null)
			{
				_clickAction(rayhit.point);
			}
		}
		else
		{
			ConsumableManager.EndConsumableUse();
		}
	}

	/// <summary>
	/// Passing false for checkStaticMapRestriction lets clicks on StaticMap transforms continue.
	/// </summary>
	public static void TriggerClick(Vector3 mousePos, bool checkStaticMapRestriction = true)
	{
		RaycastHit rayhit;
		//If hits the rotating part first
		if(Raycast(mousePos, out rayhit, INTERACTIBLE_MASK))
		{
			// A ClickToRotate on the first hit takes the click before any construction or card
			// selection is cleared.
			ClickToRotate ctr = rayhit.transform.GetComponent<ClickToRotate>();
			if(ctr != null)
			{
				ctr.Trigger();
				return;
			}
		}

		// The previous constructor and card selection are cleared first, so a click that then
		// misses or lands on the static map leaves nothing selected.
		TowerConstructor.Reset();
		UICardInGameSlot.ClearSelect();
		RaycastHit rayhitWithoutInteractible;

		bool hit = Raycast(mousePos, out rayhitWithoutInteractible, GROUND_MASK);
		if (hit)
		{
			Transform hitedTransform = rayhitWithoutInteractible.transform;
			ClickDetection cd = hitedTransform.GetComponent<ClickDetection>();

			if(checkStaticMapRestriction && StaticMap.Contains(hitedTransform))
			{
				return;
			}

			// Ground without a ClickDetection hides the card slots and passes the click to an
			// IInteractible, if one is present.
			if(cd == null)
			{
				ToggleCardSlots(false);
				IInteractible interactible = hitedTransform.GetComponent<IInteractible>();
				if(interactible != null)
				{
					interactible.Interact();
				}
				return;
			}
			

			// This is recorded before the tower and gold rush checks, so it is set even when those
			// return early.
			ClickDetection.lastHitClickDetection = cd;

			Tower tower = null;

			// Occupied land with a Tower selects that tower when there is a listener. With no
			// listener, tower stays set, and the branches below place the constructor without
			// showing card slots.
			if(!cd.IsLandAvailable())
			{
				tower = cd.currentTowerGO.GetComponent<Tower>();
				if(tower != null && towerSelectedEvent != null)
				{
					ToggleCardSlots(false);
					towerSelectedEvent(tower);
					return;
				}
			}
			else
			{
				// In gold rush, free land is refused once CheckMaxTower reports true.
				if(GoldRushManager.isOn && GoldRushManager.CheckMaxTower())
				{
					return;
				}
			}

			if(cd.placementType == CardData.PlacementType.TopBlock)
			{
				TowerConstructor.SetConstructor(rayhitWithoutInteractible, TowerConstructor.Placing.Top);

				if(tower == null)
				{
					ToggleCardSlots(true, CardData.PlacementType.TopBlock);
				}
			}
			else if (cd.placementType == CardData.PlacementType.SideBlock)
			{
				TowerConstructor.SetConstructor(rayhitWithoutInteractible, TowerConstructor.Placing.Side);

				if(tower == null)
				{
					ToggleCardSlots(true, CardData.PlacementType.SideBlock);
				}
			}
			else if (cd.placementType == CardData.PlacementType.Path)
			{
				// Path spots place the constructor on top like top blocks, but show the Path card
				// slots. Any other placement type does nothing further.
				TowerConstructor.SetConstructor(rayhitWithoutInteractible, TowerConstructor.Placing.Top);

				if(tower == null)
				{
					ToggleCardSlots(true, CardData.PlacementType.Path);
				}
			}
		}
		else
		{
			// A miss on the ground pass hides the card slots.
			ToggleCardSlots(false);
			return;
		}
	}

	static bool Raycast(Vector3 pos, out RaycastHit rayhit, int layerMask)
	{
		Ray ray = new Ray();
		// The AR camera takes precedence and uses the mouse position unscaled. The main camera
		// scales it by the resolution ratio. With neither camera, the default-constructed ray is
		// cast.
		if(ARKitManager.isOn && ARKitManager.camera != null)
		{
			ray = ARKitManager.camera.ScreenPointToRay(pos);
		}
		else if(Camera.main != null)
		{ 
			ray = Camera.main.ScreenPointToRay(pos * SettingManager.getResolutionRatio);
		}
		return Physics.Raycast(ray, out rayhit, RAYCAST_RANGE, layerMask);
	}

	/// <summary>
	/// The default arguments mean "hide, any block".
	/// </summary>
	static void ToggleCardSlots(bool show = true, CardData.PlacementType placementType = CardData.PlacementType.AnyBlock)
	{
		if(cardSlotsToggleEvent != null)
		{
			cardSlotsToggleEvent(show, placementType);
		}
	}

	public static void ResetClick()
	{
		// _clickAction is left as it is. Only the mode flag, the constructor and the card slots
		// are reset.
		isDoingConsumable = false;
		TowerConstructor.Reset();
		ToggleCardSlots(false);
	}

	public static void ToggleAllowClick(bool allow = true)
	{
		// The constructor is reset whether clicks are being allowed or blocked.
		TowerConstructor.Reset();
		isEnabled = allow;
	}
}
