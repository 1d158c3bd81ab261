/*
 * Gift quality tiers, Common lowest; Count equals four, the tier total.
 */
namespace AssemblyCSharp
{
    public enum GiftQuality
    {
        Common,
        Uncommon,
        Rare,
        Epic,
        Count,
    }
}
