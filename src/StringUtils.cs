using System.Collections;
using System.Globalization;
using System.Text;

public static class StringUtils
{
    /// <summary>
    /// "[a, b, c]"; "null" for a null list.
    /// </summary>
    public static string ListToString(IList list)
    {
        if (list == null)
        {
            return "null";
        }

        StringBuilder s = new StringBuilder("[");
        for (int i = 0; i < list.Count; i++)
        {
            if (i > 0)
            {
                s.Append(", ");
            }
            s.Append(list[i]);
        }
        s.Append("]");
        return s.ToString();
    }

    /// <summary>
    /// "{key1:value1, key2:value2}"; "null" for a null dictionary.
    /// </summary>
    public static string DictionaryToString(IDictionary dictionary)
    {
        if (dictionary == null)
        {
            return "null";
        }

        StringBuilder s = new StringBuilder("{");
        bool first = true;
        foreach (DictionaryEntry entry in dictionary)
        {
            if (!first)
            {
                s.Append(", ");
            }
            first = false;
            s.Append(entry.Key).Append(":").Append(entry.Value);
        }
        s.Append("}");
        return s.ToString();
    }

    /// <summary>
    /// Reads the number out of a price such as "$1.99" or "US$ 0.99": every character but digits
    /// and the decimal point is dropped. 0 when no number is left.
    /// </summary>
    public static decimal ParseToDecimal(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return 0;
        }

        StringBuilder s = new StringBuilder();
        foreach (char c in value)
        {
            if (char.IsDigit(c) || c == '.')
            {
                s.Append(c);
            }
        }

        decimal result;
        decimal.TryParse(s.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out result);
        return result;
    }

    public static string TrimSpaces(string value)
    {
        return string.IsNullOrEmpty(value) ? value : value.Replace(" ", string.Empty);
    }
}
