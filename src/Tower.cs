/*
 * Manages placed towers: each registers in the static towerList on Init, takes damage, and on
 * death is flung by physics, destroys its child towers, and despawns after one second through
 * TowerGenerator while raising towerDespawnedEvent. Saving writes each registered tower's card id,
 * parent path and local angle to PlayerPrefs as a string array. Loading reads that array and
 * respawns the towers one by one over roughly two seconds, reparenting them by path and calling
 * Init again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalriRio;
using Random = UnityEngine.Random;
using UnityEngine.Events;

// Need to add a trigger collider

[Serializable]
public class TowerInfo {
	/// <summary>
	/// Saved record: card id, slash-separated path of the parent object, and local euler angles.
	/// </summary>
	public int id;
	public string path;
	public Vector3 angle;
}

/// <summary>
/// Tower can have weapon, House is an exception because house's upgradeable.
/// Note that the collider is the Tower's responsiblity instead of Weapon's.
/// </summary>
public class Tower : MonoBehaviour {
	/// <summary>
	/// Depth limit counted as '/' characters in a parent path; loading stops once a parent reaches
	/// it.
	/// </summary>
	public const int MAX_NESTED_BLOCK = 75;

	[HideInInspector] public int maxHp;
	[HideInInspector] public int hp;
	public bool isWall;
	/// <summary>
	/// Raised from Despawn unless it is called with fireEvent false.
	/// </summary>
	public static UnityAction<Tower> towerDespawnedEvent;

	[SerializeField] private GameObject _hpHudGO;
	[SerializeField] private Transform _hpBarTF;
	[SerializeField] private GameObject _damageEffectGO;
	[SerializeField] private GameObject _dyingEffectGO;
	[SerializeField] private bool _invulnerable;

	public static int count {
		get {
			return towerList.Count;
		}
	}
	public bool isDead {
		get {
			return hp <= 0;
		}
	}
	/// <summary>
	/// Such towers are skipped by the child cascade in DoDying.
	/// </summary>
	public bool isHouseInstance {
		get {
			return (this is House) && (this as House).isInstance;
		}
	}

	public Weapon weapon { get; private set; }
	protected Rigidbody _myRB;
	private ClickDetection _lastClickDetection;
	private Collider _myCollider;
	private CardData _cardData;
	public int cardId {
		get {
			// Falls back to 1 without card data, so ToJSON still saves such a tower with id 1.
			return (_cardData != null) ? _cardData.id : 1;
		}
	}

	private void Awake() {
		weapon = GetComponent<Weapon>();
		_myRB = GetComponent<Rigidbody>();
		_myCollider = GetComponent<Collider>();
	}

	/// <summary>
	/// Restores the static state that DoDying changes (kinematic body, trigger box), so a
	/// re-enabled tower starts upright and not physical.
	/// </summary>
	protected virtual void OnEnable() {
		_invulnerable = false;

		SoundManager.PlaySFX("WHOOSH_fast");

		if(_dyingEffectGO != null) {
			_dyingEffectGO.SetActive(false);
		}
		if(_hpHudGO != null) {
			_hpHudGO.SetActive(false);
		}

		ToggleIsKinematic(true);
		var bc = GetComponent<BoxCollider>();
		if(bc != null) {
			bc.isTrigger = true;
		}
	}

	/// <summary>
	/// With null cardData the previous maxHp and range are kept; hp is refilled in Init().
	/// </summary>
	public void Init(CardData cardData, ClickDetection clickDetection) {
		if(cardData != null) {
			_cardData = cardData;

			maxHp = cardData.hp;

			if(weapon != null) {
				weapon.SetRange(cardData.range);
			}
		}

		_lastClickDetection = clickDetection;

		ToggleHitCollider(true);

		Init();
	}

	public static List<Tower> towerList = new List<Tower>();
	/// <summary>
	/// Refills hp and registers the tower once, even when called repeatedly.
	/// </summary>
	public virtual void Init() {
		hp = maxHp;
		UpdateHp();

		if(!towerList.Contains(this)) {
			towerList.Add(this);
		}
	}

	public void ToggleHitCollider(bool show = true) {
		if(_myCollider == null) {
			return;
		}

		_myCollider.enabled = show;
	}

	/// <summary>
	/// Ignored once dead or invulnerable. Example: hp 10, dmg 15 gives hp 0 and one DoDying call;
	/// later hits return early.
	/// </summary>
	public virtual void DealDamage(int dmg) {
		if(hp <= 0 || _invulnerable) {
			return;
		}

		hp -= dmg;
		if(hp <= 0) {
			hp = 0;
			DoDying();
		}
		UpdateHp();

		if(_damageEffectGO != null) {
			_damageEffectGO.SetActive(true);
		}
	}

	public virtual void Freeze(float second) {
		StartCoroutine(FreezeRoutine(second));
	}

	private IEnumerator FreezeRoutine(float second) {
		// Rocket makers and weapon fire stay off for the given seconds; with overlapping freezes,
		// the first one to finish turns them back on.
		var rocketMakers = GetComponentsInChildren<RocketMaker>();
		foreach(var item in rocketMakers) {
			item.enabled = false;
		}

		if(weapon != null) {
			weapon.DisableFire();
		}

		yield return new WaitForSeconds(second);

		foreach(var item in rocketMakers) {
			item.enabled = true;
		}

		if(weapon != null) {
			weapon.EnableFire();
		}
	}

	public virtual void DoDying() {
		if(_lastClickDetection != null) {
			_lastClickDetection.SetTower(null);
		}

		if(_myRB != null) {
			ToggleIsKinematic(false);
			// Integer Random.Range excludes the upper bound, so x and z here are -1 or 0.
			_myRB.AddForce(MapContainer.Scale(new Vector3(Random.Range(-1, 1), 6, Random.Range(-1, 1))));
			_myRB.AddTorque(new Vector3(Random.Range(-3, 3), 1, Random.Range(-3, 3)));
		}
		var bc = GetComponent<BoxCollider>();
		if(bc != null) {
			bc.isTrigger = false;
		}

		// The list includes this tower itself, which is also unparented; its DealDamage call
		// returns because hp is already 0 when reached from DealDamage. Each child is detached and
		// given full damage, which runs its own DoDying cascade.
		var childTowers = GetComponentsInChildren<Tower>();
		for(int i = 0; i < childTowers.Length; ++i) {
			var child_tower = childTowers[i];

			if(child_tower.isHouseInstance) {
				continue;
			}

			child_tower.transform.parent = null;
			child_tower.DealDamage(childTowers[i].maxHp);
		}
		OnPostDying();
	}

	protected void ToggleIsKinematic(bool isKinematic) {
		if(_myRB != null) {
			_myRB.isKinematic = isKinematic;
		}
	}

	protected virtual void OnPostDying() {
		StartCoroutine(WaitAndDespawn());
	}

	private IEnumerator WaitAndDespawn() {
		yield return new WaitForSeconds(1);
		Despawn();
	}

	/// <summary>
	/// Removes the tower from the list, notifies listeners, and for Block cards also despawns each
	/// active child tower before handing the transform back to TowerGenerator.
	/// </summary>
	public void Despawn(bool fireEvent = true) {
		if(towerList.Contains(this)) {
			towerList.Remove(this);
		}

		if(fireEvent && towerDespawnedEvent != null) {
			towerDespawnedEvent(this);
		}

		if(_cardData != null && _cardData.group == CardData.Group.Block) {
			var towers = GetComponentsInChildren<Tower>();
			foreach(var item in towers) {
				if(item == this || !item.gameObject.activeInHierarchy) {
					continue;
				}

				item.Despawn();
			}
		}

		TowerGenerator.Despawn(transform);
	}

	public static void DespawnAll(bool fireEvent = true) {
		// Iterates backward with a bounds check because Despawn removes entries, and a Block can
		// remove several children at once.
		for(int i = towerList.Count - 1; i >= 0; --i) {
			if(i >= towerList.Count) {
				continue;
			}

			var tower = towerList[i];
			if(tower != null) {
				tower.Despawn(fireEvent);
			}
		}
		Reset();
	}

	/// <summary>
	/// Example: maxHp 100, hp 25 shows the HUD, turns on the dying effect (below 30) and scales the
	/// bar to 0.25. At full hp the bar scale is not touched, and the HUD is hidden.
	/// </summary>
	protected virtual void UpdateHp() {
		if(_hpHudGO != null) {
			_hpHudGO.SetActive(hp != maxHp);
		}

		if(_dyingEffectGO != null) {
			_dyingEffectGO.SetActive(hp < maxHp * 0.3f);
		}

		var currentScale = 1f;
		if(hp >= 0 && hp < maxHp && maxHp > 0) {
			currentScale = (float)hp / (float)maxHp;
			if(_hpBarTF != null) {
				_hpBarTF.localScale = new Vector3(currentScale, 1, 1);
			}
		}
	}

	public void Heal(int healAmount) {
		hp += healAmount;
		// Clamped to 0..maxHp, so overhealing stops at maxHp.
		hp = Mathf.Clamp(hp, 0, maxHp);
		UpdateHp();
	}

	public static void Reset() {
		towerList.Clear();
		TowerGenerator.Reset();
	}

	#region for save/load
	/// <summary>
	/// Towers whose ToJSON is empty (houses, unparented towers) are left out.
	/// </summary>
	public static void SaveAllTowers(string key) {
		var temp = new List<string>();
		for(int i = 0; i < towerList.Count; ++i) {
			var json = towerList[i].ToJSON();
			if(!string.IsNullOrEmpty(json)) {
				temp.Add(json);
			}
		}

		PlayerPrefsX.SetStringArray(key, temp.ToArray());
	}

	/// <summary>
	/// Returns false without calling onComplete when the key is missing or the array is empty;
	/// otherwise the load runs asynchronously.
	/// </summary>
	public static bool LoadAllTowers(string key, UnityAction onComplete = null) {
		if(!PlayerPrefs.HasKey(key)) {
			return false;
		}

		var datas = PlayerPrefsX.GetStringArray(key);
		if(datas.Length == 0) {
			return false;
		}

		TimeManager.Start(LoadAllTowersCoroutine(datas, onComplete));
		return true;
	}

	private static IEnumerator LoadAllTowersCoroutine(string[] datas, UnityAction onComplete = null) {
		var towerCount = datas.Length;
		if(datas == null || towerCount <= 0) {
			if(onComplete != null) {
				onComplete();
			}
			yield break;
		}

		// Spreads spawns over about two seconds: 10 towers wait 0.2 s each, and 2 or fewer wait
		// 0.1 s each.
		var interval = (towerCount <= 2) ? 0.1f : 2 / (float)towerCount;
		for(int i = 0; i < towerCount; ++i) {
			yield return new WaitForSeconds(interval);
			var towerInfo = JsonUtility.FromJson<TowerInfo>(datas[i]);
			var parentGO = GameObject.Find(towerInfo.path);
			if(parentGO != null) {
				var cardData = CardDatabase.GetData(towerInfo.id);
				if(cardData.towerPrefab == null) {
					continue;
				}
				// Spawned far above the map, then moved under its parent below.
				var child = TowerGenerator.SpawnTower(cardData.towerPrefab.transform, Vector3.up * 1000);
				var parent = parentGO.transform;
				// Reached maxdepth
				if(IsMaximumLineage(parent)) {
					Debug.Log("Tower:LoadAllTowersCoroutine - Reached maximum number of nested blocks.");
					break;
				}

				child.SetParent(parent);
				child.localEulerAngles = towerInfo.angle;
				// Placed half a unit above the parent's origin in the parent's space.
				child.localPosition = Vector3.up * 0.5f;

				var click = parentGO.GetComponent<ClickDetection>();
				if(click != null) {
					click.SetTower(child.gameObject);
				}

				var weapon = child.GetComponent<Weapon>();
				if(weapon != null) {
					weapon.ShowTower();
				}

				var tower = child.GetComponent<Tower>();
				if(tower != null) {
					tower.Init(cardData, null);
				}
			}
			else {
				Debug.LogWarningFormat("Tower:LoadAllTowerCoroutine - Invalid path={0}", towerInfo.path);
			}
		}

		if(onComplete != null) {
			onComplete();
		}
	}

	public string ToJSON() {
		// Empty for houses, non-positive ids, or towers without a parent.
		if(cardId > 0 && !(this is House)) {
			var towerInfo = new TowerInfo();
			towerInfo.id = cardId;

			var tf = this.transform;
			// Stores the parent's path, which loading resolves with GameObject.Find. A tower
			// without a parent is left out of the save.
			if(tf.parent == null) {
				return string.Empty;
			}
			towerInfo.path = tf.parent.GetPath('/');

			if(tf != null) {
				towerInfo.angle = tf.localEulerAngles;
			}

			return JsonUtility.ToJson(towerInfo);
		}
		return string.Empty;
	}

	/// <summary>
	/// Example: a path containing 75 slashes returns true; a null transform returns false.
	/// </summary>
	public static bool IsMaximumLineage(Transform t) {
		if(t == null) {
			return false;
		}

		var text = t.GetPath('/');
		var nestedCount = text.Count(x => x == '/');
		return nestedCount >= MAX_NESTED_BLOCK;
	}
	#endregion
}
