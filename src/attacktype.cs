/// <summary>
/// Damage kinds; None comes last, so the default value is Normal.
/// </summary>
public enum AttackType
{
	Normal,
	Explosion,
	Blunt,
	Elemental,
	Boulder,
	None
}
