// The project's own CATIA helper (not a CATIA type): the drawings of the active product and the frames of a view.
namespace MECMOD;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using CatiaInterop.Shared.Helpers;
using DRAFTINGITF;
using INFITF;
using ProductStructureTypeLib;

public static partial class CatiaHelper
{
    /// <summary>
    /// The drawing file beside each document of the active product or part (same folder and name, ".CATDrawing"),
    /// the root's first, each once; whether the file exists is the caller's to check.
    /// </summary>
    public static IEnumerable<string> GetActiveProductFiles()
    {
        var root = ActiveDocument?.Product;
        if (root == null) return [];
        var files = new List<string>();
        Collect(root, files);
        return files.Distinct().ToList();
    }

    private static void Collect(Product product, List<string> files)
    {
        if (product.ReferenceProduct.Parent is Document document && !string.IsNullOrEmpty(Path.GetDirectoryName(document.FullName)))
            files.Add(Path.ChangeExtension(document.FullName, ".CATDrawing"));
        for (var i = 1; i <= product.Products.Count; i++) Collect(product.Products.Item(i), files);
    }

    /// <summary>The names of the 2D components (frames, title blocks) placed in the view.</summary>
    public static IEnumerable<string> GetDrawingFramePath(DrawingView view)
    {
        var names = new List<string>();
        for (var i = 1; i <= view.Components.Count; i++) names.Add(view.Components.Item(i).Name);
        return names;
    }
}
