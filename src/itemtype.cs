/// <summary>
/// Item kinds; None comes last (22), so the default value is Card, not None.
/// </summary>
public enum ItemType
{
	Card,
	Bullet,
	IAP,
	CardMachine,
	Coin,
	Gem,
	Money,
	Token,
	Notification,
	Gadget,
	Consumable,
	Background,
	Map,
	Energy,
	RewardedVideo,
	Resource,
	World,
	Pack,
	AskFriend,
	RemoveAds,
	EndlessDrop,
	Subscription,
	None
}
