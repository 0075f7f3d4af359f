/*
 * A single Interact method for objects the player can interact with.
 */
using UnityEngine;

public interface IInteractible
{
    void Interact();
}
