using BomTitles;
using CatiaAider.Modules.ToExcelModule.Models;
using CatiaAider.Modules.ToExcelModule.Services.Excel;
using CatiaInterop.Shared.Helpers;
using DocumentExport;
using EmptyExports;
using INFITF;
using KnowledgewareTypeLib;
using PlainExports;
using ProductStructureTypeLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Xaml.Models;
using System.Windows.Xaml.Models.Demo;
using WorkbookExports;

namespace CatiaAider.Modules.ToExcelModule.Services;

/// <summary>
/// The BOM: the product tree read from CATIA into ProductInfoExcelDTO nodes, the preview sheets built from it,
/// the rows handed to a writer, and the user properties written back to CATIA or imported from a BOM file.
/// </summary>
public static class BomService
{
    public const string LayerTitle = "层级", PartNumberTitle = "零件号", ParentTitle = "父零件号", QuantityTitle = "数量", MaterialTitle = "材料";

    /// <summary>The writers a user can pick, by the name of their kind.</summary>
    public static readonly List<string> WriterKinds = ["Plain", "Workbook", "Empty"];

    /// <summary>The root product of the active part or product document.</summary>
    public static ProductInfoExcelDTO ReadActiveDocument(Application app) =>
        ReadTree(app?.ActiveDocument?.Product ?? throw new InvalidOperationException("CATIA中没有打开的零件或装配文档"));

    /// <summary>
    /// The product and everything below it. A node's Count (and Quantity) is how many of its siblings, itself
    /// included, share its part number; its properties are the user properties of its reference product, one list
    /// for all nodes of a part number (as they are one reference in CATIA).
    /// </summary>
    public static ProductInfoExcelDTO ReadTree(Product product, ProductInfoExcelDTO parent = null, Dictionary<string, ObservableCollection<PropertyKeyValue>> shared = null)
    {
        shared ??= new();
        var node = new ProductInfoExcelDTO
        {
            Product = product,
            PartNumber = product.PartNumber,
            InstanceName = product.Name,
            ParentPartNumber = parent?.PartNumber,
            ParentProductInfo = parent,
            LayerIndex = parent == null ? 0 : parent.LayerIndex + 1,
            DocPath = (product.ReferenceProduct.Parent as Document)?.FullName,
        };
        if (shared.TryGetValue(product.PartNumber, out var known)) node.PropertyKeyValues = known;
        else
        {
            node.PropertyKeyValues = shared[product.PartNumber] = [];
            var properties = product.ReferenceProduct.UserRefProperties;
            for (int i = 1; i <= properties.Count; i++)
                node.AddProperty(ShortName(properties.Item(i).Name), properties.Item(i).ValueAsString());
        }
        for (int i = 1; i <= product.Products.Count; i++)
            node.ProductInfoDTOs.Add(ReadTree(product.Products.Item(i), node, shared));
        foreach (var child in node.ProductInfoDTOs)
        {
            child.Count = node.ProductInfoDTOs.Count(c => c.PartNumber == child.PartNumber);
            child.Quantity = child.Count.ToString();
        }
        return node;
    }

    public static IEnumerable<ProductInfoExcelDTO> Flatten(ProductInfoExcelDTO node) =>
        new[] { node }.Concat(node.ProductInfoDTOs.SelectMany(Flatten));

    /// <summary>
    /// Two sheets: "BOM", each part number once under each parent with its quantity there, down to maxLayer and not
    /// below a node whose IsExportSub is off; and "汇总", each part number once with how often it occurs in the whole
    /// tree. The columns are those the title config selects.
    /// </summary>
    public static List<BomPreviewSheet> BuildSheets(ProductInfoExcelDTO root, string titleConfig, int maxLayer = int.MaxValue)
    {
        var bom = new List<Dictionary<string, object>>();
        AddRows(root, bom, maxLayer);

        var nodes = Flatten(root).Skip(1).ToList();
        var groups = new Dictionary<string, List<int>>();
        for (int i = 0; i < nodes.Count; i++) BomTitleUtils.AddIndexToGroup(groups, nodes[i].PartNumber ?? "", i);
        var summary = groups.Values.Select(indexes =>
        {
            var row = Row(nodes[indexes[0]], indexes.Count);
            row.Remove(LayerTitle);
            row.Remove(ParentTitle);
            return row;
        }).ToList();

        var config = BomTitleUtils.ParseTitleConfig(titleConfig);
        return [ToSheet("BOM", bom, config), ToSheet("汇总", summary, config)];
    }

    private static void AddRows(ProductInfoExcelDTO node, List<Dictionary<string, object>> rows, int maxLayer)
    {
        if (!node.IsExportSub) return;
        var listed = new HashSet<string>();
        foreach (var child in node.ProductInfoDTOs)
        {
            if (child.LayerIndex > maxLayer || !listed.Add(child.PartNumber ?? "")) continue;
            rows.Add(Row(child, child.Count));
            AddRows(child, rows, maxLayer);
        }
    }

