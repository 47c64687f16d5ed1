// Stand-in for the Unity engine's WWW: a real HTTP POST of the form, sent to the server that the
// setting WWW_SERVER names in place of the URL's scheme and host (without it nothing is sent).
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine {

	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
	}

	//応答が来るまで待ってから返す
	public class WWW {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text, error;

		public WWW(string url, WWWForm form) {
			string server = Environment.GetEnvironmentVariable("WWW_SERVER");
			if (server == null) {
				error = "not reachable";
				return;
			}
			try {
				HttpResponseMessage response = client.PostAsync(new Uri(new Uri(server), new Uri(url).PathAndQuery), new FormUrlEncodedContent(form.fields)).Result;
				text = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode) {
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (AggregateException e) {
				error = e.GetBaseException().Message;
			}
		}
	}
}
