/*
 * Holds one gift's quality, coin cost, drop chance and prefab; GiftManager builds these, and
 * GiftLoader fills in the prefab afterward.
 */
using UnityEngine;

namespace AssemblyCSharp
{
    public class Gift
    {
        public float coinCost;
        public GiftQuality quality;
        public GameObject prefab;
        public DropChance dropChance;

        public Gift(GiftQuality quality, float cost, DropChance dropChance)
        {
            this.dropChance = dropChance;
            coinCost = cost;
            this.quality = quality;
        }
    }
}
