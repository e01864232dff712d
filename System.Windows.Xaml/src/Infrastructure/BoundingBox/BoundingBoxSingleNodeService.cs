/*
 * Computes a bounding box for the product selected in CATIA. When MbbReserver already holds a
 * record for the selection's product list, it uses that record; otherwise it measures the box and
 * stores the result. ComputeBoundingBox builds a temporary geometrical set in the root part,
 * creates a measured box and an axis-aligned box from it, and reads their ranges. It then asks
 * MbbReserver for cached or freshly read center values, which on a miss the native mesh service
 * may refine before they are saved. Cleanup of the temporary geometry runs in a finally block
 * whatever the outcome.
 */
using System.Collections.Generic;
using System.Linq;
using CatiaInterop.Shared.Interfaces;
using CatiaInterop.Shared.Models;
using INFITF;
using Prism.Events;

namespace System.Windows.Xaml.Infrastructure.BoundingBox;

/// <summary>
/// 单节点包围盒计算服务 - 用享元查询 .mbb，不可用则算一次并写入 .mbb
/// </summary>
public static partial class BoundingBoxSingleNodeService
{
    /// <summary>
    /// 获取选中节点的包围盒计算信息
    /// 享元查询 .mbb：有则用享元值并更新 Reserved，无则算一次并写入 .mbb
    /// </summary>
    public static BoundingBoxSingleResult? GetBoundingBoxForSelectedNode(IEventAggregator? eventAggregator = null)
    {
        // Both lookups sit outside the try, so a missing CATIA connection or an empty selection
        // throws to the caller instead of returning null.
        var catApp = GetCatiaApplication();
        var product = GetSelectedProduct(catApp, eventAggregator);

        try
        {
            return ComputeBoundingBox(catApp, product);
        }
        catch (Exception ex)
        {
            // Any failure during the computation is shown on the status bar and turned into a null
            // result.
            catApp.StatusBar = $"计算包围盒失败: {ex.Message}";
            return null;
        }
    }

    // ── private helpers ────────────────────────────────────────────────────

    private static INFITF.Application GetCatiaApplication()
    {
        var app = CatiaRuntime.Application;
        // A null from CatiaRuntime.Application becomes an exception, not a null return.
        return app ?? throw new Exception("无法连接到 CATIA");
    }

    private static ProductStructureTypeLib.Product GetSelectedProduct(
        INFITF.Application catApp,
        IEventAggregator? eventAggregator)
    {
        var product = CatiaSelectionUI.GetSingleSelectedProduct(eventAggregator);
        if (product != null) return product;
        throw new InvalidOperationException("请先选择一个部件");
    }

