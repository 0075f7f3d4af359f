/*
 * Sends HTTP GET and POST requests to a configured server through Unity's WWW class and passes
 * back the decoded JSON. Each public method replaces "[gameId]" and "[playerId]" placeholders,
 * prefixes the domain from a ServerSettings asset, and starts a coroutine on a lazily created
 * persistent component that waits for the response. On success the coroutine decodes the body with
 * MiniJSON into a Hashtable or an array of Hashtables for onComplete. On a transport error it
 * gives onFail the response body, or the error text when the body is empty.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class ServerManager : MonoBehaviour {
	private static ServerManager _cachedInstance;
	/// <summary>
	/// Coroutines need a MonoBehaviour host, so the first static call with no instance creates a
	/// GameObject kept across scene loads, letting callers use the static API without placing
	/// anything in a scene.
	/// </summary>
	private static ServerManager _instance {
		get {
			if (_cachedInstance == null) {
				GameObject holder = new GameObject("ServerManager");
				_cachedInstance = holder.AddComponent<ServerManager>();
				DontDestroyOnLoad(holder);
			}
			return _cachedInstance;
		}
	}

	private static int _gameId {
		get { return _serverSettings.gameId; }
	}

	private static string _domain {
		get { return _serverSettings.domain; }
	}

	private static ServerSettings _cachedServerSettings;
	/// <summary>
	/// The settings asset is loaded from Resources under the name "ServerSettings" and cached.
	/// While it is missing, each access retries the load, logs an error and returns null, which
	/// _gameId and _domain then dereference.
	/// </summary>
	private static ServerSettings _serverSettings {
		get {
			if (_cachedServerSettings == null) {
				_cachedServerSettings = Resources.Load<ServerSettings>("ServerSettings");
				if (_cachedServerSettings == null) {
					Debug.LogError("ServerManager - Setup server settings first.");
				}
			}
			return _cachedServerSettings;
		}
	}

	/// <summary>
	/// Turns on logging of URLs, request bodies and results. A lazily created instance keeps the
	/// default false, so logging needs an instance placed in a scene with this set.
	/// </summary>
	[SerializeField]
	private bool _debugMode = false;

	/// <summary>
	/// A ServerManager placed in a scene registers itself here, replacing any cached instance, so
	/// its inspector settings apply to later requests.
	/// </summary>
	void Awake() {
		_cachedInstance = this;
	}

	/// <summary>
	/// Gets the specified requestString, onComplete and onFail.
	/// </summary>
	/// <returns>The get.</returns>
	/// <param name="requestString">Request string.</param>
	/// <param name="onComplete">On complete.</param>
	/// <param name="onFail">On fail.</param>
	public static WWW Get(string requestString, UnityAction<Hashtable> onComplete = null, UnityAction<string> onFail = null) {
		// Every occurrence is replaced and the player id is read at call time. For example,
		// "scores/[gameId]" with gameId 7 becomes "scores/7".
		if (requestString.Contains("[gameId]")) {
			requestString = requestString.Replace("[gameId]", _gameId.ToString());
		}

		if (requestString.Contains("[playerId]")) {
			requestString = requestString.Replace("[playerId]", CalriRio.ServerPlayerManager.playerId.ToString());
		}

		if (_instance._debugMode) {
			Debug.LogFormat("ServerManager:Get - url={0}", _domain + requestString);
		}

		// No separator is inserted, so the domain and requestString must join directly into a
		// valid URL. The WWW object is returned so callers can also poll or dispose it.
		WWW request = new WWW(_domain + requestString);
		_instance.StartCoroutine(_instance.WaitForRequest(request, onComplete, onFail));
		return request;
	}

	/// <summary>
	/// Get the specified requestString, onComplete and onFail.
	/// </summary>
	/// <returns>The WWW.</returns>
	/// <param name="requestString">Request string.</param>
	/// <param name="onComplete">On complete.</param>
	/// <param name="onFail">On fail.</param>
	public static WWW Get(string requestString, UnityAction<Hashtable[]> onComplete = null, UnityAction<string> onFail = null) {
		if (requestString.Contains("[gameId]")) {
			requestString = requestString.Replace("[gameId]", _gameId.ToString());
		}

		if (requestString.Contains("[playerId]")) {
			requestString = requestString.Replace("[playerId]", CalriRio.ServerPlayerManager.playerId.ToString());
		}

		if (_instance._debugMode) {
			Debug.LogFormat("ServerManager:Get - url={0}", _domain + requestString);
		}

		WWW request = new WWW(_domain + requestString);
		_instance.StartCoroutine(_instance.WaitForRequest(request, onComplete, onFail));
		return request;
	}

	/// <summary>
	/// Post the specified requestString, post, onComplete and onFail.
	/// </summary>
	/// <returns>The post.</returns>
	/// <param name="requestString">Request string.</param>
	/// <param name="post">Post.</param>
	/// <param name="onComplete">On complete.</param>
	/// <param name="onFail">On fail.</param>
	public static WWW Post(string requestString, Dictionary<string, string> post, UnityAction<Hashtable> onComplete = null, UnityAction<string> onFail = null) {
		if (requestString.Contains("[gameId]")) {
			requestString = requestString.Replace("[gameId]", _gameId.ToString());
		}

		if (requestString.Contains("[playerId]")) {
			requestString = requestString.Replace("[playerId]", CalriRio.ServerPlayerManager.playerId.ToString());
		}

		// Null or empty values are skipped entirely rather than sent as empty fields. Placeholders
		// are substituted in values but not in keys.
		WWWForm form = new WWWForm();
		foreach (KeyValuePair<string, string> pair in post) {
			string value = pair.Value;

			if (string.IsNullOrEmpty(value)) {
				continue;
			}

			if (value.Contains("[gameId]")) {
				value = value.Replace("[gameId]", _gameId.ToString());
			}

			if (value.Contains("[playerId]")) {
				value = value.Replace("[playerId]", CalriRio.ServerPlayerManager.playerId.ToString());
			}

			form.AddField(pair.Key, value);
		}

		if (_instance._debugMode) {
			// Logs the caller's dictionary, so skipped fields and unsubstituted placeholders still
			// appear here.
			Debug.LogFormat("ServerManager:Post - url={0}, request={1}", _domain + requestString, post.toJson());
		}

		WWW request = new WWW(_domain + requestString, form);
		_instance.StartCoroutine(_instance.WaitForRequest(request, onComplete, onFail));
		return request;
	}

	/// <summary>
	/// Post the specified requestString, postJson, onComplete and onFail.
	/// </summary>
	/// <returns>The post.</returns>
	/// <param name="requestString">Request string.</param>
	/// <param name="postJson">Post json.</param>
	/// <param name="onComplete">On complete.</param>
	/// <param name="onFail">On fail.</param>
	public static WWW Post(string requestString, Hashtable postJson, UnityAction<Hashtable> onComplete = null, UnityAction<string> onFail = null) {
		if (requestString.Contains("[gameId]")) {
			requestString = requestString.Replace("[gameId]", _gameId.ToString());
		}
		
		if (requestString.Contains("[playerId]")) {
			requestString = requestString.Replace("[playerId]", CalriRio.ServerPlayerManager.playerId.ToString());
		}

		UTF8Encoding encoding = new UTF8Encoding();
		string json = MiniJSON.jsonEncode(postJson);

		// Substitution runs on the encoded text, so placeholders are replaced wherever they appear
		// in any key or string value of postJson.
		if (json.Contains("[gameId]")) {
			json = json.Replace("[gameId]", _gameId.ToString());
		}

		if (json.Contains("[playerId]")) {
			json = json.Replace("[playerId]", CalriRio.ServerPlayerManager.playerId.ToString());
		}

		if (_instance._debugMode) {
			Debug.LogFormat("ServerManager:Post - url={0}, json={1}", _domain + requestString, json);
		}

		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "text/json");
		headers.Add("Content-Length", json.Length.ToString());

		WWW request = new WWW(_domain + requestString, encoding.GetBytes (json), headers);
		_instance.StartCoroutine(_instance.WaitForRequest(request, onComplete, onFail));
		return request;
	}

	private IEnumerator WaitForRequest(WWW www, UnityAction<Hashtable> onComplete, UnityAction<string> onFail) {
		// Yielding the WWW suspends the coroutine until the download finishes or fails.
		yield return www;

		if (www.error == null) {
			if (onComplete != null) {
				// Exceptions from the cast or from onComplete itself are caught and logged. onFail
				// is not called in that case, and the success log appears only after onComplete
				// returns.
				try {
					onComplete((Hashtable) MiniJSON.jsonDecode(www.text));
					if (_debugMode) {
						Debug.LogFormat("ServerManager:WaitForRequest - Succeed: url={0}, text={1}", www.url, www.text);
					}
				} catch (Exception e) {
					Debug.LogErrorFormat("ServerManager:WaitForRequest - Failed: url={0}, text={1}, exception={2}", www.url, www.text, e);
				}
			}
		} else {
			if (_debugMode) {
				Debug.LogWarningFormat("ServerManager:WaitForRequest - Failed: url={0}, error={1}", www.url, www.error);
			}
			if (onFail != null) {
				// The body is preferred so that a server's own error message reaches the caller.
				onFail(string.IsNullOrEmpty(www.text) ? www.error : www.text);
			}
		}
	}

	private IEnumerator WaitForRequest(WWW www, UnityAction<Hashtable[]> onComplete, UnityAction<string> onFail) {
		yield return www;

		if (www.error == null) {
			if (onComplete != null) {
				try {
					// The top-level value must be an ArrayList whose elements are all Hashtables.
					// Any other shape throws inside the try, so it is logged and onComplete is
					// never called.
					object[] array = ((ArrayList) MiniJSON.jsonDecode(www.text)).ToArray();
					Hashtable[] hashtablesArray = new Hashtable[array.Length];
					for (int i = 0, length = array.Length; i < length; i++) {
						hashtablesArray[i] = (Hashtable) array[i];
					}
					onComplete(hashtablesArray);
					if (_debugMode) {
						Debug.LogFormat("ServerManager:WaitForRequest - Succeed: url={0}, text={1}", www.url, www.text);
					}
				} catch (Exception e) {
					Debug.LogErrorFormat("ServerManager:WaitForRequest - Failed: url={0}, text={1}, exception={2}", www.url, www.text, e);
				}
			}
		} else {
			if (_debugMode) {
				Debug.LogWarningFormat("ServerManager:WaitForRequest - Failed: url={0}, error={1}", www.url, www.error);
			}
			if (onFail != null) {
				onFail(string.IsNullOrEmpty(www.text) ? www.error : www.text);
			}
		}
	}
}
