using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Peldenor.Localisation
{
	/// <summary>
	/// Texts of the chosen language, read from Resources/Localisation/&lt;locale&gt;. The keys are the
	/// English texts, so a key without a text, or a language without a file, shows the key.
	/// </summary>
	public static class LocalisationManager
	{
		private static Dictionary<string, string> dictionary = new Dictionary<string, string>();

		public static void LoadDicionary(string locale)
		{
			TextAsset asset = Resources.Load<TextAsset>("Localisation/" + locale);
			dictionary = asset != null
				? JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text)
				: new Dictionary<string, string>();
		}

		public static string T(string key)
		{
			return key != null && dictionary.TryGetValue(key, out string text) ? text : key;
		}
	}
}
