/*
 * Decides and displays whether its weapon may be placed. Init binds the weapon, paints the enabled
 * material and runs the subclass ray test in CheckPlaceable. Trigger overlaps with certain layers
 * or with another weapon's checker refuse the build. A refusal clears the weapon's buildAvailable,
 * paints the disabled material and disables this component, and Reset restores all three.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class WeaponPlaceableChecker : MonoBehaviour
{
	[SerializeField]
	protected Material _enableMat, _disableMat;

	protected Renderer _renderer;

	protected Weapon _weapon;

	protected virtual void Awake()
	{
		_renderer = GetComponent<Renderer>();
	}

	public void Init(Weapon weapon)
	{
		_weapon = weapon;
		_renderer.material = _enableMat;
		CheckPlaceable();
	}

	protected virtual void CheckPlaceable()
	{
		
	}

	public void Reset()
	{
		if(_weapon != null)
		{
			_weapon.buildAvailable = true;
		}
		enabled = true;
		// Turning the collider off and on again lets trigger-enter events fire again for overlaps
		// that already exist.
		Collider col = GetComponent<Collider>();
		if(col != null)
		{
			col.enabled = false;
			col.enabled = true;
		}

		_renderer.material = _enableMat;
	}

	protected virtual void OnTriggerEnter(Collider other)
	{
		int layer = other.gameObject.layer;
		// Layers in the inclusive range 0xB to 0xE refuse the build outright.
		if(layer >= 0xB && layer <= 0xE)
		{
			DisableBuild();
		}
		else
		{
			WeaponPlaceableChecker wpc = other.GetComponent<WeaponPlaceableChecker>();
			if(wpc != null)
			{
				// Another checker refuses the build unless it belongs to the weapon of the
				// currently selected tower.
				if(UITowerControl.selectedTower == null || UITowerControl.selectedTower.weapon != wpc._weapon)
				{
					DisableBuild();
				}
			}
		}
	}

	protected void DisableBuild()
	{
		if(_weapon != null)
		{
			_weapon.buildAvailable = false;
		}
		_renderer.material = _disableMat;
		enabled = false;
	}
}
