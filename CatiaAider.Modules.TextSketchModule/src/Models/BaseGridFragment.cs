/*
 * Two-valued choices for a grid line's axis (U or V) and its side.
 */
namespace CatiaAider.Modules.TextSketchModule.Models;

public enum BaseGridLineAxis
{
    U,
    V
}

public enum BaseGridLineSide
{
    Negative,
    Positive
}
