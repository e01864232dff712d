/*
 * Names the three principal planes, each spanned by two world axes.
 */
namespace CatiaAider.Modules.TextSketchModule.Models;

public enum BaseGridPlaneKind
{
    XY,
    YZ,
    ZX
}
