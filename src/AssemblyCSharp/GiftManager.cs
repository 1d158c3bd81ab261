/*
 * Builds the gift collections once per process and rolls a random gift from the first one. The
 * static constructor runs Initialize, which fills a quality-to-template dictionary and then
 * creates birthdayCount collections of giftsPerCollection gifts whose drop ranges chain one after
 * another. SpawnGifts draws a number from 1 to DiceSize, spawns the first gift in collection 0
 * whose upper bound exceeds it, and reports that index to Player. It needs GiftLoader to have set
 * the prefabs first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AssemblyCSharp
{
    public static class GiftManager
    {
        public static readonly int DiceSize = 10000;
        public static Collection[] collectionArray;
        public static int birthdayCount = 3;
        public static int giftsPerCollection = 10;

        private static Dictionary<GiftQuality, GiftData> giftDataDictionary;
        
        static GiftManager() {
            Initialize();
        }
        
        public static void SpawnGifts(Transform parentTransform) {
            Vector3 spawnPosition = parentTransform.position;
            // Roll the dice
            int diceResult = UnityEngine.Random.Range(1, DiceSize+1);

            var dailyGiftCollection = collectionArray[0];

            var giftArray = dailyGiftCollection.giftArray;
            // Gifts are checked in array order, so with chained ranges the first bound above the
            // roll is the match. The break stops after one spawn, and a roll past every bound
            // spawns nothing and updates no progress.
            for (int d = 0; d < giftArray.Length; d++) {
                // Based on diceResult, spawn the correct gift 
                if (diceResult < giftArray[d].dropChance.upperBounds) {
                        GameObject giftInstance = UnityEngine.Object.Instantiate(giftArray[d].prefab,  spawnPosition + new Vector3(0, 0, 0.2F), 
                    giftArray[d].prefab.transform.rotation) as GameObject;

                    if (giftInstance != null) {
                        Transform giftTransform = giftInstance.transform;
                        giftTransform.parent = parentTransform;
                        // The root's handler shrinks the new gift to 2% of its scale so the
                        // opening animation can grow it back.
                        giftTransform.root.GetComponent<GiftBoxEventHandler>().SetScaleAnimTarget(giftTransform);
                    }
                    
					Player.UpdateGiftProgress(0, d, true); 
                    break;
                }
            }
        }
        
        private static void Initialize() {
            // Set up a dictionary for giftData
            Dictionary<GiftQuality, GiftData> giftDict = new Dictionary<GiftQuality, GiftData>();
            giftDict.Add(GiftQuality.Common, new GiftData(10.00F, 2000));
            giftDict.Add(GiftQuality.Uncommon, new GiftData(10.00F, 5000));
            giftDict.Add(GiftQuality.Rare, new GiftData(10.00F, 7500));
            giftDict.Add(GiftQuality.Epic, new GiftData(10.00F, 15000));
            giftDataDictionary = giftDict;
                        
            collectionArray = new Collection[birthdayCount];
			
			for (int c = 0; c < birthdayCount; c++)
			{
                var collection = new Collection(c, giftsPerCollection);
                var giftArray = collection.giftArray;
				for (int g = 0; g < giftsPerCollection; g++)
				{
					float lowerBounds = 0.0F;
					// Gift 0 starts its range at zero, and each later gift starts where the
					// previous one ends, so the ranges follow each other without gaps.
					if (g != 0)
					{
						lowerBounds = giftArray[g-1].dropChance.upperBounds;
					}
					var quality = GiftQuality.Common;
					// Indices 0–2 are Common, 3–5 Uncommon, 6–8 Rare and 9 Epic; any index past 9
					// keeps the Common default.
					if (g < 3)
					{
						quality = GiftQuality.Common;
					} else if (g < 6)
					{
						quality = GiftQuality.Uncommon;
					} else if (g < 9)
					{
						quality = GiftQuality.Rare;
					} else if (g == 9)
					{						
						quality = GiftQuality.Epic;
					}
					giftArray[g] = new Gift(quality, giftDataDictionary[quality].coinCost, new DropChance(giftDataDictionary[quality].percentChance, lowerBounds));
				}
                collectionArray[c] = collection;
			}
			
		}
	}
}
