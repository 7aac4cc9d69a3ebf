using System;
using System.Net.Http;
using System.Text;
using Analytics;
using Peldenor.Framework;
using Peldenor.Settings;
using Peldenor.Utils;

namespace Peldenor.Rest
{
	public class RestError
	{
		/// <summary>
		/// The HTTP status, or 0 when the server could not be reached.
		/// </summary>
		public int Code;
		public string Message;
	}

	public static class RestManager
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		/// <summary>
		/// Posts the analytics as JSON to the settings' server; the callbacks run on the main thread.
		/// </summary>
		public static async void SendAnalytics(string userId, PaymentAnalytics analytics, Action onSuccess, Action<RestError> onError)
		{
			AppSettings settings = AppEngine.Settings;
			if (settings == null || string.IsNullOrEmpty(settings.ServerUrl))
			{
				onError?.Invoke(new RestError { Code = 0, Message = "No server address is set" });
				return;
			}

			try
			{
				var content = new StringContent(JsonManager.SerializedObject(analytics), Encoding.UTF8, "application/json");
				HttpResponseMessage response = await client.PostAsync(settings.ServerUrl + "analytics/" + userId, content);
				if (response.IsSuccessStatusCode)
					onSuccess?.Invoke();
				else
					onError?.Invoke(new RestError { Code = (int)response.StatusCode, Message = response.ReasonPhrase });
			}
			catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
			{
				onError?.Invoke(new RestError { Code = 0, Message = e.Message });
			}
		}
	}
}
