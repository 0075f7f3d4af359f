namespace CalriRio
{
	/// <summary>
	/// Names of the scenes as SceneManager knows them.
	/// </summary>
	public static class ScenePath
	{
		public const string Loader = "Loader";
	}
}
