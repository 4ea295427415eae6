// Stand-in for the AdColony plug-in (video ads), not the service: a configured zone always has a video; showing
// it is a line on the console, then the video is reported finished.
using System;
using System.Linq;

public static class AdColony {

	public static Action<bool> OnVideoFinished;

	static string[] zonas = new string[0];

	public static void Configure(string appVersion, string appId, string[] zoneIds) {
		zonas = zoneIds;
		Console.WriteLine("AdColony configured, zones: " + string.Join(", ", zoneIds));
	}

	public static bool IsVideoAvailable(string zone) {
		return zonas.Contains(zone);
	}

	public static void ShowVideoAd(string zone) {
		Console.WriteLine("AdColony video ad shown for zone " + zone);
		// Calls back at once, never after playback.
		if (OnVideoFinished != null) OnVideoFinished(true);
	}
}
