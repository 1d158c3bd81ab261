/*
 * Pairs a percent drop chance with a coin cost; GiftManager keeps one per gift quality as the
 * template for its gifts.
 */
using UnityEngine;

namespace AssemblyCSharp
{
    public struct GiftData
    {
        public float percentChance;
        public int coinCost;
        
        public GiftData(float chance, int cost) {
            percentChance = chance;
            coinCost = cost;
        }
    }
}
