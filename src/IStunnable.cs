/*
 * Internal interface for things that can be stunned through DoStun.
 */
using UnityEngine;

interface IStunnable
{
    void DoStun();
}
