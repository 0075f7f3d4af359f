/*
 * A trigger collider that passes Tower entries and exits on layers 14 and 11 to its Enemy. The
 * Enemy falls back to the nearest one among the parents if none is assigned. Restart turns the
 * collider off and back on.
 */
using UnityEngine;

[RequireComponent( typeof( Collider ) )]
public class EnemyTowerDetector : MonoBehaviour
{
    [SerializeField]
    private Enemy _enemy;

    private Collider _collider;

    [SerializeField]
    private bool _ignoreBlocks = true;

    void Awake( )
    {
        if( _enemy == null )
        {
            _enemy = this.GetComponentInParent< Enemy >( );
        }

        _collider = this.GetComponent< Collider >( );
    }

    private void OnTriggerEnter( Collider other )
    {
        var otherLayerNum = other.gameObject.layer;
        if( otherLayerNum == 14 || otherLayerNum == 11 )
        {
            var tower = other.GetComponent< Tower >( );

            if( null != tower )
            {
                // Towers whose name contains "Block" are skipped only when _ignoreBlocks is false;
                // with the default true they are passed on.
                if( !_ignoreBlocks && tower.name.Contains( "Block" ) )
                {
                    return;
                }

                _enemy.TowerEnter( tower );
            }
        }
    }

    private void OnTriggerExit( Collider other )
    {
        var otherLayerNum = other.gameObject.layer;
        if( otherLayerNum == 14 || otherLayerNum == 11 )
        {
            var tower = other.GetComponent< Tower >( );

            if( null != tower )
            {
                if( !_ignoreBlocks && tower.name.Contains( "Block" ) )
                {
                    return;
                }

                _enemy.TowerExit( tower );
            }
        }
    }

    public void Disable()
    {
        _collider.enabled = false;
    }

    public void Enable()
    {
        _collider.enabled = true;
    }

    /// <summary>
    /// EnemyFlyingAttack calls this when its target tower's HP has dropped to zero, just before
    /// moving on.
    /// </summary>
    public void Restart()
    {
        Disable();
        Enable();
    }
}
