// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: ads are ready once
// initialized, play nothing and report that they were watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool initialized;

		public static void Initialize(string gameId) { initialized = true; }
		public static bool IsReady(string zoneId = null) { return initialized; }

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			Debug.Log("Ad shown: " + (zoneId ?? "default"));
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
