/*
 * Stuns any object on layer 9 that implements IStunnable and enters the trigger.
 */
using UnityEngine;

public class Stunner : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 9)
        {
            IStunnable s = other.GetComponent<IStunnable>();
            if (s != null)
            {
                s.DoStun();
            }
        }
    }
}
