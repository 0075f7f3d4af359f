/*
 * Switches the sky: every listed Weather object whose type matches the request is activated, and
 * all the others are deactivated.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkyController : MonoBehaviour
{
    static SkyController _instance;

    [SerializeField]
    List<Weather> _weatherList = new List<Weather>();

    public static SkyController instance
    {
        get
        {
            // The controller is found in the scene on first use and cached after that.
            if (_instance == null)
                _instance = GameObject.FindObjectOfType<SkyController>();

            return _instance;
        }
    }

    public static void ChangeSky(WeatherType weatherType)
    {
        for (int i = 0; i < instance._weatherList.Count; i++)
        {
            Weather weather = instance._weatherList[i];
            weather.gameObject.SetActive(weather.type == weatherType);
        }
    }
}
