/*
 * Trigger kinds; Count equals four, the number of kinds before it.
 */
namespace AssemblyCSharp
{
    public enum TriggerType
    {
        Normal,
        Flame,
        Star,
        Hyper,
        Count,
    }
}
