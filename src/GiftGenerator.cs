/*
 * Picks, places and records the gift inside an opened box. CreateGift maps the level to a birthday
 * set, and GetRandomGift rolls one die that chooses between coins and a gift tier; a coin result
 * rolls again for the amount and credits PlayerInventory. The chosen prefab's name and the box
 * index are stored under level-prefixed PlayerPrefs keys for GiftBoxEventHandler to replay. The
 * gift is marked unlocked under its name plus "state", the key MainMenuGift reads. Instance
 * returns the cached object, an object found in the scene, or a new bare one.
 */
using System;
using UnityEngine;
using AssemblyCSharp;

sealed class GiftGenerator : MonoBehaviour
{
    private static GiftGenerator instance;
    public Tutorial tutorialLevel1;
    public GameObject congratsScreen;

    /// <summary>
    /// Each set needs at least 10 entries: indices 0–2 common, 3–5 uncommon, 6–8 rare and 9 golden.
    /// </summary>
    [SerializeField]
    private GameObject[] firstBirthdayGifts;

    [SerializeField]
    private GameObject[] secondBirthdyGifts;

    [SerializeField]
    private GameObject[] thirdBirthdayGifts;

    [SerializeField]
    private GameObject giftCoin;

    private GameObject GetRandomGift(int birthday)
    {
        // One roll in [0,1] decides everything: up to 0.5 is coins, 0.5–0.8 common, 0.8–0.93
        // uncommon, 0.93–0.98 rare, and 0.98 and up golden. For example, 0.85 gives an uncommon
        // gift.
        float dice = RollGiftDice();
       bool isGiftCoins = (dice <= 0.5F); // %50
        // Level 0 never gives coins and, below, always gives a common gift.
        if (GameScript.instance.levelToPlay == 0) isGiftCoins = false;
        if (isGiftCoins)
        {
            return giftCoin;
        }

        bool isGoldenGift = dice >= 0.98F; // %2
        bool isRare = (dice >= 0.93f && dice < 0.98f); // %5
        bool isUncommon = (dice >= 0.8f && dice < 0.93f); // %13
        bool isCommonGift = (dice >= 0.5f && dice < 0.8f); // %30
        Debug.Log(GameScript.instance.levelToPlay);
        if (GameScript.instance.levelToPlay == 0)
        {
            isGoldenGift = false;
            isRare = false;
            isUncommon = false;
            isCommonGift = true;
        }


        switch (birthday)
        {
            case 1:
                if (isGoldenGift)
                {
                    return firstBirthdayGifts[9];
                }
                if (isRare)
                {
                    // The integer Range excludes its upper end, so this picks index 6, 7 or 8.
                    int random = UnityEngine.Random.Range(6, 9);
                    return firstBirthdayGifts[random]; // random
                }
                if (isUncommon)
                {
                    int random = UnityEngine.Random.Range(3, 6);
                    return firstBirthdayGifts[random]; // random
                }
                if (isCommonGift)
                {
                    int random = UnityEngine.Random.Range(0, 3);
                    return firstBirthdayGifts[random]; // random
                }
                break;

            case 2:
                if (isGoldenGift)
                {
                    return secondBirthdyGifts[9];
                }
                if (isRare)
                {
                    int random = UnityEngine.Random.Range(6, 9);
                    return secondBirthdyGifts[random]; // random
                }
                if (isUncommon)
                {
                    int random = UnityEngine.Random.Range(3, 6);
                    return secondBirthdyGifts[random]; // random
                }
                if (isCommonGift)
                {
                    int random = UnityEngine.Random.Range(0, 3);
                    return secondBirthdyGifts[random]; // random
                }
                break;

            case 3:
                if (isGoldenGift)
                {
                    return thirdBirthdayGifts[9];
                }
                if (isRare)
                {
                    int random = UnityEngine.Random.Range(6, 9);
                    return thirdBirthdayGifts[random]; // random
                }
                if (isUncommon)
                {
                    int random = UnityEngine.Random.Range(3, 6);
                    return thirdBirthdayGifts[random]; // random
                }
                if (isCommonGift)
                {
                    int random = UnityEngine.Random.Range(0, 3);
                    return thirdBirthdayGifts[random]; // random
                }
                break;
            default:
                // Unreachable from CreateGift, which only passes 1 to 3; any other value yields
                // coins.
                return giftCoin;
        }
        return giftCoin;
    }

