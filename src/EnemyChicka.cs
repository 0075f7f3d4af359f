/*
 * Base class for the chicka enemies. It adds an Animation reference, a per-prefab list of attack
 * types the enemy ignores, and a stun that halts movement for one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyChicka : Enemy, IStunnable
{
    [SerializeField] protected Animation _anim;
    [SerializeField] private List<AttackType> _attackImmunities = new List<AttackType>();
    
    protected override void Awake()
    {
        base.Awake();
        // Falls back to the Animation on the same object when none is assigned in the inspector.
        if (_anim == null)
        {
            _anim = GetComponent<Animation>();
        }
    }
    
    public void DoStun()
    {
        StartCoroutine(StunCoroutine());
    }
    
    private IEnumerator StunCoroutine()
    {
        // Cancelling the object's tweens freezes its movement; MoveNext resumes it after one
        // second.
        LeanTween.cancel(this.gameObject);
        yield return new WaitForSeconds(1f);
        MoveNext();
    }
    
    public override int DealtDamage(int dmg, AttackType attackType)
    {
        // Immune attack types deal no damage, return 0 and skip the hit animation.
        if (IsImmuneTo(attackType)) return 0;

        if (_anim != null)
        {
            _anim.Play();
        }
        return base.DealtDamage(dmg, attackType);
    }

    public bool IsImmuneTo(AttackType attackType)
    {
        return _attackImmunities.Contains(attackType);
    }
}
