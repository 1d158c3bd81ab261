// Stand-in for Prime31's AdMob Android plug-in (method names spelled as the plug-in spells them):
// there is no ad network here, so the calls only log and the manager's events never fire.
using System;

public static class AdMobAndroid
{
	public static void requestInterstital(string interstitialUnitId)
	{
		PluginLog.Call("AdMobAndroid.requestInterstital", interstitialUnitId);
	}

	public static void displayInterstital()
	{
		PluginLog.Call("AdMobAndroid.displayInterstital");
	}
}

public static class AdMobAndroidManager
{
#pragma warning disable 67 // never raised: no ad is ever received
	public static event Action interstitialReceivedAdEvent;
	public static event Action<string> interstitialFailedToReceiveAdEvent;
#pragma warning restore 67
}
