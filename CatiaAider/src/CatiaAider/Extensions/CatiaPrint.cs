using DRAFTINGITF;
using INFITF;

namespace CatiaAider.Extensions;

public enum CatXPSPrintScale
{
    catXPSPrintScaleNone,
    catXPSPrintScaleVector
}

public enum CatPaperOrientation
{
    catPaperOrientationPortrait,
    catPaperOrientationLandscape
}

public enum CatPaperFormat
{
    catPaperA4,
    catPaperA3,
    catPaperA2,
    catPaperA1,
    catPaperA0
}

/// <summary>The documentation data of a drawing: how it is printed.</summary>
public class DwgDocumentationData(DrawingDocument document)
{
    public DwgPrintData Print { get; } = new(document);
}

/// <summary>
/// Print settings of a drawing. PrintInFile prints the selected sheet (else the active one) through the drawing's
/// window to "DestinationFile.pdf"; the scale, paper and page settings are those the printer is given.
/// </summary>
public class DwgPrintData(DrawingDocument document)
{
    public string DestinationFile { get; set; }
    public CatXPSPrintScale ScaleType { get; set; }
    public CatPaperOrientation PaperOrientation { get; set; }
    public CatPaperFormat PrintFormat { get; set; }
    /// <summary>The sheet to print, by its 1-based number.</summary>
    public string SelectedSheets { get; set; }
    public int NumberOfPages { get; set; } = 1;

    public void PrintInFile()
    {
        document.Activate();
        if (int.TryParse(SelectedSheets, out var sheet)) document.Sheets.Item(sheet).Activate();
        document.Application.ActiveWindow.PrintToFile(DestinationFile + ".pdf");
    }
}

/// <summary>The project's own CATIA members (not CATIA's).</summary>
public static class CatiaPrintExtensions
{
    extension(DrawingDocument document)
    {
        public DwgDocumentationData DwgDocumentationData => new(document);
    }

    /// <summary>Closes every open document.</summary>
    public static void CloseAll(this Documents documents)
    {
        for (int i = documents.Count; i >= 1; i--) documents.Item(i).Close();
    }
}
