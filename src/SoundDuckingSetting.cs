/// <summary>
/// Which audio is ducked: none, only sound effects, only music, or both.
/// </summary>
public enum SoundDuckingSetting
{
    DoNotDuck,
    OnlyDuckSFX,
    OnlyDuckMusic,
    DuckAll,
}
