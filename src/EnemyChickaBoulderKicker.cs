/*
 * Chicka enemy that kicks boulders entering its trigger. It stops moving, plays the kick clip and
 * launches the boulder forward and upward after a short anticipation. It then resumes walking once
 * the clip has had time to finish.
 */
using UnityEngine;
using System.Collections;

public class EnemyChickaBoulderKicker : EnemyChicka
{
    [SerializeField] protected AnimationClip _kickAnimClip;
    [SerializeField] private float _kickAnticipateTime = 0.05f; // in sec

    private float _attackAnimTime = 2f;

    protected override void Awake()
    {
        base.Awake();
        if (_kickAnimClip != null)
        {
            // The wait after the kick uses the clip length, or two seconds when no clip is set.
            _attackAnimTime = _kickAnimClip.length;
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        // The object must be on layer 10 and must also carry a Boulder component.
        if (other.gameObject.layer == 10)
        {
            Boulder boulder = other.GetComponent<Boulder>();
            if (boulder != null)
            {
                StartCoroutine(KickBoulderCoroutine(boulder));
            }
        }
    }

    protected virtual IEnumerator KickBoulderCoroutine(Boulder boulder) 
    {
        LeanTween.cancel(this.gameObject);

        if (_anim != null && _kickAnimClip != null)
        {
            _anim.Play(_kickAnimClip.name);
        }

        yield return new WaitForSeconds(_kickAnticipateTime);

        Rigidbody rb = boulder.GetComponent<Rigidbody>();
        if (rb != null)
        {
            // Launch velocity is 5 units along the enemy's facing plus 10 upward, scaled by the
            // map.
            rb.velocity = MapContainer.Scale(transform.forward * 5 + Vector3.up * 10);
        }

        // The full clip length is waited after the anticipation, so the whole pause is the
        // anticipation plus the clip length.
        yield return new WaitForSeconds(_attackAnimTime);
        if (_state != EnemyState.Attacking)
        {
            MoveNext();
        }
    }
}