    private static Dictionary<string, object> Row(ProductInfoExcelDTO node, int quantity)
    {
        var row = new Dictionary<string, object>
        {
            [LayerTitle] = node.LayerIndex,
            [PartNumberTitle] = node.PartNumber,
            [ParentTitle] = node.ParentPartNumber,
            [QuantityTitle] = quantity,
            [MaterialTitle] = node.Material,
            [ExcelProperty.DrawingColumnKey] = !string.IsNullOrEmpty(node.DocPath) && File.Exists(Path.ChangeExtension(node.DocPath, ".CATDrawing")),
        };
        foreach (var property in node.PropertyKeyValues ?? []) row.TryAdd(property.Key, property.Value);
        return row;
    }

    private static BomPreviewSheet ToSheet(string name, List<Dictionary<string, object>> rows, Dictionary<string, string> config)
    {
        var columns = BomTitleUtils.SelectColumnTitles(config, rows.SelectMany(r => r.Keys).Distinct());
        return new BomPreviewSheet
        {
            Name = name,
            Columns = columns,
            Rows = rows.Select(r => new BomPreviewRow(columns.Select(c => r.GetValueOrDefault(c)).ToList())).ToList(),
        };
    }

    /// <summary>The sheets as the writers take them: per sheet, each row as column title → value.</summary>
    internal static List<Tuple<string, List<Dictionary<string, object>>>> ToEntries(IEnumerable<BomPreviewSheet> sheets) =>
        sheets.Select(s => Tuple.Create(s.Name, s.Rows.Select(r => s.Columns.Select((c, i) => (c, r.Values[i])).ToDictionary(p => p.c, p => p.Item2)).ToList())).ToList();

    internal static IDocumentWriter CreateWriter(string kind, string fileName, List<Tuple<string, List<Dictionary<string, object>>>> entries) => kind switch
    {
        "Workbook" => new WorkbookExporter(fileName, entries),
        "Empty" => new EmptySheetExporter(fileName, entries),
        _ => new PlainSheetExporter(fileName, entries),
    };

    /// <summary>The sheet as the preview grid takes it: a column per title, in the same order.</summary>
    public static DataTable ToTable(BomPreviewSheet sheet)
    {
        var table = new DataTable(sheet.Name);
        foreach (var column in sheet.Columns) table.Columns.Add(column, typeof(object));
        foreach (var row in sheet.Rows) table.Rows.Add(row.Values.Select(v => v ?? DBNull.Value).ToArray());
        return table;
    }

    /// <summary>
    /// Gives each node whose part number a BOM row names the row's other cells as properties; the BOM's own columns,
    /// the ignored ones (separated by ',', ';' or line breaks) and empty cells are skipped. Returns how many nodes got some.
    /// </summary>
    public static int ImportProperties(IEnumerable<IDictionary<string, object>> rows, IEnumerable<ProductInfoExcelDTO> roots, string ignoredColumns)
    {
        var ignored = (ignoredColumns ?? "").Split(new[] { ',', ';', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToHashSet();
        ignored.UnionWith([LayerTitle, PartNumberTitle, ParentTitle, QuantityTitle, MaterialTitle, ExcelProperty.DrawingColumnKey]);
        var nodes = roots.SelectMany(Flatten).ToLookup(n => n.PartNumber);
        var changed = new HashSet<ProductInfoExcelDTO>();
        foreach (var row in rows)
        {
            if (!row.TryGetValue(PartNumberTitle, out var partNumber) || partNumber == null) continue;
            foreach (var node in nodes[partNumber.ToString()])
                foreach (var (key, value) in row)
                    if (!ignored.Contains(key) && !string.IsNullOrEmpty(value?.ToString()))
                    {
                        node.AddProperty(key, value.ToString());
                        changed.Add(node);
                    }
        }
        return changed.Count;
    }

    /// <summary>
    /// Makes the reference product's user properties those of the node: the ones it lacks are created, the others
    /// take the node's values, and those the node no longer has are removed.
    /// </summary>
    public static void WriteProperties(ProductInfoExcelDTO node)
    {
        var parameters = node.Product.ReferenceProduct.UserRefProperties;
        var keys = (node.PropertyKeyValues ?? []).Select(p => p.Key).ToHashSet();
        for (int i = parameters.Count; i >= 1; i--)
            if (!keys.Contains(ShortName(parameters.Item(i).Name))) parameters.Remove(i);
        foreach (var property in node.PropertyKeyValues ?? [])
        {
            Parameter existing = null;
            for (int i = 1; i <= parameters.Count && existing == null; i++)
                if (ShortName(parameters.Item(i).Name) == property.Key) existing = parameters.Item(i);
            if (existing == null) parameters.CreateString(property.Key, property.Value ?? "");
            else existing.ValuateFromString(property.Value ?? "");
        }
    }

    /// <summary>CATIA names a user property by its path, e.g. "Part1\Colour"; the last part is its own name.</summary>
    private static string ShortName(string name) => name.Substring(name.LastIndexOf('\\') + 1);
}
