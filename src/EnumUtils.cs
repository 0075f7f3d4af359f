using System;

public static class EnumUtils
{
    /// <summary>
    /// Throws for a name the enum does not hold.
    /// </summary>
    public static T Parse<T>(string value, bool ignoreCase = false) where T : struct
    {
        return (T)Enum.Parse(typeof(T), value.Trim(), ignoreCase);
    }

    /// <summary>
    /// True when the text is the name of a member of the enum.
    /// </summary>
    public static bool IsDefined<T>(string value) where T : struct
    {
        return null != value && Enum.IsDefined(typeof(T), value.Trim());
    }

    public static T[] GetValues<T>() where T : struct
    {
        return (T[])Enum.GetValues(typeof(T));
    }
}
