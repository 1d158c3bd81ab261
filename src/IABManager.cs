/*
 * Turns purchases reported by the billing plug-in's events into rewards and records that something
 * was bought. The handlers attach in OnEnable and detach in OnDisable, so only an enabled
 * component reacts, and Start passes the public key to GoogleIAB.init. A success pays out by
 * product id, either a fixed coin amount or a whole collection, and then sets isAnyPurchase. An
 * unknown id logs and returns before that flag is set, and failures are only logged.
 */
using UnityEngine;

/// <summary>
/// Listens to the billing plug-in: coin packs add coins, "unlock<N>" unlocks every gift of
/// collection N, and any purchase turns the interstitial ads off for good.
/// </summary>
public class IABManager : MonoBehaviour
{
    /// <summary>
    /// The app's public key for the billing service.
    /// </summary>
    public string publicKey;

    /// <summary>
    /// Kept in PlayerPrefs "isAnyPurchase", so every scene sees it.
    /// </summary>
    internal static bool isAnyPurchase
    {
        // Anything but a stored 1, including a missing key, reads as false.
        get { return PlayerPrefs.GetInt("isAnyPurchase", 0) == 1; }
        set { PlayerPrefs.SetInt("isAnyPurchase", value ? 1 : 0); }
    }

    private void OnEnable()
    {
        GoogleIABManager.purchaseSucceededEvent += PurchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
    }

    private void OnDisable()
    {
        GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;
    }

    private void Start()
    {
        GoogleIAB.init(publicKey);
    }

    private void PurchaseSucceeded(GooglePurchase purchase)
    {
        int collection;
        switch (purchase.productId)
        {
            case "coin10k":
                PlayerInventory.Instance.AddCoins(10000);
                break;
            case "coin20k":
                PlayerInventory.Instance.AddCoins(20000);
                break;
            case "coin50k":
                PlayerInventory.Instance.AddCoins(50000);
                break;
            case "coin100k":
                PlayerInventory.Instance.AddCoins(100000);
                break;
            default:
                // The part after the six-letter prefix must parse as an int: "unlock3" unlocks
                // collection 3, while "unlockx" fails TryParse and is logged as unknown.
                if (!purchase.productId.StartsWith("unlock") || !int.TryParse(purchase.productId.Substring(6), out collection))
                {
                    Debug.Log("Unknown product bought: " + purchase.productId);
                    return;
                }
                UnlockCollection(collection);
                break;
        }
        // Reached only after a known product has paid out, because the unknown case returned
        // above.
        isAnyPurchase = true;
    }

    private void PurchaseFailed(string error)
    {
        Debug.Log("Purchase failed: " + error);
    }

    /// <summary>
    /// Writes state 1 for gifts 0 to giftsPerCollection - 1 of the collection. Each MainMenuGift in
    /// the scene then reloads and redraws its stored state, so the menu shows the change at once,
    /// and the birthday page refreshes only if one exists.
    /// </summary>
    private void UnlockCollection(int collection)
    {
        for (var g = 0; g < AssemblyCSharp.GiftManager.giftsPerCollection; g++)
        {
            PlayerPrefs.SetInt("Gift" + collection + "_" + g + "state", 1);
        }
        foreach (MainMenuGift gift in FindObjectsOfType(typeof(MainMenuGift)))
        {
            gift.LoadState();
            gift.RefreshState();
        }
        if (BirthdayPageManager.Instance != null)
        {
            BirthdayPageManager.Instance.RefreshBirthdayButtons();
        }
    }
}
