/// <summary>
/// Whether a sound pocket adds to or subtracts from its effect.
/// </summary>
public enum SoundPocketType
{
    Additive,
    Subtractive,
}
