using System.Collections.Generic;

namespace CatiaAider.Modules.ToExcelModule.Models;

/// <summary>
/// Represents a single sheet preview.
/// </summary>
public class BomPreviewSheet
{
    public string Name { get; set; } = string.Empty;

    public List<string> Columns { get; set; } = new();

    public List<bool> WrapHeaderColumns { get; set; } = new();

    public List<BomPreviewRow> Rows { get; set; } = new();
}

/// <summary>
/// Holds a single BOM row while allowing object bindings.
/// </summary>
public class BomPreviewRow
{
    private readonly IReadOnlyList<object> _values;

    /// <summary>
    /// Stores the given list by reference. Values is read-only here, but changes made by the list's
    /// owner still show through.
    /// </summary>
    public BomPreviewRow(IReadOnlyList<object> values)
    {
        _values = values;
    }

    public IReadOnlyList<object> Values => _values;
}
