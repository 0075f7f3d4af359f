/*
 * Chicka enemy that attacks on a timer. Update starts an attack coroutine each time the attack
 * time passes. The coroutine stops movement, plays the attack clip, fires through the rocket maker
 * after the anticipation delay, and resumes walking when the clip ends. Line renderer widths are
 * rescaled to the map on every enable.
 */
using System.Collections;
using UnityEngine;

public class EnemyChickaCaster : EnemyChicka
{
    [SerializeField] private AnimationClip _attackAnimClip;
    [SerializeField] private float _attackInterval = 5;
    [SerializeField] private float _attackAnticipateTime = 0;

    private float _nextAttackTime;
    private float _attackAnimTime = 2f;
    private LineRenderer[] _lineRenders;
    private float _defaultLineRendereWidth;

    protected override void Awake()
    {
        base.Awake();
        if (_attackAnimClip != null)
        {
            _attackAnimTime = _attackAnimClip.length;
        }
        _lineRenders = GetComponentsInChildren<LineRenderer>(true);
        if (_lineRenders != null && _lineRenders.Length > 0)
        {
            // Only the first renderer's width is stored, and it is applied to all of them.
            _defaultLineRendereWidth = _lineRenders[0].startWidth;
        }
    }

    protected override void OnEnable()
    {
        // The first attack comes one interval after each enable.
        _nextAttackTime = Time.time + _attackInterval;
        if (_lineRenders != null && _lineRenders.Length > 0)
        {
            foreach (var lineRender in _lineRenders)
            {
                lineRender.startWidth = MapContainer.Scale(_defaultLineRendereWidth);
                lineRender.endWidth = MapContainer.Scale(_defaultLineRendereWidth);
            }
        }
        base.OnEnable();
    }

    private void Update()
    {
        if (Time.time > _nextAttackTime)
        {
            StartCoroutine(AttackCoroutine());
            // Adds the anticipation time as well. With an interval of 5 and an anticipation of 1,
            // attacks start 6 seconds apart.
            _nextAttackTime = Time.time + _attackInterval + _attackAnticipateTime;
        }
    }

    private IEnumerator AttackCoroutine()
    {
        LeanTween.cancel(this.gameObject);

        if (_anim != null && _attackAnimClip != null)
        {
            _anim.Play(_attackAnimClip.name);
        }

        yield return new WaitForSeconds(_attackAnticipateTime);
        if (_rocketMaker != null)
        {
            _rocketMaker.ShootBullet();
        }

        // Waits out the rest of the clip. A 2-second clip with 0.5 seconds of anticipation waits
        // 1.5 seconds here.
        yield return new WaitForSeconds(_attackAnimTime - _attackAnticipateTime);
        if (_state != EnemyState.Attacking)
        {
            MoveNext();
        }
    }
}
