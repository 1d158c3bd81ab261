/*
 * Holds per-collection gift unlock flags and level flags as jagged bool arrays, one inner array
 * per index below GiftManager.birthdayCount. The static constructor builds a PlayerPrefs key pair
 * for each index and loads every array before any member is used. Changing a gift flag writes
 * every collection's arrays back through PlayerPrefsX. ResetProgress only deletes the stored keys,
 * so the in-memory arrays keep their values until LoadProgress runs again. Puzzle progress is kept
 * apart as two integer prefs.
 */
using UnityEngine;

namespace AssemblyCSharp
{
    /// <summary>
    /// Static store of gift-collection and level progress, kept in player preferences.
    /// </summary>
    public static class Player
    {
        public static bool[][] giftProgress;
        public static bool[][] levelProgress;
        static readonly string[] GiftKeys;
        static readonly string[] LevelKeys;

        /// <summary>
        /// The key names must exist before LoadProgress reads them, so the key loop has to come
        /// before the load call.
        /// </summary>
        static Player ()
        {
            giftProgress = new bool[GiftManager.birthdayCount][];
            levelProgress = new bool[GiftManager.birthdayCount][];
            GiftKeys = new string[GiftManager.birthdayCount];
            LevelKeys = new string[GiftManager.birthdayCount];

            for (var i = 0; i < GiftManager.birthdayCount; i++)
            {
                GiftKeys[i] = "giftProgress" + i;
                LevelKeys[i] = "levelProgress" + i;
            }

            LoadProgress();
        }

        public static void UpdateGiftProgress(int collectionId, int giftId, bool isUnlocked)
        {
            // An id outside the array throws before anything is saved; a valid change rewrites all
            // collections, not just this one.
            giftProgress[collectionId][giftId] = isUnlocked;
            SaveProgress();
        }

        public static void ResetProgress ()
        {
            for (var i = 0; i < GiftManager.birthdayCount; i++)
            {
                PlayerPrefs.DeleteKey(GiftKeys[i]);
                PlayerPrefs.DeleteKey(LevelKeys[i]);
            }
        }

        private static void LogProgress()
        {
            for (var i = 0; i < GiftManager.birthdayCount; i++)
            {
                for (var j = 0; j < giftProgress[i].Length; j++)
                {
                    Debug.Log("Collection: " + i + " / Gift ID " + j + " is " + giftProgress[i][j]);
                }
            }
        }

        public static void LoadProgress()
        {
            for (var i = 0; i < GiftManager.birthdayCount; i++)
            {
                giftProgress[i] = PlayerPrefsX.GetBoolArray(GiftKeys[i], false, GiftManager.giftsPerCollection);
                // Level arrays use a fixed 25 where gift arrays use
                // GiftManager.giftsPerCollection.
                levelProgress[i] = PlayerPrefsX.GetBoolArray(LevelKeys[i], false, 25);
            }
        }

        private static void SaveProgress()
        {
            for (var i = 0; i < GiftManager.birthdayCount; i++)
            {
                PlayerPrefsX.SetBoolArray(GiftKeys[i], giftProgress[i]);
                PlayerPrefsX.SetBoolArray(LevelKeys[i], levelProgress[i]);
            }
        }

        public static void SavePuzzleLevelProgress()
        {
            int lastFinishedLevel = PlayerPrefs.GetInt("LastFinishedLevel", 0);
            int levelToTest = PlayerPrefs.GetInt("LevelToTest", 0);

            // Progress only moves forward: with LastFinishedLevel 3, finishing level 3 stores 4,
            // while finishing level 1 leaves 3 unchanged.
            if (levelToTest >= lastFinishedLevel)
            {
                PlayerPrefs.SetInt("LastFinishedLevel", levelToTest + 1);
            }
        }

        public static int GetPuzzleLevelProgress()
        {
            return PlayerPrefs.GetInt("LastFinishedLevel", 0);
        }
    }
}
