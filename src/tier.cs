/// <summary>
/// Tier levels numbered zero to four, with Starter first and as the default.
/// </summary>
public enum Tier
{
    Starter, // 0
    T1, // 1
    T2, // 2
    T3, // 3
    T4, // 4
}
