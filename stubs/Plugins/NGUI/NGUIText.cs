// Stand-in for NGUI's NGUIText (NGUI not available here): the text alignment values.
public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
    }
}
