/*
 * Chooses which ad network shows interstitials, based on a downloaded config. Start fetches a JSON
 * object with primary, secondary and dailyView, and InitNetworks then starts the named networks,
 * sets ready and caches ads. showAd displays through the primary until it is marked failed, then
 * through the secondary, and counts views per UTC date in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using AssemblyCSharp;
using System.Collections.Generic;
using System;
using Prime31;

public class Interstitials : MonoBehaviour {

	/// <summary>
	/// primaryFailed makes showAd use the secondary network; ready blocks caching and showing until
	/// the config step is done.
	/// </summary>
	private static bool primaryFailed = false, ready = false;
	private static string primary = "",secondary="";
	/// <summary>
	/// The daily cap from the config; while it stays 0, showAd shows nothing.
	/// </summary>
	private static int dailyView=0;

	void OnEnable()  {
		// Listen for all the chartboost events that you need
		// To learn more about chartboost events, go to: http://developers.chartboost.com/docs/chartboost-unity#chartboost-events
		ChartBoostAndroidManager.didCacheInterstitialEvent += chartBoostReceived;

		AdMobAndroidManager.interstitialReceivedAdEvent += admobReceived;
		AdMobAndroidManager.interstitialFailedToReceiveAdEvent += admobFailed;
	}

	/// <summary>
	/// The events are static, so OnDisable removes the handlers OnEnable adds; this keeps a
	/// re-enabled component from being subscribed twice.
	/// </summary>
	void OnDisable()  {
		ChartBoostAndroidManager.didCacheInterstitialEvent -= chartBoostReceived;

		AdMobAndroidManager.interstitialReceivedAdEvent -= admobReceived;
		AdMobAndroidManager.interstitialFailedToReceiveAdEvent -= admobFailed;
	}

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(this);
		checkNetworks();
		gameObject.name = "Interstitials";
	}
	
	public static void cacheAd()
	{		
		if (!ready) return;

		// Only a heyzap primary counts as available at once; other primaries count as failed until
		// their receive handler clears the flag.
		if (primary.Equals("heyzap"))
			primaryFailed = false;
		else primaryFailed = true;

		if (primary.Equals("chartboost") || secondary.Equals("chartboost"))
			ChartBoostAndroid.cacheInterstitial("gameover");
		if (primary.Equals("heyzap") || secondary.Equals("heyzap"))
			HeyzapLib.enableAds();
				
		if (primary.Equals("admob") || secondary.Equals("admob"))
		{
			AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_ID"); 	
		}		
	}
	
	public static void showAd()
	{
		if (IABManager.isAnyPurchase)
			return;
		// The key is today's UTC date string, so the count starts over when the date changes. For
		// example, with dailyView 3 the first three calls of the day show ads and the fourth is
		// skipped.
		if (PlayerPrefs.GetInt(DateTime.UtcNow.ToShortDateString(), 0) < dailyView)
		{		
			if (!ready)
			{
				Debug.Log("ready degil");
				return;
			} 
			
			// For example, with primary admob and secondary chartboost, a true primaryFailed shows
			// chartboost; once admobReceived clears the flag, admob is shown instead.
			if ((!primaryFailed && primary.Equals("chartboost") )|| (primaryFailed && secondary.Equals("chartboost")))
			{ 
				Debug.Log("cb goster");
				ChartBoostAndroid.showInterstitial("gameover");
			}
			if ((!primaryFailed && primary.Equals("heyzap") )|| (primaryFailed && secondary.Equals("heyzap")))
			{
				Debug.Log("hz goster");
				HeyzapLib.showAd();
			}
			
			if ((!primaryFailed && primary.Equals("admob") )|| (primaryFailed && secondary.Equals("admob")))
			{
				Debug.Log("admob goster");
				AdMobAndroid.displayInterstital(); 
			}
			
			cacheAd();

            PlayerPrefs.SetInt(DateTime.UtcNow.ToShortDateString(), PlayerPrefs.GetInt(DateTime.UtcNow.ToShortDateString(), 0) + 1);
		}
		
	}
	
	static void InitNetworks()
	{
		Debug.Log("init");
		if (primary.Equals("chartboost") || secondary.Equals("chartboost"))
			ChartBoostAndroid.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE", true);
		if (primary.Equals("heyzap") || secondary.Equals("heyzap"))
			HeyzapLib.load(false);
		
		ready = true;
		
		cacheAd(); 
	}


    IEnumerator WaitForAdNetworksInfo(WWW www)
    {
        yield return www;
		Debug.Log("waitcomplete");

        if (www.error == null)
        {
            try
            {
                object sonuc = Json.jsonDecode(www.text);
				if (sonuc is Hashtable)
				{
					Debug.Log("hash");
					// primary and secondary are assigned before dailyView is parsed, so a bad
					// dailyView leaves them set and the cap unchanged; the exception is only
					// logged.
					primary = (string)((Hashtable)sonuc)["primary"];
					secondary= (string)((Hashtable)sonuc)["secondary"];
					dailyView = int.Parse((string)((Hashtable)sonuc)["dailyView"]);
				}
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }
		else Debug.Log("error");

		// Runs whether or not the download or parsing worked, so ready becomes true either way.
		InitNetworks();
    }


    void checkNetworks()
    {
		Debug.Log("check");
        WWW www = new WWW("http://gamecenter.example/birthdaygift/adnetworks.php");
        StartCoroutine(WaitForAdNetworksInfo(www));
    }
	
	public void chartBoostReceived(string name)
	{
		Debug.Log("chart received");
		if (primary.Equals("chartboost"))
			primaryFailed = false;
	}
	
	public void admobReceived()
	{
		if (primary.Equals("admob"))
			primaryFailed = false;
	}
	
	public void admobFailed(string error)
	{
		
	}
}
