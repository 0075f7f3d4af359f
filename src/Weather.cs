/*
 * Tags a sky object with the weather type for which SkyController activates it.
 */
using UnityEngine;

public class Weather : MonoBehaviour
{
    public WeatherType type;
}
