// Stand-in for Prime31's Chartboost Android plug-in: there is no ad network here, so the calls
// log, and a cache call is answered at once with the manager's event, as a network with an ad does.
using System;

public static class ChartBoostAndroid
{
	public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		PluginLog.Call("ChartBoostAndroid.init", appId, appSignature, shouldRequestInterstitialsInFirstSession);
	}

	public static void cacheInterstitial(string location)
	{
		PluginLog.Call("ChartBoostAndroid.cacheInterstitial", location);
		ChartBoostAndroidManager.Cached(location);
	}

	public static void showInterstitial(string location)
	{
		PluginLog.Call("ChartBoostAndroid.showInterstitial", location);
	}
}

public static class ChartBoostAndroidManager
{
	public static event Action<string> didCacheInterstitialEvent;

	internal static void Cached(string location) { if (didCacheInterstitialEvent != null) didCacheInterstitialEvent(location); }
}
