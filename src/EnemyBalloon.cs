/*
 * Flying suicide enemy with a balloon visual. Enabling restores the balloon and the collider.
 * Dying hides both and plays the die clip before the base death handling.
 */
using UnityEngine;

public class EnemyBalloon : EnemyFlyingSuicide
{
    [SerializeField] private GameObject _balloonGO;
    [SerializeField] private AnimationClip _dieClip;

    protected override void OnEnable()
    {
        _balloonGO.SetActive(true);
        this.GetComponent<Collider>().enabled = true;
        base.OnEnable();
    }

    /// <summary>
    /// Overridden empty, so no starting waypoint is applied when the enemy spawns.
    /// </summary>
    protected override void SetStartingWaypoint()
    {
        // do nothing
    }

    protected override void DoDying()
    {
        _balloonGO.SetActive(false);
        // The collider is turned off so the dying balloon takes no further hits while the clip
        // plays.
        this.GetComponent<Collider>().enabled = false;
        if (_anim != null)
        {
            _anim.Play(_dieClip.name);
        }
        base.DoDying();
    }
}
