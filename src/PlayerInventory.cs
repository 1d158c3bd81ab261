/*
 * Keeps the player's coin and hint counts. It saves them to PlayerPrefs under "coinCount" and
 * "hintCount", and shows them on every assigned UILabel whenever a count is set. Access goes
 * through a singleton that is cached, found in the scene, or created on demand. On the first run,
 * which it detects through an "IsFirstRun" pref, Awake grants three hints and then loads both
 * counts.
 */
using UnityEngine;

internal sealed class PlayerInventory : MonoBehaviour
{
    private static PlayerInventory instance;

    /// <summary>
    /// Returns the cached instance, otherwise the first one found in the scene, otherwise a new
    /// GameObject with the component attached.
    /// </summary>
    internal static PlayerInventory Instance
    {
        get
        {
            if (instance != null) return instance;
            instance = FindObjectOfType(typeof(PlayerInventory)) as PlayerInventory;
            if (instance != null) return instance;
            var go = new GameObject("PlayerInventory");
            instance = go.AddComponent<PlayerInventory>();
            return instance;
        }
    }

    private int coinCount;
    internal int CoinCount
    {
        get { return coinCount; }
        set
        {
            // Setting a count only updates the field and the labels; the Add and Spend methods do
            // the saving.
            coinCount = value;
            for (var i = 0; i < CoinLabels.Length; i++)
            {
                CoinLabels[i].text = value.ToString();
            }
        }
    }

    private int hintCount;
    internal int HintCount
    {
        get { return hintCount; }
        set
        {
            hintCount = value;
            for (var i = 0; i < HintLabels.Length; i++)
            {
                HintLabels[i].text = value.ToString();
            }
        }
    }

    [SerializeField]
    private UILabel[] coinLabels;
    internal UILabel[] CoinLabels
    {
        get { return coinLabels; }
        set { coinLabels = value; }
    }

    [SerializeField]
    private UILabel[] hintLabels;
    internal UILabel[] HintLabels
    {
        get { return hintLabels; }
        set { hintLabels = value; }
    }

    private void Awake()
    {
        if (IsFirstRun())
        {
            InitializeFirstRun();
            // The grant saves 0 + 3 to "hintCount" before LoadHints reads that value back, so a
            // new player starts with three hints.
            AddHints(3);
        }

        LoadCoins();
        LoadHints();
    }

    internal void SaveCoins()
    {
        PlayerPrefs.SetInt("coinCount", CoinCount);
    }

    internal void LoadCoins()
    {
        CoinCount = PlayerPrefs.GetInt("coinCount", 0);
    }

    internal void AddCoins(int amount)
    {
        CoinCount += amount;
        SaveCoins();
    }

    internal bool SpendCoins(int amount)
    {
        // With 5 coins, spending 8 returns false and changes nothing, while spending 5 leaves 0.
        if (CoinCount < amount) return false;
        CoinCount -= amount;
        SaveCoins();
        return true;
    }

    internal void SaveHints()
    {
        PlayerPrefs.SetInt("hintCount", HintCount);
    }

    internal void LoadHints()
    {
        HintCount = PlayerPrefs.GetInt("hintCount", 0);
    }

    internal void AddHints(int amount)
    {
        HintCount += amount;
        SaveHints();
    }

    internal bool SpendHint()
    {
        // The count stops at zero: spending with no hints left returns false.
        if (HintCount == 0) return false;
        HintCount--;
        SaveHints();
        return true;
    }

    private bool IsFirstRun()
    {
        return PlayerPrefs.GetInt("IsFirstRun", 0) == 0;
    }

    private void InitializeFirstRun()
    {
        PlayerPrefs.SetInt("IsFirstRun", 1);
    }
}
