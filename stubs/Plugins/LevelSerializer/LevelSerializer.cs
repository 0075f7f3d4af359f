// Stand-in for Unity Serializer's LevelSerializer (not available here): no saved level is ever being loaded.
public static class LevelSerializer
{
    public static bool IsDeserializing
    {
        get { return false; }
    }
}
