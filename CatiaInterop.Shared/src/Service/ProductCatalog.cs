namespace CatiaInterop.Shared.Service;

using System.IO;
using ProductStructureTypeLib;

/// <summary>How a component library folder is laid out.</summary>
public enum FolderType
{
    /// <summary>One model file per specification: &lt;root&gt;\&lt;specification&gt;&lt;rule&gt;&lt;suffix&gt;.</summary>
    Legacy
}

/// <summary>Names of the components placed on a bolt (nut, washer, shim).</summary>
public static class Str
{
    public const string NutConstrainName = "Nut";
    public const string WasherConstrainName = "Washer";
    public const string ShimConstrainName = "Shim";
}

public static class ProductCatalogEx
{
    /// <summary>The component library seen from the product the components are inserted into.</summary>
    public static ProductCatalog UseCatalog(this Product product) => new(product);
}

public class ProductCatalog(Product product)
{
    public Product Product { get; } = product;

    public ProductCatalogClass FindClass(FolderType folderType, string productType) => new(folderType, productType);
}

/// <summary>One kind of component (e.g. "Nut") of the library.</summary>
public class ProductCatalogClass(FolderType folderType, string productType)
{
    public FolderType FolderType { get; } = folderType;
    public string ProductType { get; } = productType;

    /// <summary>Inserts the model &lt;rootPath&gt;\&lt;specification&gt;&lt;rule&gt;&lt;suffix&gt; under the target; returns the new instance.</summary>
    public Product GetComponent(Product target, string rootPath, string specification, string rule, string suffix) =>
        target.Products.AddExternalComponent(target.Application.Documents.Read(Path.Combine(rootPath, specification + rule + suffix)));
}
