/*
 * States of one grid cell; Count equals four, the state total.
 */
namespace AssemblyCSharp
{
    public enum GridState
    {
        Empty,
        Occupied,
        Moving,
        Triggered,
        Count,
    }
}
