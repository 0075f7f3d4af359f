/*
 * A single Init entry point that gadget implementations provide.
 */
using UnityEngine;

public interface IGadgets
{
	void Init();
}
