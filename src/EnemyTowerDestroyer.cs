/*
 * On trigger contact with an object on the "Tower" layer, immediately kills the Tower found there,
 * unless it is the house instance.
 */
using UnityEngine;

public class EnemyTowerDestroyer : MonoBehaviour
{
    void OnTriggerEnter( Collider other )
    {
        // destroy tower if possible
        if( other.gameObject.layer == LayerMask.NameToLayer( "Tower" ) )
        {
            var tower = other.GetComponent< Tower >( );
            if( null != tower && !tower.isHouseInstance )
            {
                tower.DoDying( );
            }
        }
    }
}
