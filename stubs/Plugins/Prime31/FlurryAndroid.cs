// Stand-in for Prime31's Flurry Android analytics plug-in: events are only logged.
public static class FlurryAndroid
{
	public static void logEvent(string eventName)
	{
		PluginLog.Call("FlurryAndroid.logEvent", eventName);
	}
}
