/*
 * Walks a flow-chart tree depth first, parent before children. For each visible node it captures
 * PNG screenshots of the matching CATIA product and passes every image path to generateRegion.
 * Leaf items get one zoomed image; measurement nodes get isometric, front and side images tagged
 * with the measured distance; any other node gets one logical-group image. Nodes are matched to
 * products by name under rootProduct through FindProductByName. The shared Selection is re-pasted
 * with the root product after every node, even when a capture throws.
 */
using ProductStructureTypeLib;
using INFITF;
using CatiaInterop.Shared.Models;
using System;
using System.Numerics;

namespace CatiaInterop.Shared.Helpers
{
    public static partial class FlowChartCaptureProcessor
    {
        public static void ProcessNodeRecursive<TNode>(
            TNode node, string folder, INFITF.Application catApp, Selection selection, Product rootProduct,
            Action<TNode, string> generateRegion, bool logErrors,
            Func<INFITF.Application, (object[] viewDir, object[] upDir)?> configureViewOrientation = null,
            Action<INFITF.Application, (object[] viewDir, object[] upDir)?> stabilizeViewer = null) where TNode : IFlowChartNode<TNode>
        {
            try
            {
                // Returning here still runs the finally below but skips the child loop, so an
                // invisible node drops its whole subtree; thin leaves and finished leaves also
                // return before the children.
                if (!node.IsVisible) return;

            if (node is FlowChartItem fi && fi is not FlowChartMeasurementNode)
            {
                if (fi.IsLeaf)
                {
                    if (fi.IsThin) return;

                    // A leaf with no matching product is still captured, using FitAll instead of
                    // zooming on it.
                    Product targetProduct = FindProductByName(rootProduct, fi.Name);
                    bool leafVisibilityInitialized = false;
                    (object[] viewDir, object[] upDir)? origViewDir = null;

                    try
                    {
                        if (targetProduct != null)
                        {
                            // The flag records that the product was pasted alone, so the finally
                            // must paste the root product back with the same CATPrintMaterial
                            // format.
                            selection.Clear();
                            selection.Add(targetProduct);
                            selection.PasteSpecial("CATPrintMaterial");
                            selection.Clear();
                            leafVisibilityInitialized = true;

                        }
                        // The optional callbacks may change the view; whatever
                        // configureViewOrientation returns is treated as the direction and up
                        // vector to restore in the finally.
                        origViewDir = configureViewOrientation?.Invoke(catApp);
                        stabilizeViewer?.Invoke(catApp, origViewDir);

                        string speciallyAssignedFileName = "";
                        // A node without a specially assigned name gets its own Name stored as
                        // one, so any later pass treats it as assigned.
                        bool isSpeciallyAssigned = node.SpeciallyAssignedName != null;
                        if (isSpeciallyAssigned)
                        {
                            speciallyAssignedFileName = node.SpeciallyAssignedName;
                        }
                        else node.SpeciallyAssignedName = speciallyAssignedFileName = node.Name;

                        string shortBaseName = SafeFileNaming.GetSafeBaseName(speciallyAssignedFileName);
                        // Example: fi.Name "Bolt.1" with assigned name "M8 bolt" gives
                        // Leaf_Bolt_M8 bolt.png; without an assigned name, only the safe base name
                        // of Name follows Leaf_.
                        string fileName = $"Leaf_{(isSpeciallyAssigned ? fi.Name.Split(".")[0] + "_" : "")}" + shortBaseName + ".png";
                        string fullPath = CatiaScreenshotHelper.Capture(catApp, folder, fileName, 900, () =>
                        {
                            if (targetProduct != null)
                            {
                                catApp.ActiveWindow.ActiveViewer.Viewpoint3D.ZoomOnObject(targetProduct);
                            }
                            else
                            {
                                catApp.ActiveWindow.ActiveViewer.Viewpoint3D.FitAll();
                            }
                        });
                        fi.LeafImagePath = fullPath;
                        generateRegion(node, fullPath);
                    }
                    finally
                    {
                        if (leafVisibilityInitialized)
                        {
                            selection.Clear();
                            selection.Add(rootProduct);
                            selection.PasteSpecial("CATPrintMaterial");
                        }
                        // The saved orientation is put back and the viewer redrawn, so the next
                        // node starts from the view the callbacks found.
                        if (origViewDir != null)
                        {
                            catApp.ActiveWindow.ActiveViewer.Viewpoint3D.PutDirection(origViewDir.Value.viewDir);
                            catApp.ActiveWindow.ActiveViewer.Viewpoint3D.PutUp(origViewDir.Value.upDir);
                            catApp.ActiveWindow.ActiveViewer.Update();
                            catApp.ActiveWindow.Repaint();
                        }
                    }

                    return;
                }
            }

            selection.Clear();
            Product product = FindProductByName(rootProduct, node.Name);
            if (product != null)
            {
                if (node is FlowChartMeasurementNode mNode)
                {
                    selection.Add(product);
                    selection.PasteSpecial("CATPrintMaterial");

                    selection.Clear();
                    Product leftPart = FindProductByName(rootProduct, mNode.LeftNode.Name);
                    Product rightPart = FindProductByName(rootProduct, mNode.RightNode.Name);

                    if (leftPart == null || rightPart == null)
                    {
                        Action<string> log = Console.WriteLine;
                        log.Invoke($"[Warning] 测量零件左右零件：{(leftPart == null ? mNode.LeftNode.Name + " 未找到" : "")}{(rightPart == null ? mNode.RightNode.Name + " 未找到" : "")}");
                    }
                    else
                    {
                        selection.Add(leftPart);
                        selection.Add(rightPart);
                        selection.PasteSpecial("CATPrintMaterial");
                    }
                    // The distance is the Z of the centre of gravity reported by the
                    // MeasurableDistance object, rounded to two decimals. A product without that
                    // object throws here, and the exception propagates after the finally runs.
                    string distance = ((SPATypeLib.Measurable)product.GetTechnologicalObject("MeasurableDistance")).GetCOGEx().Z.ToString("F2");
                    // Example: Z 0.25 gives "0.25", then 250, then "[250mm]", padded to ten
                    // characters with underscores: "[250mm]___".
                    string distanceGrid = $"[{(double.Parse(distance)*1000).ToString()}mm]".PadRight(10, ' ').Replace(" ", "_");

                    // Isometric
                    string isoFile = $"Measurement_Iso_{distanceGrid}_{SafeFileNaming.GetSafeBaseName(node.SpeciallyAssignedName)}.png";
                    // The isometric image uses the current orientation and has no zoom action.
                    string isoPath = CatiaScreenshotHelper.Capture(catApp, folder, isoFile, 900);
                    mNode.ImagePath = isoPath;

                    generateRegion(node, isoPath);

                    // Front
                    object[] measSight = new object[3];
                    object[] measUp = new object[3];
                    // The current sight and up vectors are saved first so the two fixed views
                    // below can be undone.
                    catApp.ActiveWindow.ActiveViewer.Viewpoint3D.GetSightDirection(ref measSight);
                    catApp.ActiveWindow.ActiveViewer.Viewpoint3D.GetUpDirection(ref measUp);
                    catApp.ActiveWindow.ActiveViewer.Viewpoint3D.PutSightDirection(new object[] { 0.0, 0.0, 1.0 });
                    catApp.ActiveWindow.ActiveViewer.Viewpoint3D.PutUp(new object[] { 0.0, 1.0, 0.0 });
                    catApp.ActiveWindow.ActiveViewer.Update();

                    string frontFile = $"Measurement_Front_{distanceGrid}_{SafeFileNaming.GetSafeBaseName(node.SpeciallyAssignedName)}.png";
                    string frontPath = CatiaScreenshotHelper.Capture(catApp, folder, frontFile, 900);
                    // ImagePath is overwritten by each capture and ends holding the side image,
                    // while generateRegion receives all three paths.
                    mNode.ImagePath = frontPath;
                    generateRegion(node, frontPath);

                    // Side
                    catApp.ActiveWindow.ActiveViewer.Viewpoint3D.PutSightDirection(new object[] { 1.0, 0.0, 0.0 });
                    catApp.ActiveWindow.ActiveViewer.Viewpoint3D.PutUp(new object[] { 0.0, 0.0, 1.0 });
                    catApp.ActiveWindow.ActiveViewer.Update();

                    string sideFile = $"Measurement_Side_{distanceGrid}_{SafeFileNaming.GetSafeBaseName(node.SpeciallyAssignedName)}.png";
                    string sidePath = CatiaScreenshotHelper.Capture(catApp, folder, sideFile, 900);
                    mNode.ImagePath = sidePath;
                    generateRegion(node, sidePath);

                    // Put back the view orientation that was active before the front and side captures.
                    catApp.ActiveWindow.ActiveViewer.Viewpoint3D.PutSightDirection(measSight);
                    catApp.ActiveWindow.ActiveViewer.Viewpoint3D.PutUp(measUp);
                    catApp.ActiveWindow.ActiveViewer.Update();
                }
                else
                {
                    selection.Add(product);
                    selection.PasteSpecial("CATPrintMaterial");
                    // Logical-group names are cut to 30 characters instead of the default 40.
                    string fileName = $"Logical_Group_{SafeFileNaming.GetSafeBaseName(node.Name, 30)}.png";
                    string fullPath = CatiaScreenshotHelper.Capture(catApp, folder, fileName, 900, () =>
                            {
                                catApp.ActiveWindow.ActiveViewer.Viewpoint3D.ZoomOnObject(product);
                            });

                    generateRegion(node, fullPath);
                }
            }
            if (logErrors) Console.WriteLine("");
            }
            finally
            {
                // Restore the display state of the whole product
                try
                {
                    // Runs for every node, including invisible and failing ones, and swallows its
                    // own errors so that an exception from the body is the one that propagates.
                    selection.Clear();
                    selection.Add(rootProduct);
                    selection.PasteSpecial("CATPrintMaterial");
                }
                catch { }
            }

            // Children are visited only after the node's own captures and restore; an exception
            // above stops the whole walk.
            if (node.Children != null)
                foreach (var child in node.Children)
            {
                ProcessNodeRecursive(child, folder, catApp, selection, rootProduct, generateRegion, logErrors, configureViewOrientation, stabilizeViewer);
            }
        }
    }
}
