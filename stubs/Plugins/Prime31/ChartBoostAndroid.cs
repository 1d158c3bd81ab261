// Stand-in for Prime31's Chartboost Android plug-in: there is no ad network here, so the calls
// only log and the manager's event never fires.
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
	}

	public static void showInterstitial(string location)
	{
		PluginLog.Call("ChartBoostAndroid.showInterstitial", location);
	}
}

public static class ChartBoostAndroidManager
{
#pragma warning disable 67 // never raised: no ad is ever cached
	public static event Action<string> didCacheInterstitialEvent;
#pragma warning restore 67
}
