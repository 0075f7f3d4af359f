/*
 * Holds one static event; HideNewEnemy raises it and does nothing when no listener is subscribed.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class EnemyManager : MonoBehaviour
{
    public static event UnityEngine.Events.UnityAction  newEnemyHidEvent;

    public static void HideNewEnemy()
    {
        if( null != newEnemyHidEvent )
        {
            newEnemyHidEvent( );
        }
    }
}
