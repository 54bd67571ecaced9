// Stand-in for the AdColony SDK, an ad network: videos and rewarded (V4VC) videos in configured zones.
using System;
using System.Linq;

public static class AdColony
{
	public delegate void V4VCResultDelegate(bool success, string name, int amount);

	public static V4VCResultDelegate OnV4VCResult;
	static string[] zones = new string[0];

	public static void Configure(string version, string appId, string[] zoneIds) => zones = zoneIds;
	public static bool IsVideoAvailable(string zoneId) => zones.Contains(zoneId);
	public static bool IsV4VCAvailable(string zoneId) => zones.Contains(zoneId);
	public static void ShowVideoAd(string zoneId) => Console.WriteLine("AdColony: video in zone " + zoneId);

	public static void OfferV4VC(bool popup, string zoneId)
	{
		Console.WriteLine("AdColony: rewarded video in zone " + zoneId);
		OnV4VCResult?.Invoke(true, zoneId, 1);
	}
}
