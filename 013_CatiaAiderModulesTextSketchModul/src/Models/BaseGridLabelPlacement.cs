using System.Windows;

namespace CatiaAider.Modules.TextSketchModule.Models;

public enum BaseGridCodePosition
{
    Left,
    Right
}

/// <summary>
/// Minimum is member zero, so an unset endpoint reads as Minimum.
/// </summary>
public enum BaseGridEndpoint
{
    Minimum,
    Maximum
}
