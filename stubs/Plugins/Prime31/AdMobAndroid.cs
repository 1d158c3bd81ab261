// Stand-in for Prime31's AdMob Android plug-in (method names spelled as the plug-in spells them):
// there is no ad network here, so the calls log, and a request is answered at once with the
// manager's received event, as a network with an ad does.
using System;

public static class AdMobAndroid
{
	public static void requestInterstital(string interstitialUnitId)
	{
		PluginLog.Call("AdMobAndroid.requestInterstital", interstitialUnitId);
		AdMobAndroidManager.Received();
	}

	public static void displayInterstital()
	{
		PluginLog.Call("AdMobAndroid.displayInterstital");
	}
}

public static class AdMobAndroidManager
{
	public static event Action interstitialReceivedAdEvent;
#pragma warning disable 67 // never raised: an ad is always received
	public static event Action<string> interstitialFailedToReceiveAdEvent;
#pragma warning restore 67

	internal static void Received() { if (interstitialReceivedAdEvent != null) interstitialReceivedAdEvent(); }
}
