/*
 * Names three hole kinds with fixed values; 2 is unassigned and Pin is the default value.
 */
namespace HoleTypes
{
    internal enum HoleKind
    {
        Pin = 0,
        Thread = 1,
        Counterbored = 3,
    }
}
