// Stand-in for CATIA V5 (the host program, not rebuilt): in-memory documents (part, product, drawing, material).
// Saving writes a small placeholder file, so code that checks the saved file finds it; nothing else is stored.
namespace CatiaStandIn;

using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using CATMat;
using DRAFTINGITF;
using INFITF;
using MECMOD;
using ProductStructureTypeLib;

public abstract class StandInDocument : StandInObject, Document
{
    private StandInSPAWorkbench _spa;

    protected StandInDocument(string name) : base(name)
    {
        FullName = name;
        Selection = new StandInSelection(this);
    }

    /// <summary>A new document of type "Part", "Product", "Drawing" or "Material"; the root product takes the base name as part number.</summary>
    public static StandInDocument Create(string docType, string baseName) => docType switch
    {
        "Part" => new StandInPartDocument(baseName),
        "Product" => new StandInProductDocument(baseName),
        "Drawing" => new StandInDrawingDocument(baseName),
        "Material" => new StandInMaterialDocument(baseName),
        _ => throw new COMException($"Unknown document type: {docType}")
    };

    public string FullName { get; private set; }
    public string Path => System.IO.Path.GetDirectoryName(FullName) ?? "";
    public bool ReadOnly { get; set; }
    public StandInSelection Selection { get; }
    Selection Document.Selection => Selection;
    public StandInWindow Window { get; set; }

    internal void SetFullName(string fullName)
    {
        FullName = fullName;
        Name = System.IO.Path.GetFileName(fullName);
    }

    /// <summary>
    /// CATIA's Activate makes this the active document; here only the document's window is
    /// activated, and nothing happens when Window is null.
    /// </summary>
    public void Activate() => Window?.Activate();

    /// <summary>
    /// CATIA closes every window of the document; here only the one held in Window is removed, and
    /// if it was active, the last window left (or null) becomes active.
    /// </summary>
    public void Close()
    {
        var app = (StandInApplication)Application;
        app.Documents.List.Remove(this);
        if (Window == null) return;
        app.Windows.List.Remove(Window);
        if (app.Windows.Active == Window) app.Windows.Active = app.Windows.List.LastOrDefault() as StandInWindow;
        Window = null;
    }

    public void Save() => SaveAs(FullName);

    /// <summary>Writes a placeholder file of the format under the name; the files a test names are what it checks.</summary>
    public void ExportData(string iFileName, string iFormat)
    {
        if (!System.IO.Path.IsPathRooted(iFileName)) throw new COMException($"Cannot export to '{iFileName}'.");
        File.WriteAllText(iFileName, $"CATIA stand-in export of {Name} as {iFormat}");
    }

    public void SaveAs(string iFileName)
    {
        if (!System.IO.Path.IsPathRooted(iFileName)) throw new COMException($"Cannot save to '{iFileName}'.");
        File.WriteAllText(iFileName, $"CATIA stand-in document {Name}");
        SetFullName(iFileName);
    }

    /// <summary>
    /// CATIA also gives other workbenches by name; here any name but "SPAWorkbench" throws, and
    /// that one workbench is made on first use and kept for the document.
    /// </summary>
    public Workbench GetWorkbench(string iWorkbenchName) => iWorkbenchName == "SPAWorkbench"
        ? _spa ??= new StandInSPAWorkbench { Owner = this }
        : throw new COMException($"No workbench '{iWorkbenchName}'.");
}

public class StandInPartDocument : StandInDocument, PartDocument
{
    public StandInPartDocument(string partNumber) : base(partNumber + ".CATPart")
    {
        Product = new StandInProduct(partNumber) { Owner = this };
        Part = new StandInPart(partNumber) { Owner = this };
    }

    public StandInPart Part { get; }
    Part PartDocument.Part => Part;
    public StandInProduct Product { get; }
    Product PartDocument.Product => Product;
}

public class StandInProductDocument : StandInDocument, ProductDocument
{
    public StandInProductDocument(string partNumber) : base(partNumber + ".CATProduct") =>
        Product = new StandInProduct(partNumber) { Owner = this };

    public StandInProduct Product { get; }
    Product ProductDocument.Product => Product;
}

public class StandInDrawingDocument : StandInDocument, DrawingDocument
{
    public StandInDrawingDocument(string name) : base(name + ".CATDrawing")
    {
        Sheets = new StandInDrawingSheets(this);
        Sheets.Add("Sheet.1");
    }

    public StandInDrawingSheets Sheets { get; }
    DrawingSheets DrawingDocument.Sheets => Sheets;
}

public class StandInDrawingSheets : StandInCollection<DrawingSheet>, DrawingSheets
{
    public StandInDrawingSheets(StandInDrawingDocument owner) : base(owner, "Sheets") { }

    /// <summary>The sheet last activated, else the first.</summary>
    public DrawingSheet ActiveSheet => Active ?? List.FirstOrDefault();

    public DrawingSheet Active { get; set; }

    public DrawingSheet Add(string iName) => Append(new StandInDrawingSheet { Name = iName });
}

public class StandInMaterialDocument : StandInDocument, MaterialDocument
{
    public StandInMaterialDocument(string name) : base(name + ".CATMaterial") => Families = new StandInMaterialFamilies(this);

    public StandInMaterialFamilies Families { get; }
    MaterialFamilies MaterialDocument.Families => Families;
}
