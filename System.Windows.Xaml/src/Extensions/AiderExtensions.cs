using System.IO;
using System.Threading.Tasks;
using System.Windows.Xaml.Models;
using System.Windows.Xaml.Models.Demo;
using MECMOD;
using ProductStructureTypeLib;

namespace INFITF.AiderExtensions;

/// <summary>The project's own document helpers (not CATIA members).</summary>
public static class AiderExtensions
{
    /// <summary>
    /// The product tree of a product document: its root product with every child below it. Other documents
    /// (parts, drawings) give no tree.
    /// </summary>
    public static Task<ProductInfoBase[]> PackageExtGetTreeItems(this Document document) =>
        Task.FromResult(document is ProductDocument productDocument
            ? new[] { PackageExtGetTreeItem(productDocument.Product) }
            : Array.Empty<ProductInfoBase>());

    /// <summary>
    /// The product and everything below it. A node's Count is how many of its siblings, itself included, share
    /// its part number; its properties are the user properties of its reference product.
    /// </summary>
    public static ProductInfoBase PackageExtGetTreeItem(this Product product, ProductInfoBase parent = null)
    {
        var document = product.ReferenceProduct.Parent as Document;
        var info = new ProductInfoBase
        {
            Product = product,
            PartNumber = product.PartNumber,
            InstanceName = product.Name,
            Doc = document,
            DocPath = document?.FullName,
            FullName = document?.FullName,
            FileName = document?.Name,
            FileNameWithoutExtension = Path.GetFileNameWithoutExtension(document?.Name),
            ExtensionName = Path.GetExtension(document?.Name),
            DocType = document switch
            {
                ProductDocument => ProductInfoBase.DocTypes.ProductDocument,
                PartDocument => ProductInfoBase.DocTypes.PartDocument,
                _ => ProductInfoBase.DocTypes.ComponentOrCgr,
            },
            ParentProduct = parent?.Product,
            ParentPartNumber = parent?.PartNumber,
            ParentDocPath = parent?.DocPath,
            LayerIndex = parent == null ? 0 : parent.LayerIndex + 1,
            IsHaveSubProduct = product.Products.Count > 0,
            Count = 1,
            PropertyKeyValues = new List<PropertyKeyValue>(),
        };
        var properties = product.ReferenceProduct.UserRefProperties;
        for (int i = 1; i <= properties.Count; i++)
        {
            var name = properties.Item(i).Name;
            info.PropertyKeyValues.Add(new PropertyKeyValue(name.Substring(name.LastIndexOf('\\') + 1), properties.Item(i).ValueAsString()));
        }
        info.PropertyCount = info.PropertyKeyValues.Count;
        parent?.Add(info);
        for (int i = 1; i <= product.Products.Count; i++) PackageExtGetTreeItem(product.Products.Item(i), info);
        foreach (var child in info.Children) child.Count = info.Children.Count(c => c.PartNumber == child.PartNumber);
        return info;
    }
}
