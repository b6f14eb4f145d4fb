using UnityEngine;
using System.Collections;

/// <summary>
/// Client of the game's web service. Send posts a form to a page under the base URL and hands the
/// answer to the callback. The environment variable WSAPP_URL, when set, replaces the base URL the
/// callers give (it points the game at a local stand-in of the service).
/// </summary>
public static class Server
{
	static string _url;
	static bool _isBusy;

	public static bool isBusy { get { return _isBusy; } }

	public static void Initialize(string url1, string url2, ThreadPriority priority)
	{
		string url = System.Environment.GetEnvironmentVariable("WSAPP_URL");
		_url = string.IsNullOrEmpty(url) ? url1 : (url.EndsWith("/") ? url : url + "/");
	}

	public static IEnumerator Send(string page, WWWForm form, HttpEvent callback)
	{
		_isBusy = true;
		WWW www = new WWW(_url + page, form);
		yield return www;
		_isBusy = false;
		if (callback != null) callback(www);
	}
}
