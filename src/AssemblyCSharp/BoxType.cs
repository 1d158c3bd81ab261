/*
 * Box colours; Count equals seven, the number of real colours.
 */
namespace AssemblyCSharp
{
    public enum BoxType
    {
        Red,
        Yellow,
        Blue,
        Green,
        Teal,
        Purple,
        Gray,
        Count,
        None,
    }
}
