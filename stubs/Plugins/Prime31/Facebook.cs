// Stand-in for Prime31's Facebook Android plug-in: every call is logged; login starts a session
// at once, and graph requests are answered right away from the stand-in user and an in-memory
// inbox of app requests (filled by receiveAppRequest, as if another player sent one).
using System;
using System.Collections;
using System.Collections.Generic;

public enum FacebookSessionDefaultAudience
{
	OnlyMe,
	Friends,
	Everyone,
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;

	internal static void OnSessionOpened()
	{
		if (sessionOpenedEvent != null)
		{
			sessionOpenedEvent();
		}
	}
}

public static class FacebookAndroid
{
	static bool sessionValid;
	static int lastRequestId;
	// Each received request: id, from id, from name, data.
	internal static readonly List<string[]> inbox = new List<string[]>();

	public static void login()
	{
		PluginLog.Call("FacebookAndroid.login");
		sessionValid = true;
		FacebookManager.OnSessionOpened();
	}

	public static void logout()
	{
		PluginLog.Call("FacebookAndroid.logout");
		sessionValid = false;
	}

	public static bool isSessionValid()
	{
		return sessionValid;
	}

	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> pair in parameters)
		{
			pairs.Add(pair.Key + "=" + pair.Value);
		}
		PluginLog.Call("FacebookAndroid.showDialog", dialogType, "{" + string.Join(", ", pairs) + "}");
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
	{
		PluginLog.Call("FacebookAndroid.reauthorizeWithPublishPermissions", "[" + string.Join(", ", permissions) + "]", defaultAudience);
	}

	// Another player sends this player an app request; it waits in the inbox for "me/apprequests".
	public static void receiveAppRequest(string fromId, string fromName, string data)
	{
		PluginLog.Call("FacebookAndroid.receiveAppRequest", fromId, fromName, data);
		inbox.Add(new string[] { (++lastRequestId).ToString(), fromId, fromName, data });
	}
}

public class Facebook
{
	public static readonly Facebook instance = new Facebook();

	public string userId = "100000000000001";
	public string userName = "Player";
	int lastPostId;

	public void postMessageWithLink(string message, string link, string linkName, Action<string, object> completionHandler)
	{
		PluginLog.Call("Facebook.postMessageWithLink", message, link, linkName);
		if (!FacebookAndroid.isSessionValid())
		{
			completionHandler("not logged in", null);
			return;
		}
		Hashtable result = new Hashtable();
		result["id"] = userId + "_" + (++lastPostId);
		completionHandler(null, result);
	}

	// completionHandler gets true when there was an error.
	public void postScore(string userId, int score, Action<bool> completionHandler)
	{
		PluginLog.Call("Facebook.postScore", userId, score);
		completionHandler(!FacebookAndroid.isSessionValid());
	}

	public void graphRequest(string graphPath, Action<string, object> completionHandler)
	{
		PluginLog.Call("Facebook.graphRequest", graphPath);
		if (!FacebookAndroid.isSessionValid())
		{
			completionHandler("not logged in", null);
			return;
		}
		Hashtable result = new Hashtable();
		if (graphPath == "me")
		{
			result["id"] = userId;
			result["name"] = userName;
		}
		else if (graphPath == "me/apprequests")
		{
			ArrayList data = new ArrayList();
			foreach (string[] request in FacebookAndroid.inbox)
			{
				Hashtable from = new Hashtable();
				from["id"] = request[1];
				from["name"] = request[2];
				Hashtable entry = new Hashtable();
				entry["id"] = request[0];
				entry["from"] = from;
				entry["data"] = request[3];
				data.Add(entry);
			}
			result["data"] = data;
		}
		completionHandler(null, result);
	}
}
