/// <summary>
/// Three weather values, numbered in order: Sunny 0, Rainy 1, Snowy 2.
/// </summary>
public enum WeatherType
{
	Sunny,
	Rainy,
	Snowy
}
