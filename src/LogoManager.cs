/*
 * Waits until Main is no longer the active scene, then loads Main additively. Once loading and the
 * logo animation finish, plus 0.1 scaled seconds, it makes Main active, moves the UI draw calls
 * there and unloads the Logo scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using CalriRio;

public class LogoManager : MonoBehaviour {
	[SerializeField] Animation _logoAnim;
	
	IEnumerator Start() {
		while (SceneManager.GetActiveScene().name == "Main") {
			Debug.Log(SceneManager.GetActiveScene().name);
			yield return null;
		}
		yield return null;

		var async = SceneManager.LoadSceneAsync("Main", LoadSceneMode.Additive);

		while (!async.isDone) {
			yield return null;
		}

		while (_logoAnim.isPlaying) {
			yield return null;
		}

		yield return new WaitForSeconds(0.1f);
		

		var scene = SceneManager.GetSceneByName("Main");
		SceneManager.SetActiveScene(scene);

		UIDrawCall.MoveToScene(scene);
		
		async = SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName("Logo").buildIndex);

		while (!async.isDone) {
			yield return null;
		}
	}
}
