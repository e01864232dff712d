namespace CatiaAider.Modules.TextSketchModule.Models;

/// <summary>
/// One grid preview shape. ElementId may be left out and then defaults to null.
/// </summary>
public sealed record BaseGridPreviewVisual(
    BaseGridPreviewVisualKind Kind,
    System.Windows.Media.Geometry Geometry,
    int? ElementId = null)
{
    /// <summary>
    /// A shape outside the kinds' usual drawing (the preview's focus outline), drawn with its own
    /// fill and pen.
    /// </summary>
    public BaseGridPreviewVisual(string key, System.Windows.Media.Brush fill, System.Windows.Media.Pen pen, System.Windows.Media.Geometry geometry)
        : this(BaseGridPreviewVisualKind.CandidateOutline, geometry)
    {
        Key = key;
        Fill = fill;
        Pen = pen;
    }

    public string? Key { get; init; }
    public System.Windows.Media.Brush? Fill { get; init; }
    public System.Windows.Media.Pen? Pen { get; init; }
}
