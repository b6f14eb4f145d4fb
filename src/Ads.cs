/*
 * Static wrapper around Unity Ads; Show runs Init on demand before trying to play a video.
 */
using UnityEngine.Advertisements;
using System;

public static class Ads
{
    public static string gameID;

    public static void Init()
    {
        if (!Advertisement.isInitialized && Advertisement.isSupported)
        {
            gameID = "YOUR_GAME_ID";
            Advertisement.Initialize(gameID, false);
        }
    }

    public static void Show(string zone, Action<ShowResult> callback)
    {
        if (!Advertisement.isInitialized)
        {
            Init();
            if (!Advertisement.isInitialized)
                return;
        }

        // Playback waits on the requested placement reporting ready; when it does not, nothing
        // is shown and callback is never called.
        if (Advertisement.IsReady(zone))
        {
            Advertisement.Show(zone, new ShowOptions { resultCallback = callback });
        }
    }
}
