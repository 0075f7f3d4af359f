/*
 * Turns a Unity Component into bytes, and fills an existing instance back from those bytes.
 */
using UnityEngine;

public interface IComponentSerializer
{
	byte[] Serialize(Component component);
    void Deserialize(byte[] data, Component instance);
}
