using System;
using UnityEngine;

/// <summary>
/// Local date and time, and dates kept in PlayerPrefs as the string of DateTime.ToBinary.
/// </summary>
public static class DateTimeUtils
{
    public static DateTime Now()
    {
        return DateTime.Now;
    }

    public static DateTime UtcNow()
    {
        return DateTime.UtcNow;
    }

    public static bool IsPast(DateTime dateTime)
    {
        return dateTime <= Now();
    }

    /// <summary>
    /// Negative once the date has passed.
    /// </summary>
    public static TimeSpan GetTimeSpanFromNow(DateTime dateTime)
    {
        return dateTime - Now();
    }

    public static double GetHoursToNow(DateTime dateTime)
    {
        return (Now() - dateTime).TotalHours;
    }

    public static DateTime GetDataTimeFromBinaryString(string binaryString)
    {
        long binary;
        if (long.TryParse(binaryString, out binary))
        {
            return DateTime.FromBinary(binary);
        }
        return default(DateTime);
    }

    public static void SetPlayerPrefs(string key, DateTime dateTime)
    {
        PlayerPrefs.SetString(key, dateTime.ToBinary().ToString());
    }

    /// <summary>
    /// Saves the current time and returns it.
    /// </summary>
    public static DateTime SetPlayerPrefsToNow(string key)
    {
        DateTime dateTime = Now();
        SetPlayerPrefs(key, dateTime);
        return dateTime;
    }

    /// <summary>
    /// Saves the time the given hours after now and returns it.
    /// </summary>
    public static DateTime SetPlayerPrefsHoursFromNow(string key, double hours)
    {
        DateTime dateTime = Now().AddHours(hours);
        SetPlayerPrefs(key, dateTime);
        return dateTime;
    }

    /// <summary>
    /// The saved date, or defaultDateTime when none is saved (by default DateTime.MinValue, long
    /// past).
    /// </summary>
    public static DateTime GetPastPlayerPrefs(string key, DateTime defaultDateTime = default(DateTime))
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultDateTime;
        }
        return GetDataTimeFromBinaryString(PlayerPrefs.GetString(key));
    }

    /// <summary>
    /// The saved date, or when none is saved the given hours after now.
    /// </summary>
    public static DateTime GetFutureHoursPlayerPrefs(string key, double hours)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return Now().AddHours(hours);
        }
        return GetDataTimeFromBinaryString(PlayerPrefs.GetString(key));
    }

    /// <summary>
    /// The saved date, or when none is saved the given seconds after fromDateTime (now when it is
    /// left default).
    /// </summary>
    public static DateTime GetFutureSecondsPlayerPrefs(string key, double seconds, DateTime fromDateTime = default(DateTime))
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return (fromDateTime == default(DateTime) ? Now() : fromDateTime).AddSeconds(seconds);
        }
        return GetDataTimeFromBinaryString(PlayerPrefs.GetString(key));
    }

    /// <summary>
    /// "hh:mm:ss" (hours may pass 24), or with showDays "1d 02:03:04" once a day or more is left.
    /// A negative span shows as zero.
    /// </summary>
    public static string ToDisplayString(TimeSpan timeSpan, bool showDays = false)
    {
        if (timeSpan < TimeSpan.Zero)
        {
            timeSpan = TimeSpan.Zero;
        }

        if (showDays && timeSpan.Days > 0)
        {
            return string.Format("{0}d {1:00}:{2:00}:{3:00}", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }
        return string.Format("{0:00}:{1:00}:{2:00}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
    }
}
