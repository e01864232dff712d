namespace CatiaAider.Modules.ToExcelModule.Services.Excel;

/// <summary>Column keys of the BOM sheets that get their own cell look.</summary>
public static class ExcelProperty
{
    /// <summary>Whether a drawing (.CATDrawing of the same name beside the document) exists for the row's part.</summary>
    public const string DrawingColumnKey = "图纸";
}
