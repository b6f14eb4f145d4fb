// Stands in for the Unity engine API: WWW/WWWForm over HttpClient, the touch keyboard, ThreadPriority and the Unity Ads service.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	}

	public class WWW
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] data;
		string err;
		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage r = form == null ? await http.GetAsync(url) : await http.PostAsync(url, new FormUrlEncodedContent(form.fields));
					data = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e) { err = (e.InnerException ?? e).Message; }
			});
		}
		public string url { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? err : null; } }
		public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		internal bool Wait() { task.Wait(); return true; }
	}

	public enum TouchScreenKeyboardType { Default = 0 }

	// The console has no on-screen keyboard: one opened here is never active, so typed text goes to the controls directly.
	public class TouchScreenKeyboard
	{
		public string text { get; set; }
		public bool active { get; set; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
		{
			return new TouchScreenKeyboard { text = text };
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed = 0, Skipped = 1, Finished = 2 }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	// No ad network is reachable here: the service initializes but no placement ever becomes ready.
	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }
		public static void Initialize(string gameId, bool testMode) { isInitialized = true; }
		public static bool IsReady(string placementId) { return false; }
		public static void Show(string placementId, ShowOptions options)
		{
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Failed);
		}
	}
}

// MenuAyarlar.cs imports this namespace without using a member of it; one of its types keeps the import resolvable.
namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today = 0, Week = 1, AllTime = 2 }
}
