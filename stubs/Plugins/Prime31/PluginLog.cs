// Shared by the device plug-in stand-ins (ad networks, Flurry, Facebook, billing): each call is
// logged as "Class.method(arg, arg)".
using UnityEngine;

internal static class PluginLog
{
	internal static void Call(string call, params object[] args)
	{
		Debug.Log(call + "(" + string.Join(", ", args) + ")");
	}
}
