using UnityEngine;

namespace Peldenor.Settings
{
	[CreateAssetMenu]
	public class AppSettings : ScriptableObject
	{
		public string AppVersion;
		/// <summary>
		/// An offline version sends no analytics.
		/// </summary>
		public bool OfflineVersion;
		/// <summary>
		/// Base address of the game's server, ending in a slash.
		/// </summary>
		public string ServerUrl;
	}
}