    private static BoundingBoxSingleResult? ComputeBoundingBox(INFITF.Application catApp, ProductStructureTypeLib.Product product)
    {
        // With no active document, null is returned before any geometry is created.
        if (catApp.ActiveDocument is not INFITF.Document currentDoc)
            return null;

        // Deconstructs the SelectionKey positionally: the viewer's root document, the product
        // treated as root, and the product list used as the cache key.
        var (rootDoc, rootProduct, idList) = ResolveSelectionKey(catApp, product, currentDoc);
        var originalRootPart = rootProduct.ReferenceProduct.Parent as MECMOD.Part;

        // CleanupTemporaryGeometry later finds this set by the same name, so the two strings must
        // stay equal.
        var bboxGeomSet = rootDoc.Part.HybridBodies.Add();
        bboxGeomSet.Name = "BranetoBoundingBoxTemp";

        var selection = rootDoc.Selection;

        try
        {
            ShowProduct(rootProduct, selection);

            catApp.StatusBar = "正在构建包围盒：几何元素";
            // The measurement object comes from the current selection, which ShowProduct just
            // reduced to the root product; accuracy is set before the box is created.
            var createBB = (KnowledgewareTypeLib.BoundingBox)selection.FindObject("CATIAMeasurementCreateBoundingBox");
            createBB.ComputationAccuracy = 0.1;
            var bboxResult = (MECMOD.Reference)createBB.CreateBoundingBoxReturn(0);
            var hybridShapeBoundingBox = (HybridShapeTypeLib.HybridShapeBoundingBox)bboxResult.Value;
            bboxGeomSet.AppendHybridShape(hybridShapeBoundingBox);

            catApp.StatusBar = "正在构建包围盒：最小包围盒";
            var aABB = rootDoc.Part.HybridShapeFactory
                .AddNewAABB2FromGSMBoundingBox(hybridShapeBoundingBox, 0);
            bboxGeomSet.AppendHybridShape(aABB);

            catApp.StatusBar = "正在更新模型...";
            rootDoc.Part.Update();
            catApp.StatusBar = "包围盒已生成到装配体顶层部件下的 BranetoBoundingBoxTemp 集合中";

            catApp.StatusBar = "正在读取包围盒信息：AABB";

            // Half extents are half of each range: an x range of -10 to 30 gives halfDx = 40 / 2 =
            // 20.
            var referenceDimensionsBox = aABB.GetReferenceDimensionsBox();
            referenceDimensionsBox.SetPoints(bboxResult);
            var xRange = referenceDimensionsBox.RangeAbscissa;
            var halfDx = (xRange.Max - xRange.Min) / 2.0;
            var yRange = referenceDimensionsBox.RangeOrdinates;
            var halfDy = (yRange.Max - yRange.Min) / 2.0;
            var zRange = referenceDimensionsBox.RangeApplicate;
            var halfDz = (zRange.Max - zRange.Min) / 2.0;
            catApp.StatusBar = $"x: {xRange.Min:F3}~{xRange.Max:F3}; y: {yRange.Min:F3}~{yRange.Max:F3}; z: {zRange.Min:F3}~{zRange.Max:F3}";

            // The product list is the key. On a hit, the first callback only reports the
            // reservation count and returns true; on a miss, the second reads metrics from the
            // axis-aligned box and returns the center value.
            var (isCached, centerMeta) = MbbReserver.Default.TryGetCachedOrCompute(
                idList,
                cachedMbb =>
                {
                    catApp.StatusBar = $"mbb Reserved+1:{cachedMbb.Reserved}: center{cachedMbb.Center}, 各轴最大跨距{cachedMbb.HalfExtents}";
                    return true;
                },
                () =>
                {
                    var (center, halfDxF, halfDyF, halfDzF) = ReadAabbMetrics(
                        aABB, referenceDimensionsBox, hybridShapeBoundingBox,
                        rootDoc, rootProduct, catApp);
                    catApp.StatusBar = $"mbb is Null, computing center: {center.X:F3},{center.Y:F3},{center.Z:F3},{halfDxF:F3},{halfDyF:F3},{halfDzF:F3}";
                    return center;
                });

            var centerX = centerMeta.X;
            var centerY = centerMeta.Y;
            var centerZ = centerMeta.Z;
            // The values in centerMeta replace the range-based half extents above, whether they
            // came from the cache or the fresh read.
            halfDx = centerMeta.halfDx;
            halfDy = centerMeta.halfDy;
            halfDz = centerMeta.halfDz;

            catApp.StatusBar = $"x: {xRange.Min:F3}~{xRange.Max:F3}; y: {yRange.Min:F3}~{yRange.Max:F3}; z: {zRange.Min:F3}~{zRange.Max:F3}";
            catApp.StatusBar = $"是否使用缓存: {isCached} 中心点: {centerMeta.X}, {centerMeta.Y}, {centerMeta.Z}";

            // The mesh route runs only on a cache miss and only when CanComputeMeshMbb accepts the
            // root part; the product is exported as WRL and measured natively.
            if (!isCached && CanComputeMeshMbb(originalRootPart))
            {
                var wrlPath = ExportWrl(rootDoc, rootProduct);
                var (success, aabbCenter, aabbDimensions) = CppMbbService.TryComputeMbb(wrlPath);
                if (success)
                {
                    centerX = aabbCenter.X;
                    centerY = aabbCenter.Y;
                    centerZ = aabbCenter.Z;
                    // The native service returns full dimensions, so a width of 50 becomes a half
                    // extent of 25; on failure the centerMeta values remain.
                    halfDx = aabbDimensions.X / 2.0;
                    halfDy = aabbDimensions.Y / 2.0;
                    halfDz = aabbDimensions.Z / 2.0;
                }
            }

            // Only newly computed values are saved, so a cache hit does not write the record
            // again.
            if (!isCached)
                SaveMbb(idList, centerX, centerY, centerZ, halfDx, halfDy, halfDz);

            var textItem = CreateTextItem(catApp);

            var boundingBoxGeoParentProduct = GetGeometryParentProduct(bboxGeomSet);
            ShowProduct(boundingBoxGeoParentProduct, selection);

            // The child list is the geometry's parent product plus its direct children, each with
            // part number and node path.
            var childList = EnumerateProducts(boundingBoxGeoParentProduct)
                .Select(a => new BoundingBoxNodeInfo(a.PartNumber, GetNodePath(a))).ToList();

            // Child infos come from the originally selected product, which may differ from the
            // measured root product.
            var allChildInfosList = CollectAllChildInfos(product, eventAggregator: null);

            // The ??= writes the reference product's part number onto the selected product when
            // its own is null, and that value is reported.
            return new BoundingBoxSingleResult(
        product.PartNumber ??= product.ReferenceProduct.PartNumber,
        GetNodePath(product),
        childList,
                 rootProduct,
                 allChildInfosList,
                textItem,
                centerMeta,
                boundingBoxGeoParentProduct,
                centerX, centerY, centerZ, halfDx, halfDy, halfDz)
            { IsCached = isCached };
        }
        finally
        {
            // Runs after a returned result and after any exception inside the try.
            CleanupTemporaryGeometry(rootDoc, rootProduct);
        }
    }

