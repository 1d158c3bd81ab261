/*
 * Special box kinds, with None as zero; Count equals five.
 */
namespace AssemblyCSharp
{
    public enum SpecialBoxType
    {
        None,
        Flame,
        Star,
        Hyper,
        BonusTime,
        Count,
    }
}
