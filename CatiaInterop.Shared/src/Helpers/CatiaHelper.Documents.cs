// The project's own CATIA helper (not a CATIA type): the documents of the connected CATIA and the user's pick.
namespace MECMOD;

using CatiaInterop.Shared;
using CatiaInterop.Shared.Helpers;
using INFITF;
using ProductStructureTypeLib;

public static partial class CatiaHelper
{
    /// <summary>The document active in the connected CATIA; null without one.</summary>
    public static Document ActiveDocument => CatiaApp.Application?.ActiveDocument;

    public static Documents Documents => CatiaApp.Application?.Documents;

    /// <summary>Asks the user to pick in the active document.</summary>
    public static CatiaWorker Worker { get; } = new();
}

/// <summary>Interactive picks in the active document.</summary>
public class CatiaWorker
{
    /// <summary>
    /// Lets the user pick an element of the kind; returns the picked document's full name (for a product, the
    /// document that holds it), or null when the user cancels.
    /// </summary>
    public string ReturnName(ref PickType pickType)
    {
        var selection = CatiaHelper.ActiveDocument?.Selection;
        if (selection is null) return null;
        var filter = new object[] { pickType == PickType.Document ? "Product" : pickType.ToString() };
        if (selection.SelectElement2(filter, "请选择产品", true) != "Normal" || selection.Count == 0) return null;
        var picked = selection.Item(1).Value;
        return ((picked as Product)?.ReferenceProduct.Parent as Document)?.FullName ?? picked?.Name;
    }
}
