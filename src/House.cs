/*
 * The player's house, a Tower kept as a static instance. The static helpers act only when an
 * instance is set, and the position helpers fall back to two units up. FixedUpdate regenerates
 * health. Dying stores the pose, launches the house upward and, after a delay, offers a revive or
 * ends the game. A revive restores health and pose, grants five seconds of invulnerability and
 * drops a meteor storm at the saved spot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class House : Tower {
	public static event UnityAction<int, int> hpUpdatedEvent;

	private const int REGULAR_HP_REGEN_AMOUNT = 1;
	private const int TUTORIAL_HP_REGEN_AMOUNT = 30;

	private const float REGULAR_HP_REGEN_TIME = 3f;
	private const float TUTORIAL_HP_REGEN_TIME = .1f;
	private const float HOUSE_CRITICAL_HP_PERCENTAGE = .3f;

	private const float INVULNERABLE_DURATION = 5f;
	private const float HIT_HINT_TIME_INTERVAL = 1.85f;
	
	private static readonly List<WorldType> REVIVABLE_ON_WORLDS_LIST = new List<WorldType> {
		WorldType.Hometown, WorldType.Endless
	};

	public static House instance = null;

	private IEnumerator _invulnerableEnumerator;
	private float _nextHpGainTime;
	private float _nextDamageHintTime;

	private bool _isInvulnerable = false;
	private Vector3 _localPosition;
	private Quaternion _localRotation = Quaternion.identity;
	private bool _allowRevive = true;

	public static Transform instanceTF		{ get { return instanceExists? instance.transform : null; } }
	public static int instanceHp 			{ get { return instanceExists? instance.hp : 0; } }
	public static int instanceMaxHp 		{ get { return instanceExists? instance.maxHp : 0; } }
	public static Vector3 localPosition		{ get { return instanceExists? instanceTF.localPosition : (Vector3.up * 2f); } }
	public static Vector3 position			{ get { return instanceExists? instanceTF.position : (Vector3.up * 2f); } }
	public static float yPosition 			{ get { return position.y; } }
	public static bool instanceExists 		{ get { return instance != null; } }
	public bool isInstance					{ get { return instance == this; } }

	#region MonoBehaviour
	protected override void OnEnable() {
		instance = this;
		FireworkLauncher.SetPosition(transform.position);
		
		base.OnEnable();
	}

	private void FixedUpdate() { 
		if (Time.time > _nextHpGainTime && isDead == false) {
			// While invulnerable, the house heals to full on every physics step, because the
			// next-gain time is not advanced.
			if (_isInvulnerable) { 
				Heal(maxHp);
				return;
			}

			int amount = REGULAR_HP_REGEN_AMOUNT;
			_nextHpGainTime = Time.time + REGULAR_HP_REGEN_TIME;
			// On tutorial Hometown maps, health is gained every 0.1 s instead of every 3 s. At or
			// below 30 percent each gain is 30; with max 100, hp 30 qualifies.
			if (WorldManager.currentWorldType == WorldType.Hometown && StaticMapTutorialValidator.mapIdList.Contains(WorldManager.currentMapId)) {
				bool criticalVal = hp <= maxHp * HOUSE_CRITICAL_HP_PERCENTAGE;
				if (criticalVal) amount = TUTORIAL_HP_REGEN_AMOUNT;
				_nextHpGainTime = Time.time + TUTORIAL_HP_REGEN_TIME;
			}

			Heal(amount);
		}
	}
	#endregion MonoBehaviour

	#region Framework Methods
	public static void InitInstance() {
		if (instanceExists) instance.Init();
	}

	public static void SetInstance(House house) {
		instance = house;
	}

	public static void DestroyInstance(bool allowRevive=false) {
		if (instanceExists) instance.Destroy(allowRevive);
	}

	public static void HealInstance(int healAmount) {
		if (instanceExists) instance.Heal(healAmount);
	}

	public static void DealInstanceDamage(int dmg) {
		if (instanceExists) instance.DealDamage(dmg);
	}

	public static void ReviveInstance() {
		InitInstance();
		ResetInstance();
		DoInvulnerable(INVULNERABLE_DURATION);

		// The meteor storm is placed at the local position saved by DoDying.
		GameObject prefab = Resources.Load("Spells/MeteorStorm") as GameObject;
		GameObject meteorStormPrefabInstance = GameObject.Instantiate(prefab) as GameObject;
		meteorStormPrefabInstance.transform.localPosition = instance._localPosition;
	}

	public static Vector3 GetPosition(bool isLocal=false) {
		if (instanceExists == false) return Vector3.zero;
		return isLocal ? instanceTF.localPosition : instanceTF.position;
	}
	#endregion Framework Methods

	#region Overriding Methods
	public override void Init() {
		_isInvulnerable = false;
		_allowRevive = true;

		maxHp = Constants.HOUSE_BASE_HP + GadgetManager.GetBuffHP();
		hp = maxHp;
		UpdateHp();
		
		// The static instance is not added to the tower list, and other houses are added once.
		if (this != instance && Tower.towerList.Contains(this) == false) {
			Tower.towerList.Add(this);
		}
	}

	private void Destroy(bool allowRevive=false) {
		_allowRevive = allowRevive;
		// Invulnerability is stopped first so that DealDamage(hp) is not ignored.
		if (_invulnerableEnumerator != null) StopCoroutine(_invulnerableEnumerator);
		ToggleInvulnerable(false);
		DealDamage(hp);
	}

	public override void DealDamage(int dmg) {
		if (_isInvulnerable == false) {
			base.DealDamage(dmg);

			// The warning text is shown at most once per 1.85 s of damage.
			if (Time.time > _nextDamageHintTime) {
				new FloatingText() {
					text = LocalizeUtils.Localize(TermCategory.Game, "Home is under attack!"),
					position = FloatingTextPosition.Top,
					duration = 1.5f,
					gradientTopColor = Color.red
				}.Show();

				_nextDamageHintTime = Time.time + HIT_HINT_TIME_INTERVAL;
			}
		}
	}
	
	public static void DoInvulnerable(float duration) {
		if (instanceExists == false) return;

		ToggleInvulnerable(true);
		// A new call replaces the running timer, so the last duration counts from now.
		if (instance._invulnerableEnumerator != null) instance.StopCoroutine(instance._invulnerableEnumerator);
		instance._invulnerableEnumerator = instance.InvulnerableCoroutine(duration);
		instance.StartCoroutine(instance._invulnerableEnumerator);
	}

	private IEnumerator InvulnerableCoroutine(float duration) {
		yield return new WaitForSeconds(duration);
		ToggleInvulnerable(false);
	}

	public void ToggleInvulnerable() {
		_isInvulnerable = !_isInvulnerable;
	}

	/// <summary>
	/// The static instance's flag is set. Switching protection off also resumes
	/// InGameNoActionChecker.
	/// </summary>
	private static void ToggleInvulnerable(bool _isInvulnerable) {
		if (_isInvulnerable == false) InGameNoActionChecker.Listen();
		instance._isInvulnerable = _isInvulnerable;
	}
	
	public static void ResetInstance() {
		if (instanceExists == false) return;

		instance.ToggleIsKinematic(true);
		bool isOnWholeWorlds = WorldManager.currentWorldType == WorldType.Whale;
		// Outside the Whale world, a zero saved position means no pose was stored, so the pose is
		// left unchanged.
		if (instance._localPosition == Vector3.zero && isOnWholeWorlds == false) return;
		if (isOnWholeWorlds) { 
			instanceTF.localPosition = Vector3.zero;
			instanceTF.localRotation = Quaternion.identity;
		} else { 
			instanceTF.localPosition = instance._localPosition;
			instanceTF.localRotation = instance._localRotation;
		}
		instance.gameObject.isStatic = true;
	}

	public override void DoDying() {		
		InGameNoActionChecker.Pause();
		try { 
			ConsumableManager.EndConsumableUse();
			GoldRushDrop.DestroyChest();
			// The pose is saved before base.DoDying so that ResetInstance can restore it.
			_localPosition = transform.localPosition;
			_localRotation = transform.localRotation;
			
			base.DoDying();

			_myRB.AddForce(MapContainer.Scale(Vector3.up * 5f) , ForceMode.Impulse);
			instance.gameObject.isStatic = false;
		} catch {
			Debug.LogWarning("House:DoDying - GameObject may be destroyed but still trying to access");
			base.DoDying();
		}

		if (HometownManager.unlockedMapCount >= UIEnding.LEVEL_COUNT_REPLACE_OK_TO_SHARE && ARKitManager.isOn == false) ScreenshotCamera.TakeScreenshot(false, false);
	}

	protected override void OnPostDying() {
		// The method is invoked by its name string, so renaming ProcessPostDying breaks this call.
		base.Invoke("ProcessPostDying", .5f);
	}
	
	private void ProcessPostDying() {
		// A revive is offered only when allowed, in Hometown or Endless, and with a map id above
		// zero.
		if (_allowRevive && REVIVABLE_ON_WORLDS_LIST.Contains(WorldManager.currentWorldType) && WorldManager.currentMapId > 0) ReviveManager.ShowAskRevive();
		else GameManager.EndGame();
	}
	#endregion Overriding Methods

	protected override void UpdateHp() {
		base.UpdateHp();
		if (hpUpdatedEvent != null) hpUpdatedEvent.Invoke(hp, maxHp);
	}
}