    internal static GiftGenerator Instance
    {
        get
        {
            if (instance != null)
            {
                return instance;
            }

            // Falls back to any GiftGenerator in the scene, and failing that to a new object whose
            // serialized gift sets and references are unset.
            instance = FindObjectOfType(typeof(GiftGenerator)) as GiftGenerator;
            if (instance != null)
            {
                return instance;
            }

            GameObject container = new GameObject("GiftGenerator");
            instance = container.AddComponent<GiftGenerator>();

            return instance;
        }
    }

    private float RollGiftDice()
    {
        return UnityEngine.Random.Range(0F, 1F);
    }
    internal string generatedGiftName = string.Empty;
    internal void CreateGift(Transform parent, int openedBoxIndex, ref GameObject createdGift)
    {        
        // Advances the level-1 tutorial after 0.75 s when it is waiting on its gift-selection
        // step.
        if (tutorialLevel1.IsPlaying() && tutorialLevel1.CurrentItemName() == "2SelectGift") // 1 level tutorial
            StartCoroutine(tutorialLevel1.NextItem(0.75f));
        GameObject giftPrefab;
        int birthday = 1;
        // Levels below 40 use set 1, 40–69 use set 2 and 70–99 use set 3; level 100 and above
        // keeps the default set 1.
        if (GameScript.instance.levelToPlay < 40)
        {
            birthday = 1;
        }
        else if (GameScript.instance.levelToPlay >= 40 && GameScript.instance.levelToPlay < 70)
        {
            birthday = 2;
        }
        else if (GameScript.instance.levelToPlay >= 70 && GameScript.instance.levelToPlay < 100)
        {
            birthday = 3;
        }
        giftPrefab = GetRandomGift(birthday);

        if (giftPrefab == giftCoin)
        {
            // A second roll sets the amount: up to 0.4 gives 50, up to 0.7 gives 100, up to 0.9
            // gives 250, and above 0.9 gives 500 plus the congrats screen. For example, 0.75 gives
            // 250.
            float chance = RollGiftDice();
            bool is50Coin = (chance <= 0.4F), is100Coin = (chance > 0.4F && chance <= 0.7f),
                is250Coin = (chance > 0.7f && chance <= 0.9f), is500Coin = (chance > 0.9f && chance <= 1f);
            int coinCount = 0;
            if (is50Coin)
                coinCount = 50;
            if (is100Coin)
                coinCount = 100;
            if (is250Coin)
                coinCount = 250;
            if (is500Coin)
            {
                coinCount = 500;
                congratsScreen.SetActive(true);
            }
            (giftPrefab.transform.Find("Label").GetComponent<UILabel>()).text = "+" + coinCount;
            // The label above is set on the coin prefab itself before instantiation, so the copy
            // made below shows the new amount.
            PlayerInventory.Instance.AddCoins(coinCount);
        }
        // Read back by GiftBoxEventHandler.InitializeOpenedGift when this level is revisited.
        PlayerPrefs.SetString(GameScript.instance.levelToPlay + "UnlockedGift", giftPrefab.name);
        PlayerPrefs.SetInt(GameScript.instance.levelToPlay + "GiftIndex", openedBoxIndex);

        var giftInstance = Instantiate(giftPrefab, parent.position + new Vector3(0, 0, -.1F), giftPrefab.transform.rotation) as GameObject;
        if (giftInstance == null)
        {
            return;
        }
        giftInstance.transform.parent = parent;
        // The handler on the box's parent shrinks the gift so the opening animation can grow it.
        parent.parent.GetComponent<GiftBoxEventHandler>().SetScaleAnimTarget(giftInstance.transform);
        createdGift = giftInstance;

        // Unity names instances after the prefab with a "(Clone)" suffix, so cutting at the first
        // parenthesis recovers the prefab name used for the unlock key.
        int indexOfSuffix = giftInstance.name.IndexOf('(');
        string giftPrefabName = giftInstance.name.Substring(0, indexOfSuffix);
        generatedGiftName = giftPrefabName;
        UnlockGift(giftPrefabName);
    }

    private void UnlockGift(string giftPrefabName)
    {
        PlayerPrefs.SetInt(giftPrefabName + "state", 1);
    }

    internal void LockGift(string giftPrefabName)
    {
        PlayerPrefs.SetInt(giftPrefabName + "state", 0);
    }

    internal bool IsGiftUnlocked(string giftName)
    {
        bool state = PlayerPrefs.GetInt(giftName + "state", 0) == 1;
        return state;
    }
}
