/*
 * Flying attacker that spawns beyond the air spawn point and makes passes over towers. After an
 * attack it waits out the cooldown, turns off its tower detector and resumes flying. Detection
 * comes back on after the flying time.
 */
using System.Collections;
using UnityEngine;

public class EnemyDragon : EnemyFlyingAttack
{
    [SerializeField] protected float _flyingTime = 4;

    protected override void SetStartingWaypoint()
    {
        Vector3 startingPos = AirEnemySpawnPoint.position;
        // Moved 6 units further along the line from the house through the spawn point, so it
        // starts farther from the house.
        startingPos += (startingPos - House.position).normalized * 6f;
        _myTF.position = startingPos;
    }

    protected override void MoveNext()
    {
        if (!gameObject.activeInHierarchy) return;

        // The tower target is cleared every time the dragon moves on.
        _targetTower = null;
        base.MoveNext();
        
        if (_anim != null && _flyingClip != null)
        {
            _anim.Play(_flyingClip.name);
        }
    }

    public override void TowerExit(Tower tower)
    {
        _targetTower = null;
    }

    protected override IEnumerator AttackTowerRoutine()
    {
        if (_anim != null && _attackClip != null)
        {
            _anim.Play(_attackClip.name);
        }

        LeanTween.cancel(this.gameObject);
        yield return new WaitForSeconds(_attackCooldown); // non threat
        // Detection stays off until _flyingTime seconds after movement resumes, so no new tower is
        // picked during that pass.
        _towerDector.Disable();

        MoveNext();

        yield return new WaitForSeconds(_flyingTime);
        _towerDector.Enable();
    }
}
