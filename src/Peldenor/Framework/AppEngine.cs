/*
 * Single persistent app object that owns the settings asset, keeps the screen awake, shows the
 * version and relays its Update to ManagedUpdate subscribers. Settings logs an error and returns
 * null until the first instance has woken.
 */
using System;
using UnityEngine;
using Peldenor.Settings;
using UnityEngine.UI;
namespace Peldenor.Framework
{
	public class AppEngine : MonoBehaviour
	{
		private static AppEngine instance;

		public static Action ManagedUpdate;

		[SerializeField]
		private AppSettings appSettings;
		public static AppSettings Settings {
			get {
				if (!instanceExists) {
					return null;
				} else {
					return instance.appSettings;
				}
			}
		}

		[SerializeField]
		private Text appVersionLabel;
		private void Awake ()
		{
			// A second instance destroys its own GameObject, so the first instance and its
			// settings stay in use.
			if (instance != null) {
				Debug.LogError ("You can not have more than one instance of the AppEngine.");
				Destroy (gameObject);
				return;
			}
			// The saved "Account" entry is dropped at every startup.
			PlayerPrefs.DeleteKey("Account");
			// Must be set before init, which reads the version through Settings.
			instance = this;
			DontDestroyOnLoad (gameObject);
			init ();
		}

		private void init ()
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			appVersionLabel.text = "v " + Settings.AppVersion;
		}

		private void Update(){
			// One Unity Update fans out to every delegate added to ManagedUpdate.
			if (ManagedUpdate != null) {
				ManagedUpdate ();
			}
		}

		private static bool instanceExists {
			get {
				if (instance == null) {
					Debug.LogError ("AppEngine instance is missing.");
					return false;
				}
				return true;
			}
		}

	}
}
