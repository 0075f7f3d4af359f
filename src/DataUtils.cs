using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads the cells of a data row. Without a default, a cell that is not a number throws, so a
/// FeedData that catches rejects the row.
/// </summary>
public static class DataUtils
{
    public static int GetInt(string value)
    {
        return int.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A cell that is not a number gives defaultValue, with a warning when a context is given.
    /// </summary>
    public static int GetInt(string value, int defaultValue, string context = null)
    {
        int result;
        if (null != value && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
        {
            return result;
        }

        if (!string.IsNullOrEmpty(context))
        {
            Debug.LogWarningFormat("DataUtils:GetInt - {0}: '{1}' is not an int", context, value);
        }
        return defaultValue;
    }

    public static float GetFloat(string value)
    {
        return float.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// True for "true" in any case or a number above zero; false otherwise, including an empty cell.
    /// </summary>
    public static bool GetBool(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return false;
        }

        value = value.Trim();
        bool result;
        if (bool.TryParse(value, out result))
        {
            return result;
        }

        float number;
        return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) && number > 0;
    }
}
