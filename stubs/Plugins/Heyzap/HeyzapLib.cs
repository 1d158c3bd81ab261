// Stand-in for the Heyzap ads plug-in: there is no ad network here, so the calls only log.
public static class HeyzapLib
{
	public static void load(bool showConfirmation)
	{
		PluginLog.Call("HeyzapLib.load", showConfirmation);
	}

	public static void enableAds()
	{
		PluginLog.Call("HeyzapLib.enableAds");
	}

	public static void showAd()
	{
		PluginLog.Call("HeyzapLib.showAd");
	}
}
