/*
 * Objects that can be told to start and stop from outside.
 */
using UnityEngine;

public interface INotifyStartStop
{
	void Stop();
	void Start();
}
