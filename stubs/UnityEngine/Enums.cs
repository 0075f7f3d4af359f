// Stand-in for Unity's small engine enums (engine not available here).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only some of Unity's members are declared here, with Unity's numeric values.
    /// </summary>
    [Flags]
    public enum HideFlags
    {
        HideInHierarchy = 1,
        HideAndDontSave = 61
    }

    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    public enum PrimitiveType { Sphere = 0 }

    public enum TextAnchor { MiddleCenter = 4 }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public enum WrapMode { Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public enum Space { World = 0, Self = 1 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public enum RuntimePlatform { IPhonePlayer = 8, LinuxPlayer = 13 }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2 }
}
