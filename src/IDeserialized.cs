/*
 * Hook an object implements to be told once deserialization has finished.
 */
using UnityEngine;

public interface IDeserialized
{
	void Deserialized();
}