    private sealed record SelectionKey(
        ProductStructureTypeLib.ProductDocument ContainingDocument,
        ProductStructureTypeLib.Product SelectedProduct,
        List<ProductStructureTypeLib.Product> ChildProducts);

    /// <summary>
    /// If the current document is the one under the active viewer's root, its own product is the
    /// root. Otherwise, a focused-product list is used when available, and the selected product
    /// alone is the fallback.
    /// </summary>
    private static SelectionKey ResolveSelectionKey(
        INFITF.Application catApp,
        ProductStructureTypeLib.Product selProduct,
        INFITF.Document currentDoc)
    {
        // A missing active document, or a root whose reference parent is not a ProductDocument,
        // ends in the exception on the next line.
        var rootDocument = catApp.ActiveDocument?.ActiveWindow.ActiveViewer.RootProduct.ReferenceProduct.Parent as ProductStructureTypeLib.ProductDocument;
        bool isSameDoc = IsSameDocument(currentDoc, rootDocument ?? throw new InvalidOperationException("无法获取根文档"));

        ProductStructureTypeLib.Product rootProduct;
        List<ProductStructureTypeLib.Product> idList;

        if (isSameDoc)
        {
            rootProduct = currentDoc.Product;
            idList = BuildDocumentProductList(currentDoc, rootProduct).Select(x => x.rootProduct).ToList();
        }
        else
        {
            // GetFocusedProduct must both return true and fill plist for its list to become the
            // key.
            var res = CatiaSelectionUI.GetFocusedProduct(currentDoc.Product, out var plist);
            if (res && plist is not null)
            {
                rootProduct = currentDoc.Product;
                idList = plist.ToList();
            }
            else
            {
                rootProduct = selProduct;
                idList = BuildDocumentProductList(currentDoc, rootProduct).Select(x => x.rootProduct).ToList();
            }
        }

        return new SelectionKey(rootDocument, rootProduct, idList);
    }

