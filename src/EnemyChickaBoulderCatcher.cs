/*
 * Variant of the boulder kicker that holds a boulder instead of kicking it. The boulder's physics
 * and collider stay off until the boulder object is deactivated; then they are restored and the
 * idle clip resumes. The held boulder is kept in a field so OnDisable can restore it if this enemy
 * is disabled mid-hold.
 */
using UnityEngine;
using System.Collections;

public class EnemyChickaBoulderCatcher : EnemyChickaBoulderKicker
{
    [SerializeField] private AnimationClip _idleAnimClip;

    private Boulder _boulder;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The idle clip plays only if the Animation component actually contains it.
        if (_anim != null && _idleAnimClip != null && _anim[_idleAnimClip.name] != null)
        {
            _anim.Play(_idleAnimClip.name);
        }
    }

    protected override IEnumerator KickBoulderCoroutine(Boulder boulder) 
    {
        _boulder = boulder;
        LeanTween.cancel(this.gameObject);

        if (_anim != null && _kickAnimClip != null)
        {
            _anim.Play(_kickAnimClip.name);
        }

        // Kinematic and without a collider, the boulder is no longer moved by physics and cannot
        // touch other objects.
        Rigidbody boulderRB = boulder.GetComponent<Rigidbody>();
        if (boulderRB != null)
        {
            boulderRB.isKinematic = true;
        }
        Collider boulderCol = boulder.GetComponent<Collider>();
        if (boulderCol != null)
        {
            boulderCol.enabled = false;
        }

        // Waits frame by frame until something else deactivates the boulder. The enemy stays still
        // meanwhile, since its tweens were cancelled.
        while (boulder.gameObject.activeSelf)
        {
            yield return null;
        }


        if (boulderRB != null)
        {
            boulderRB.isKinematic = false;
        }
        if (boulderCol != null)
        {
            boulderCol.enabled = true;
        }

        if (_anim != null && _idleAnimClip != null && _anim[_idleAnimClip.name] != null)
        {
            _anim.Play(_idleAnimClip.name);
        }
        // Walking resumes only if the enemy has not switched to attacking in the meantime.
        if (_state != EnemyState.Attacking)
        {
            MoveNext();
        }
        _boulder = null;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // A coroutine stops when its object is disabled. Without this block, the boulder would
        // stay kinematic and without a collider.
        if (_boulder != null)
        {
            Rigidbody rb = _boulder.GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.isKinematic = false;
            }
            Collider col = _boulder.GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = true;
            }
        }
    }
}
