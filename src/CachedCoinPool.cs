using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The coins of the game-over payout: copies of a coin prefab fly from a start point to the coin
/// label and are hidden for reuse as they arrive. GridManager.CountCoins counts them.
/// </summary>
public class CachedCoinPool : MonoBehaviour
{
    public GameObject coinPrefab;
    public Transform startPoint;
    public Transform coinTarget;
    public float flightTime = 0.5f;

    /// <summary>
    /// A coin leaves every 0.05 s, or faster when that would take more than a second in all.
    /// </summary>
    private const float launchInterval = 0.05f;
    private const float maxLaunchTime = 1f;

    internal int targetCoinCount;
    internal int recycledCoinCount;
    internal bool canCountCoins;

    private readonly List<GameObject> cachedCoins = new List<GameObject>();

    public void Play(int coinCount)
    {
        targetCoinCount = coinCount;
        recycledCoinCount = 0;
        canCountCoins = false;
        StartCoroutine(LaunchCoins(coinCount));
    }

    private IEnumerator LaunchCoins(int coinCount)
    {
        var interval = Mathf.Min(launchInterval, maxLaunchTime / coinCount);
        var startTime = Time.time;
        var launched = 0;
        while (launched < coinCount)
        {
            // Every coin that is due by now leaves this frame.
            var due = Mathf.Min(coinCount, 1 + (int)((Time.time - startTime) / interval));
            while (launched < due)
            {
                LaunchCoin();
                launched++;
            }
            yield return null;
        }
    }

    private void LaunchCoin()
    {
        var coin = GetCoin();
        coin.transform.position = startPoint.position;
        coin.SetActive(true);

        Hashtable ht = new Hashtable();
        ht.Add("position", coinTarget.position);
        ht.Add("time", flightTime);
        ht.Add("easetype", iTween.EaseType.linear);
        ht.Add("oncomplete", "CoinArrived");
        ht.Add("oncompletetarget", gameObject);
        ht.Add("oncompleteparams", coin);
        iTween.MoveTo(coin, ht);
    }

    /// <summary>
    /// A hidden coin of the cache, or a new one when all are flying.
    /// </summary>
    private GameObject GetCoin()
    {
        foreach (var cachedCoin in cachedCoins)
        {
            if (!cachedCoin.activeSelf) return cachedCoin;
        }
        var coin = Instantiate(coinPrefab, startPoint.position, coinPrefab.transform.rotation) as GameObject;
        coin.transform.parent = transform;
        cachedCoins.Add(coin);
        return coin;
    }

    private void CoinArrived(GameObject coin)
    {
        coin.SetActive(false);
        recycledCoinCount++;
        canCountCoins = true;
    }
}
