/*
 * Chicka enemy that dies right after attacking. Its own death handling gives gold, shows an
 * explosion and despawns, without calling the base DoDying.
 */
using UnityEngine;

public class EnemyChickaSuicidal : EnemyChicka
{
    protected override void DoAttack()
    {
        base.DoAttack();
        // This damage goes through the immunity check in EnemyChicka, so it kills only if Normal
        // is not listed as an immunity.
        DealtDamage(hp, AttackType.Normal); // kill self after attack
    }

    protected override void DoDying()
    {
        LeanTween.cancel(this.gameObject);

        // gold rewards
        BuildingGoldManager.AddGold(enemyData.goldDrop);

        if (_explosion != null)
        {
            ExplosionManager.GenerateExplosion(_explosion, _myTF.position, false);
        }

        CalriRio.EnemyGenerator.Despawn(_myTF);
        FireDiedEvent();
    }
}
