/*
 * Sits above an enemy as its drop item and, when that enemy dies, detaches and tweens down toward
 * the ground. The handler is subscribed to diedAction in Awake (with the enemy found among the
 * parents) or in SetEnemy, and unsubscribed in OnDestroy. Disabling the object destroys it unless
 * DestroySelf is already under way, which the _isDestroyingSelf flag tracks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using CalriRio;

public class EnemyDrop : MonoBehaviour
{
	protected Transform _myTF;
	[SerializeField] protected Enemy _enemy;
	[SerializeField] protected BaseItem _dropItem;
	protected bool _isDestroyingSelf = false;
	
	protected virtual void Awake()
	{
		_myTF = transform;
		if(_enemy == null) _enemy = GetComponentInParent<Enemy>();
		if(_enemy != null)
		{
			_enemy.diedAction += OnEnemyDied;
		}
	}

	public void SetEnemy(Enemy enemy)
	{
		_enemy = enemy;
		_enemy.diedAction += OnEnemyDied;
	}

	protected virtual void OnEnable() { }

	protected virtual void OnDisable()
	{
        // Destroying the object disables it too, so the flag stops OnDisable from calling Destroy
        // a second time during destruction.
        if(!_isDestroyingSelf)
        {
            DestroySelf();
        }
	}

    protected virtual void OnDestroy()
    {
        if(_enemy != null)
        {
            _enemy.diedAction -= OnEnemyDied;
        }
    }

    public virtual void Init(Enemy enemy, BaseItem dropItem)
	{
		// Box colliders give their height with a floor of 1, sphere colliders give their radius as
		// is (0.5 places the drop 0.5 up), and any other collider keeps the default of 1.
		float enemyHeight = 1f;
        if(enemy != null)
        {
            Collider collider = enemy.transform.GetComponent<Collider>();
            if(collider != null)
            {
                if(collider is BoxCollider)
                {
                    enemyHeight = Mathf.Max(1f, ((BoxCollider)collider).size.y);
                }
                else if(collider is SphereCollider)
                {
                    enemyHeight = ((SphereCollider)collider).radius;
                }                
            }
        }
        // localPosition is in parent space, so the offset is measured from whatever transform the
        // drop is parented to.
        transform.localPosition = Vector3.up * enemyHeight;

		_enemy = enemy;
		_dropItem = dropItem;
	}

	protected virtual void OnEnemyDied()
	{
		// Drop the item
		Vector3 originalPosition = transform.localPosition;
		// Unparenting keeps the world position; subtracting the old local offset and 0.2 more sets
		// the tween target, so a drop at world y 3 with a local y of 1.5 moves to y 1.3 over one
		// second.
		transform.parent = null;
		LeanTween.move(gameObject, transform.position - originalPosition + Vector3.down * 0.2f, 1f);
	}

	public virtual void Drop()
	{
    }

	protected void DestroySelf()
	{
        _isDestroyingSelf = true;
        Destroy(gameObject);
	}
}
