/*
 * Shows the loader while the Main scene loads additively, then makes Main active, moves the UI
 * draw calls into it and unloads the loader. The loader stays for at least 1.5 real seconds; for
 * Simplified Chinese it stays 4 seconds longer and shows a hint and the version label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoaderManager : MonoBehaviour {
	[SerializeField] GameObject _dorsalioGO;
	[SerializeField] GameObject _chineseHintGO;
	[SerializeField] UILabel _versionLabel;

	void Awake() {
		var unbiasedTime = UnbiasedTime.Instance.Now();
	}

	IEnumerator Start() {
		var sceneNameToLoad = "Main";
		var async = SceneManager.LoadSceneAsync(sceneNameToLoad, LoadSceneMode.Additive);

		yield return new WaitForSecondsRealtime(1.5f);

		if (LocalizeUtils.currentLanguage == Language.ChineseSimplified) {
			_dorsalioGO.SetActive(false);
			_chineseHintGO.SetActive(true);
			_versionLabel.text = Application.version;

			yield return new WaitForSecondsRealtime(4f);
		}

		while (!async.isDone) {
			yield return null;
		}
		yield return null;

		var scene = SceneManager.GetSceneByName(sceneNameToLoad);
		SceneManager.SetActiveScene(scene);
		UIDrawCall.MoveToScene(scene);

		async = SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName("Loader").buildIndex);
		while (!async.isDone) {
			yield return null;
		}
	}
}
