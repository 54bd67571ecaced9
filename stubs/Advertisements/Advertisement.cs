// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad network: every non-empty zone has an ad.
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
		public static bool IsReady(string zoneId) => !string.IsNullOrEmpty(zoneId);

		/// <summary>Plays the ad to its end.</summary>
		public static void Show(string zoneId, ShowOptions options = null)
		{
			Console.WriteLine("Unity Ads: ad in zone " + zoneId);
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
