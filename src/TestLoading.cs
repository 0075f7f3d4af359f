using UnityEngine;

[AddComponentMenu("Storage/Tests/Test Loading")]
public class TestLoading : MonoBehaviour
{
	#region MonoBehaviour
	void Start()
	{
		// make sure that we're kept across all new levels
		DontDestroyOnLoad(this);

		// load the level; we use a short delay so that you can see the difference between a pre-loaded and
		// loaded game
		Invoke("LoadLevel", 0.3f);
	}
	#endregion

	/// <summary>
	/// Loads by name, so "Example" must be in the build's scene list.
	/// </summary>
	void LoadLevel()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("Example");
	}
}
