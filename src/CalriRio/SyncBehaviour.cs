namespace CalriRio
{
	/// <summary>
	/// When a change to the game save is written to the device: AutoSync at the next frame,
	/// ForceSync at once, NoSync not until a later sync.
	/// </summary>
	public enum SyncBehaviour
	{
		AutoSync,
		ForceSync,
		NoSync
	}
}
