using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Shell;
using System.Windows.Xaml.Models.Demo;
using System.Windows.Xaml.ProgramConfig;
using CatiaAider.General.ExtensionClass;
using CatiaAider.Modules.RePartNumberModule.Models;
using CatiaInterop.Shared;
using CatiaInterop.Shared.Helpers;
using CatiaInterop.Shared.Interfaces;
using INFITF;
using MECMOD;
using ProductStructureTypeLib;

namespace CatiaAider.Modules.RePartNumberModule.Services;

/// <summary>Reads the assembly tree for renumbering and saves the renumbered documents.</summary>
public static class EffectiveResourcesService
{
    public static void LightExecuteCATIAAfterCommand(Application app, string command) => app.StartCommandEx(command);

    /// <summary>
    /// The folder with full-width characters turned to their half-width forms, ending in a separator,
    /// so a name can be appended to it.
    /// </summary>
    public static string Str2DBCInWindowsFolder(string folder)
    {
        var text = new string(folder.Select(c => c == '\u3000' ? ' ' : c is >= '\uFF01' and <= '\uFF5E' ? (char)(c - 0xFEE0) : c).ToArray());
        return text.EndsWith(Path.DirectorySeparatorChar) ? text : text + Path.DirectorySeparatorChar;
    }

    /// <summary>Creates the folder when it is missing and gives it back.</summary>
    public static string CreateNewFolder(string folder)
    {
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>
    /// Saves the node's document (the given one when the node has no product of its own) as the path
    /// plus its own extension, its root product carrying the new part number.
    /// </summary>
    public static void SaveAsCATPartAndCATProduct(Document document, string path, ProductInfoRePartNumberDTO productInfo, string newPartNumber)
    {
        Document own = productInfo.Product?.ParentDocument ?? document;
        Product root = own.Product;
        if (root.PartNumber != newPartNumber) root.PartNumber = newPartNumber;
        own.SaveAs(path + Path.GetExtension(own.Name));
        productInfo.IsFileSaved = true;
    }

    /// <summary>
    /// Fills the node from the product and adds a node for each product below it, depth first. Each new
    /// node goes to both callbacks; a reference met again is listed on the node that met it first.
    /// </summary>
    public static void GetAllChildProducts(Product product, ProductInfoRePartNumberDTO productInfo,
        Action<ProductInfoItem> onMfgTemplate, Action<ProductInfoItem> onOptional)
    {
        productInfo.Product ??= product;
        productInfo.PartNumber ??= product.PartNumber;
        var firstByReference = new Dictionary<string, ProductInfoRePartNumberDTO>();
        Read(product, productInfo);

        void Read(Product parent, ProductInfoRePartNumberDTO parentInfo)
        {
            for (var i = 1; i <= parent.Products.Count; i++)
            {
                Product child = parent.Products.Item(i);
                var childInfo = new ProductInfoRePartNumberDTO
                {
                    ProductInfoInstancePath = $"{parentInfo.ProductInfoInstancePath}/{child.Name}",
                    ReferenceProduct = child.ParentDocument?.FullName,
                    IsEffectiveRePartNumber = true,
                    CommercialName = child.GetProductCommercialName(),
                    DraftingInfo = child.GetProductDraftInfo(),
                    PartNumber = child.PartNumber,
                    Product = child
                };
                parentInfo.Add(childInfo);
                if (childInfo.ReferenceProduct is not null)
                {
                    if (firstByReference.TryGetValue(childInfo.ReferenceProduct, out var first)) first.ElseProductInfoInstancePaths.Add(childInfo);
                    else firstByReference[childInfo.ReferenceProduct] = childInfo;
                }

                var item = new ProductInfoItem(childInfo, new ProductInfoCatia(child.PartNumber, child.Definition, child.Nomenclature));
                onMfgTemplate(item);
                onOptional(item);
                Read(child, childInfo);
            }
        }
    }

    /// <summary>
    /// Part numbers of the products below the root of the open document of that name (without
    /// extension), one level or all levels down.
    /// </summary>
    public static List<string> GetAllPrdChildNames(string fileName, bool allLevels)
    {
        var names = new List<string>();
        var documents = CatiaApp.Application?.Documents;
        if (documents is null) return names;
        foreach (Document document in documents)
        {
            if (Path.GetFileNameWithoutExtension(document.Name) == fileName && document.Product is { } root) Collect(root);
        }
        return names;

        void Collect(Product product)
        {
            for (var i = 1; i <= product.Products.Count; i++)
            {
                names.Add(product.Products.Item(i).PartNumber);
                if (allLevels) Collect(product.Products.Item(i));
            }
        }
    }

    /// <summary>
    /// The first node, depth first, whose document is named fileName and whose children carry exactly
    /// the given part numbers; null when there is none.
    /// </summary>
    public static ProductInfoRePartNumberDTO GetCorrespondingRefProduct(ProductInfoRePartNumberDTO root, string fileName, List<string> childNames)
    {
        if (root.ReferenceProduct is not null && Path.GetFileNameWithoutExtension(root.ReferenceProduct) == fileName
            && root.Children.OfType<ProductInfoRePartNumberDTO>().Select(c => c.PartNumber).OrderBy(n => n).SequenceEqual(childNames.OrderBy(n => n)))
            return root;
        return root.Children.OfType<ProductInfoRePartNumberDTO>().Select(c => GetCorrespondingRefProduct(c, fileName, childNames)).FirstOrDefault(c => c is not null);
    }
}

/// <summary>Writes the part numbers of a renumbered tree to CATIA.</summary>
public class PartNumberCreator(ObservableCollection<ProductInfoRePartNumberDTO> productInfos)
{
    /// <summary>Every node took a new number: all their documents are to be saved again.</summary>
    public void SetNewPartNumber() => Write(true);

