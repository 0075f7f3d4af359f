/*
 * Gives a chance, on enemy death, to grant one star in Endless worlds. The item goes to
 * EndlessManager.Collect, and a pickup visual is spawned at the enemy's position.
 */
using UnityEngine;

public class EndlessDrop : EnemyDrop 
{
    /// <summary>
    /// Loaded from Resources on first access and shared by every instance.
    /// </summary>
    static private Transform _cachedDropItemTF;
    static private Transform _dropItemTF
    {
        get
        {
            if (_cachedDropItemTF == null)
            {
                _cachedDropItemTF = Resources.Load<Transform>("EndlessDropItem");
            }
            return _cachedDropItemTF;
        }
    }

    [SerializeField] private float _targetChance = 0.5f;

    protected override void OnDisable(){}

    protected override void OnEnemyDied()
    {
        Drop();
    }

    public override void Drop()
    {
        // Random.value lies in [0, 1], so a chance of 0.5 drops about half the time.
        float chanceValue = Random.value;
        if ((WorldManager.currentWorldType == WorldType.Endless) && (chanceValue <= _targetChance))
        {
            _dropItem = new EndlessDropItem(1);
            EndlessManager.Collect(_dropItem);
            ObjectsGenerator.SpawnLots(_dropItemTF, _enemy.transform.position);
        }
    }

    public void SetChance(float chance)
    {
        _targetChance = chance;
    }
}
