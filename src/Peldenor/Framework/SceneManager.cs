/*
 * Loads scenes in response to ChangeScene and AddScene messages that carry a scene name. A full
 * change fades the screen in, loads, posts ChangeSceneEnded true, fades out, and only then accepts
 * another change. Requests made during that span are refused with ChangeSceneEnded false. Additive
 * loads have no such guard.
 */
using System.Collections;
using System.Collections.Generic;
using BTH.Tools;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Peldenor.Framework
{
	public class SceneManager : MonoBehaviour
	{
		[SerializeField]
		private FadeCanvasGroupUI fadeCanvasGroupUI;
	
		private bool isLoading;

		/// <summary>
		/// Set in Awake, so the most recently woken instance wins.
		/// </summary>
		public static SceneManager Instance;

		private void Awake ()
		{
			MessageKit<string>.addObserver (MessageType.ChangeScene, StartLoadingNewScene);
			MessageKit<string>.addObserver (MessageType.AddScene, StartAddingNewScene);
			Instance = this;
		}

		
		private void OnDestroy ()
		{
			// Mirrors the registration in Awake, so messages stop reaching a destroyed instance.
			MessageKit<string>.removeObserver (MessageType.ChangeScene, StartLoadingNewScene);
			MessageKit<string>.removeObserver (MessageType.AddScene, StartAddingNewScene);
		}
		
		private void StartLoadingNewScene (string sceneName)
		{
			if (isLoading) {
				MessageKit<bool>.post (MessageType.ChangeSceneEnded, false);
				return;
			}
			
			isLoading = true;
			
			StartCoroutine (LoadSceneAsynch (sceneName));
		}

		private void StartAddingNewScene (string sceneName)
		{
			Debug.Log ("Add scene " + sceneName);
			StartCoroutine (AddSceneAsynch (sceneName));
		}
		
		private IEnumerator LoadSceneAsynch (string sceneName)
		{
			MessageKit<string>.post (MessageType.ChangeSceneStarted, sceneName);
			
			// The value FadeIn returns is used as the wait in seconds, so loading starts once that
			// time has passed.
			yield return new WaitForSeconds (fadeCanvasGroupUI.FadeIn ());
			yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (sceneName);

			MessageKit<bool>.post (MessageType.ChangeSceneEnded, true);

			yield return new WaitForSeconds (fadeCanvasGroupUI.FadeOut (null));
			
			// Cleared only after the fade-out, so a change requested while fading out is also
			// refused.
			isLoading = false;
		}

		private IEnumerator AddSceneAsynch (string sceneName)
		{
			MessageKit<string>.post (MessageType.AddSceneStarted, sceneName);
			
			yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (sceneName, LoadSceneMode.Additive);

			MessageKit<string, bool>.post (MessageType.AddSceneEnded, sceneName, true);
		}
	}
}
