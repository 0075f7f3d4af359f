/// <summary>
/// Kinds of map, with the hometown as the only kind listed.
/// </summary>
public enum MapType
{
	HOMETOWN
}
