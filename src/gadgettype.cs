/// <summary>
/// Gadget kinds with explicit numbers from 0 to 23, where None is zero and the default; blank lines
/// group related gadgets, and each new gadget needs an unused number.
/// </summary>
public enum GadgetType
{
	None = 0,

	BallistaMaster = 1,
	RockfallMaster = 2,
	BlockMaster = 3,
	GoldMaster = 4,
	TrapMaster = 5,
	CannonMaster = 6,

	FloatingLand2x = 7,
	FloatingLand4x = 8,
	FloatingLandLine = 9,
	FloatingLandLine2x = 10,
	
	ShipLure = 11,
	WoodenFence = 12,
	StoneFence = 13,
	SpikeFence = 14,
	TeslaWindow = 15,
	CannonRoof = 16,
	BallistaRoof = 17,

	StartingCoin = 18,
	EnergyBoost = 19,
	RepairMastery = 20,
	LightningMastery = 21,
	MeteorMastery = 22,
	SpellCaster = 23,
}
