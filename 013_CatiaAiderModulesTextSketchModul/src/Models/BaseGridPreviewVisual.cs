namespace CatiaAider.Modules.TextSketchModule.Models;

/// <summary>
/// One grid preview shape. ElementId may be left out and then defaults to null.
/// </summary>
public sealed record BaseGridPreviewVisual(
    BaseGridPreviewVisualKind Kind,
    System.Windows.Media.Geometry Geometry,
    int? ElementId = null);
