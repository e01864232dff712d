using System;
using System.Runtime.CompilerServices;
using CatiaAider.General.ExtensionClass;
using Prism.Mvvm;
using ProductStructureTypeLib;

namespace CatiaAider.Modules.RePartNumberModule.Models;

public class ReSortModel : IDisposable
{
    /// <summary>An instance of the assembly tree at its depth below the root (children of the root are 1).</summary>
    public ReSortModel(Product product, int buildLevel)
    {
        Product = product;
        BuildLevel = buildLevel;
        Content = product.PartNumber;
        HiddenContent = product.Name;
    }

    public Product Product { get; private set; }

    public int BuildLevel { get; set; }

    /// <summary>With MouldingUpper, the key models are grouped by before sorting.</summary>
    public string ArrangeGroup { get; set; }

    public string MouldingUpper { get; set; }

    /// <summary>
    /// Moves the instance to the end of its parent's children: it is taken out and put back, same
    /// name and position. A component (no file of its own) cannot be put back and stays where it is.
    /// </summary>
    public void MoveToEndOfParent()
    {
        if (Product?.ParentDocument is not { } document) return;
        Product = Product.ReplaceWith(document);
    }

    /// <summary>Lets go of the CATIA product.</summary>
    public void Dispose() => Product = null;

    /// <summary>
    /// MemberwiseClone copies every field; all are strings or ints, so the copy shares nothing
    /// mutable.
    /// </summary>
    public object Clone()
    {
        return MemberwiseClone();
    }

    public string Content
    {
        get;
        set;
    }

    public string HiddenContent
    {
        get;
        set;
    }

    public int InitialRowNumber
    {
        get;
        set;
    }

    public int TargetRowNumber
    {
        get;
        set;
    }
}