    /// <summary>Only the nodes whose number changed are to be saved again.</summary>
    public void SetRePartNumber() => Write(false);

    /// <summary>
    /// Gives each effective node's product the node's part number. A product that refuses it keeps its
    /// number and the node carries the error.
    /// </summary>
    private void Write(bool allNew)
    {
        foreach (var node in productInfos.SelectMany(Nodes))
        {
            if (!node.IsEffectiveRePartNumber || node.Product is null || string.IsNullOrEmpty(node.PartNumber)) continue;
            try
            {
                bool changed = node.Product.PartNumber != node.PartNumber;
                if (changed) node.Product.PartNumber = node.PartNumber;
                if (allNew || changed) node.IsFileSaved = false;
                node.Error = null;
            }
            catch (Exception e)
            {
                node.Error = e.Message;
            }
        }
    }

    /// <summary>The node and those below it, depth first.</summary>
    public static IEnumerable<ProductInfoRePartNumberDTO> Nodes(ProductInfoRePartNumberDTO node) =>
        new[] { node }.Concat(node.Children.OfType<ProductInfoRePartNumberDTO>().SelectMany(Nodes));
}

/// <summary>The renumbering settings, kept by the program's settings under "tab.region.key".</summary>
public class TagSettingService(IAppConfig appConfig)
{
    public object this[TabName tab, RegionName region, string key]
    {
        get
        {
            lock (appConfig) return appConfig.GetValue($"{tab}.{region}.{key}");
        }
        set
        {
            lock (appConfig) appConfig.SetValue(value ?? string.Empty, $"{tab}.{region}.{key}");
        }
    }
}

/// <summary>Messages to the user; the box opens without holding up the caller.</summary>
public class UiService
{
    public Task ShowMessageAsync(string message, string title) => Task.Run(() => MsgWrapper.Show(message, title));
}

/// <summary>The program's taskbar button progress.</summary>
public class TaskBarAvalonService
{
    public TaskbarItemProgressState ProgressState
    {
        get => System.Windows.Application.Current?.MainWindow?.TaskbarItemInfo?.ProgressState ?? TaskbarItemProgressState.None;
        set
        {
            if (System.Windows.Application.Current?.MainWindow is { } window)
                (window.TaskbarItemInfo ??= new TaskbarItemInfo()).ProgressState = value;
        }
    }
}

/// <summary>The product being worked on in CATIA.</summary>
public static class CatiaUtilities
{
    /// <summary>The root product of the active product document; null when none is active.</summary>
    public static Product CatProduct => (CatiaApp.Application?.ActiveDocument as ProductDocument)?.Product;
}

/// <summary>Document, product and session members the renumbering calls that CATIA names otherwise.</summary>
public static class RePartNumberCatiaExtensions
{
    extension(Document document)
    {
        public CatDocumentType DocumentType => document switch
        {
            ProductDocument => CatDocumentType.catProduct,
            PartDocument => CatDocumentType.catPart,
            _ => CatDocumentType.catOther
        };

        /// <summary>A product document whose products one level down are all parts is a unit.</summary>
        public ProductType GetProductDocumentType()
        {
            if (document is not ProductDocument productDocument) return ProductType.Part;
            var products = productDocument.Product.Products;
            return products.Count > 0 && Enumerable.Range(1, products.Count).All(i => products.Item(i).ParentDocument is PartDocument)
                ? ProductType.Unit
                : ProductType.Assembly;
        }
    }

    extension(Product product)
    {
        /// <summary>The user property "CommercialName" of the reference; empty when it has none.</summary>
        public string GetProductCommercialName() => UserProperty(product, "CommercialName");

        /// <summary>The user property "DraftingInfo" of the reference; empty when it has none.</summary>
        public string GetProductDraftInfo() => UserProperty(product, "DraftingInfo");
    }

    private static string UserProperty(Product product, string name)
    {
        var properties = product.ReferenceProduct.UserRefProperties;
        for (var i = 1; i <= properties.Count; i++)
        {
            var property = properties.Item(i);
            if (property.Name == name || property.Name.EndsWith("\\" + name)) return property.ValueAsString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Prepares CATIA for renumbering: the active document's root product takes the description and
    /// the source when they are set. Fails when no part or product document is active.
    /// </summary>
    public static Task InitPNConfigAsync(this Application app, string description, bool setDescription, string source, bool setSource, string initialWeight)
    {
        try
        {
            Product root = app.ActiveDocument?.Product ?? throw new InvalidOperationException("没有打开的零件或部件。");
            if (setDescription) root.DescriptionRef = description;
            if (setSource) root.Source = Enum.TryParse(source, true, out CatProductSource value) ? value : CatProductSource.catProductSourceUnknown;
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            return Task.FromException(e);
        }
    }

    /// <summary>The connected CATIA, connecting first when nothing is connected yet.</summary>
    public static Application GetCATIA(this ICatia catia) => catia.App ?? (catia.GetApp() ? catia.App : null);

    /// <summary>Each item as a JSON line.</summary>
    public static IEnumerable<string> FromProductInfoCatiaToList(this IEnumerable<ProductInfoCatia> items) =>
        items.Select(item => JsonSerializer.Serialize(item));
}
