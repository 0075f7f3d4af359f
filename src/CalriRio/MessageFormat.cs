namespace CalriRio
{
	/// <summary>
	/// The panel of UIMessage a message is shown in. Confirm, the default, is the plain panel.
	/// </summary>
	public enum MessageFormat
	{
		Confirm,
		QuickShop,
		ConfirmPurchase,
		Reward
	}
}
