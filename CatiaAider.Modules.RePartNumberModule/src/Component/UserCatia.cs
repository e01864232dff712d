using System.Collections.Generic;
using System.IO;
using System.Linq;
using CatiaAider.General.ExtensionClass;
using CatiaAider.Modules.RePartNumberModule.Exceptions;
using CatiaInterop.Shared;
using CatiaInterop.Shared.Helpers;
using INFITF;
using MECMOD;
using ProductStructureTypeLib;

namespace CatiaAider.Component;

/// <summary>Operations on the connected CATIA session, grouped as the tools call them.</summary>
public static class UserCatia
{
    private static Application App => CatiaApp.Application;

    /// <summary>The products picked in the active document, in the order picked.</summary>
    private static List<Product> SelectedProducts() => App.ActiveDocument.Selection.Elements1.OfType<Product>().ToList();

    public static class CommonProcess
    {
        /// <summary>Hides the product in the active document's display.</summary>
        public static void HiddenFather(Product product)
        {
            var selection = App.ActiveDocument.Selection;
            selection.Clear();
            selection.Add(product);
            selection.VisProperties.SetShow(CatVisPropertyShow.catVisPropertyNoShowAttr);
            selection.Clear();
        }
    }

    public static class SelectionControl
    {
        /// <summary>
        /// Gives each picked product the part number of its parent (byFather) or its own, less the last
        /// <paramref name="charsToRemove"/> characters, plus the suffix. Answers the mode it ran in, "0" by
        /// parent and "1" by own number, or null when nothing was picked.
        /// </summary>
        public static string RePartNumberByFather(string charsToRemove, string suffix, bool byFather)
        {
            var products = SelectedProducts();
            if (products.Count == 0) return null;
            int.TryParse(charsToRemove, out var count);
            foreach (var product in products)
            {
                string basis = byFather ? ((Product)product.Parent.Parent).PartNumber : product.PartNumber;
                product.PartNumber = basis[..System.Math.Max(0, basis.Length - System.Math.Max(0, count))] + suffix;
            }
            return byFather ? "0" : "1";
        }
    }

    public static class PartControl
    {
        /// <summary>
        /// Updates the parts of the active document, so that parts made by symmetry follow their sources,
        /// then the products over them.
        /// </summary>
        public static void UpdateSymmetry()
        {
            switch (App.ActiveDocument)
            {
                case PartDocument partDocument:
                    partDocument.Part.Update();
                    break;
                case ProductDocument productDocument:
                    Update(productDocument.Product);
                    break;
            }

            static void Update(Product product)
            {
                for (var i = 1; i <= product.Products.Count; i++) Update(product.Products.Item(i));
                if (product.ParentDocument is PartDocument partDocument) partDocument.Part.Update();
                product.Update();
            }
        }
    }
}

/// <summary>Replaces a product of an assembly by another product document.</summary>
public class CatAssembly
{
    /// <summary>
    /// Saves the new document as the target file, then puts an instance of it where the old product
    /// sits (same parent, name and position) and takes the old one out.
    /// </summary>
    public void ReplaceAssemblyDoc(Product oldProduct, string targetFileName, Document newDocument)
    {
        if (newDocument is null) throw new ReferenceLostException($"{oldProduct.PartNumber}的新文档不存在");
        if (File.Exists(targetFileName)) throw new AlreadyExistsException($"文件{targetFileName}已存在");
        newDocument.SaveAs(targetFileName);
        oldProduct.ReplaceWith(newDocument);
    }

    /// <summary>As ReplaceAssemblyDoc, then saves the assembly document that holds the old product.</summary>
    public void GetAssemblyDocAndReplace(Product oldProduct, string targetFileName, Document newDocument, Application application)
    {
        var assembly = ((Product)((Products)oldProduct.Parent).Parent).ParentDocument ?? application.ActiveDocument;
        ReplaceAssemblyDoc(oldProduct, targetFileName, newDocument);
        assembly.Save();
    }
}
