/*
 * Names the three world coordinate axes: X, Y and Z.
 */
namespace CatiaAider.Modules.TextSketchModule.Models;

public enum BaseGridWorldAxis
{
    X,
    Y,
    Z
}
