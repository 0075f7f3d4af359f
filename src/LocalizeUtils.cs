using UnityEngine;

/// <summary>
/// Text for the player by term. No translations are shipped, so a term reads as itself (its name
/// for an enum value) in every category and language.
/// </summary>
public static class LocalizeUtils
{
    public static Language currentLanguage { get; set; }

    public static string Localize(string term)
    {
        return term ?? string.Empty;
    }

    public static string Localize(TermCategory category, string term)
    {
        return Localize(term);
    }

    public static string Localize(TermCategory category, object term)
    {
        return null == term ? string.Empty : term.ToString();
    }

    public static string LocalizeFormat(string format, params object[] args)
    {
        return string.Format(Localize(format), args);
    }

    public static string LocalizeFormat(TermCategory category, string format, params object[] args)
    {
        return string.Format(Localize(category, format), args);
    }

    /// <summary>
    /// The term in its form for the amount; with no plural forms shipped, the term itself.
    /// </summary>
    public static string LocalizePlural(TermCategory category, object term, int amount)
    {
        return Localize(category, term);
    }

    public static string GetSalePercentageString(int percentage)
    {
        return percentage.ToString();
    }

    public static void SetLocalizeText(UILabel label, TermCategory category, string term)
    {
        label.text = Localize(category, term);
    }
}