    /// <summary>
    /// Hides the temporary set and then, unless the balloon depth setting is zero, shows the root
    /// document's product and direct children before clearing the selection.
    /// </summary>
    private static void CleanupTemporaryGeometry(INFITF.Document rootDoc, ProductStructureTypeLib.Product rootProduct)
    {
        try
        {
            var part = rootDoc.Part;
            // Any exception in this block ends cleanup at once, leaving visibility and selection
            // untouched.
            var geomSet = part.HybridBodies.Find("BranetoBoundingBoxTemp");
            geomSet.Visible = false;
            part.Update();
            // Returning here also skips the selection clearing in the next block.
            if (part.PropertiesForBalloon.DepthBalloonAssemblyAnalysis == 0)
                return;
        }
        catch { return; }

        try
        {
            // Even when this check returns early, the finally still clears the selection.
            if (rootDoc.Selection.VisibleProperties is not KnowledgewareTypeLib.VisPropertySet visProps
                || rootProduct.ReferenceProduct.Parent is not ProductStructureTypeLib.ProductDocument rootDocument)
                return;

            foreach (var p in EnumerateProducts(rootDocument.Product))
            {
                visProps.SetShow((int)KnowledgewareTypeLib.CatVisPropertyShowAttr.catVisPropertyShowAttr,
                    p.ReferenceProduct, p);
            }
        }
        finally { rootDoc.Selection.Clear(); }
    }

    /// <summary>
    /// Always a one-entry list, so callers projecting to the product get a single-element key.
    /// </summary>
    private static System.Collections.Generic.List<(INFITF.Document rootDoc, ProductStructureTypeLib.Product rootProduct)> BuildDocumentProductList(INFITF.Document currentDoc, ProductStructureTypeLib.Product selProduct)
        => [(currentDoc, selProduct)];

    /// <summary>
    /// FullName is compared ordinally ignoring case, so paths differing only in letter case count
    /// as one document.
    /// </summary>
    private static bool IsSameDocument(INFITF.Document a, INFITF.Document b)
        => string.Equals(a.FullName, b.FullName, StringComparison.OrdinalIgnoreCase);

    private static void ShowProduct(ProductStructureTypeLib.Product rootProduct, INFITF.Selection selection)
    {
        // Clearing first makes the product the only selected object, so the show attribute applies
        // to it alone; it stays selected afterwards.
        selection.Clear();
        selection.Add(rootProduct);
        selection.VisProperties.SetShow((int)KnowledgewareTypeLib.CatVisPropertyShowAttr.catVisPropertyShowAttr);
    }

    private static void HideProductTree(ProductStructureTypeLib.Product rootProduct, INFITF.Selection selection)
    {
        selection.Clear();
        try
        {
            selection.Add(rootProduct);
            selection.VisProperties.SetShow((int)KnowledgewareTypeLib.CatVisPropertyShowAttr.catVisPropertyNoShowAttr);

            // Each product is added, hidden and cleared in turn so only one is affected at a time;
            // the finally empties the selection even on failure.
            var children = EnumerateProducts(rootProduct).ToList();
            foreach (var child in children)
            {
                selection.Add(child);
                selection.VisProperties.SetShow((int)KnowledgewareTypeLib.CatVisPropertyShowAttr.catVisPropertyNoShowAttr);
                selection.Clear();
            }
        }
        finally
        {
            selection.Clear();
        }
    }

    private static void HideAllProducts(ProductStructureTypeLib.ProductDocument rootDocument)
    {
        // A null document is ignored; otherwise the root and its direct children are hidden one by
        // one.
        if (rootDocument is null) return;
        foreach (var product in EnumerateProducts(rootDocument.Product))
        {
            rootDocument.Selection.Add(product);
            rootDocument.Selection.VisProperties.SetShow((int)KnowledgewareTypeLib.CatVisPropertyShowAttr.catVisPropertyNoShowAttr);
            rootDocument.Selection.Clear();
        }
    }

    /// <summary>
    /// Yields the root, then its direct children in order; deeper levels are not visited, and a
    /// null root yields nothing.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<ProductStructureTypeLib.Product> EnumerateProducts(ProductStructureTypeLib.Product root)
    {
        if (root is null)
            yield break;

        yield return root;

        // The COM Products collection is indexed from 1, so the loop runs 1 through Count; null
        // items are skipped.
        for (int i = 1; i <= root.Products.Count; i++)
        {
            var child = root.Products.Item(i);
            if (child is null) continue;
            yield return child;
        }
    }
}
