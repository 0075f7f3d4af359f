/*
 * Exposes a Unity YieldInstruction, which a coroutine can yield to wait.
 */
using UnityEngine;

public interface IYieldInstruction
{
    YieldInstruction Instruction { get; }
}
