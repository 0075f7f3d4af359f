// Stand-in for Unity's LayerMask (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Layer names of the project's tag manager: Unity's built-in layers and those src/ names.</summary>
    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "Waypoint", 8 }, { "Ground", 12 }, { "Path", 13 }, { "Tower", 14 },
        };

        /// <summary>The layer index of a name, -1 for an unknown name.</summary>
        public static int NameToLayer(string layerName)
        {
            int layer;
            return null != layerName && s_Layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }
}
