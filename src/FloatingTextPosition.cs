/// <summary>
/// Vertical anchor for floating text: top, middle or bottom.
/// </summary>
public enum FloatingTextPosition
{
	Top,
	Middle,
	Bottom
}
