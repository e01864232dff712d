/*
 * Options for grid code position and for picking a minimum or maximum endpoint.
 */
using System.Windows;

namespace CatiaAider.Modules.TextSketchModule.Models;

public enum BaseGridCodePosition
{
    Left,
    Right,
    Auto,
    AxisOnly
}

public enum BaseGridEndpoint
{
    Minimum,
    Maximum
}
