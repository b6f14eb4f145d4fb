using UnityEngine;
using System.Collections;

// Client of the game's web service: Send posts a form to a page under the base URL and hands the answer
// to the callback. The environment variable WSAPP_URL, when set, is the base URL (a local stand-in of the
// service), also when no scene has called Initialize.
public static class Server
{
	static string _url;
	static bool _isBusy;

	public static bool isBusy { get { return _isBusy; } }

	public static void Initialize(string url1, string url2, ThreadPriority priority)
	{
		_url = url1;
	}

	public static IEnumerator Send(string page, WWWForm form, HttpEvent callback)
	{
		string url = System.Environment.GetEnvironmentVariable("WSAPP_URL");
		_isBusy = true;
		WWW www = new WWW((string.IsNullOrEmpty(url) ? _url : url.TrimEnd('/') + "/") + page, form);
		yield return www;
		_isBusy = false;
		if (callback != null) callback(www);
	}
}
