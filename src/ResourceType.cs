/// <summary>
/// Resource kinds, with None at zero marking that there is no resource.
/// </summary>
public enum ResourceType
{
	None,
	Feather,
	Metal,
	Stone,
	Wood
}
