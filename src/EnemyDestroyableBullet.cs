/*
 * Shootable projectile enemy that never moves or attacks; on each enable it loads its data by
 * fixed id, arms its EnemyBullet with buffed damage, and dies once that bullet deals damage.
 */
using UnityEngine;
using CalriRio;

public class EnemyDestroyableBullet : EnemyChickaSuicidal
{
    [SerializeField] protected EnemyBullet _enemyBullet;
    [SerializeField] protected int _enemyId = 30;

    protected override void MoveNext()
    {
    }

    protected override void DoAttack()
    {
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        var ed = EnemyDatabase.GetData(_enemyId);
        Init(ed);
        _enemyBullet.SetDamage(Mathf.RoundToInt(enemyData.attackPower * BuffManager.damageBuff));
        // Removing before adding keeps a single handler across repeated enables.
        _enemyBullet.damageDealtEvent -= DoDying;
        _enemyBullet.damageDealtEvent += DoDying;
    }
}
