using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Xaml.EventAggregator;
using System.Windows.Xaml.Models;
using System.Windows.Xaml.Service;
using System.Windows.Xaml.Using;
using CatiaAider.Modules.BoltInsertModule.ViewModels;
using CatiaInterop.Shared.Helpers;
using INFITF;
using MECMOD;
using Microsoft.Extensions.DependencyInjection;
using Prism.Events;
using ProductStructureTypeLib;
using SPATypeLib;

namespace CatiaAider.Modules.BoltInsertModule.Service;

/// <summary>The hole check: finding the holes of a product and sorting out the ones found twice.</summary>
public static class BoltInsertFuncHelper
{
    /// <summary>Folder of the thread-bolt models (…\BoltModel\&lt;name&gt;.CATProduct / .CATPart).</summary>
    public static string ThreadBoltXMLSavePath { get; set; } = "";

    /// <summary>How far apart the ends of two holes may be to count as one hole (the page's setting).</summary>
    public static double MiniDistanceOfHoleEndPts { get; set; } = 2.5;

    /// <summary>
    /// Holes of a model without features (e.g. an imported solid): its cylindrical faces, measured. The holes are
    /// kept as the page's shared list.
    /// </summary>
    public static List<HoleInfo> CheckHoleWithoutParameterModel(Product product, BoltInsertViewModel viewModel) =>
        Keep(viewModel, HolesOfCylindricalFaces(product, viewModel));

    /// <summary>Every hole: the hole features of the parts and the cylindrical faces that are no feature's.</summary>
    public static List<HoleInfo> CheckHoleWithParameterModel(Product product, BoltInsertViewModel viewModel)
    {
        var features = BoltInsertAndShim.FindHoles(product, viewModel.IsIgnoreHiddenOnFaceSearch, IncludeSubProductRecusionEnum.GetFromSettings);
        var faces = HolesOfCylindricalFaces(product, viewModel)
            .Where(f => !features.Any(h => Vector3.Distance(h.COG, f.COG) <= MiniDistanceOfHoleEndPts && Math.Abs(h.Radius - f.Radius) < 0.01));
        return Keep(viewModel, features.Concat(faces).ToList());
    }

    internal static List<HoleInfo> Keep(BoltInsertViewModel viewModel, List<HoleInfo> holes)
    {
        holes.ForEach(viewModel.CachedHoleInfos.Add);
        return holes;
    }

    /// <summary>
    /// The cylindrical faces of the product (search in the active document), each made a hole: axis through the
    /// centre of the face, as long as the face is high (area / circumference).
    /// </summary>
    private static List<HoleInfo> HolesOfCylindricalFaces(Product product, BoltInsertViewModel viewModel)
    {
        var document = CatiaHelper.ActiveDocument;
        var selection = document.Selection;
        selection.Clear();
        selection.Add(product);
        selection.Search(viewModel.IsIgnoreHiddenOnFaceSearch ? "Topology.CGMFace & Visibility=Shown,sel" : "Topology.CGMFace,sel");
        var workbench = (SPAWorkbench)document.GetWorkbench("SPAWorkbench");
        var holes = new List<HoleInfo>();
        for (var i = 1; i <= selection.Count; i++)
        {
            Measurable measurable;
            var axis = new object[3];
            var cog = new object[3];
            try
            {
                measurable = workbench.GetMeasurable(selection.Item(i).Reference);
                measurable.GetAxis(axis);
                measurable.GetCOG(cog);
            }
            catch (Exception)
            {
                // A face that is no cylinder has no axis.
                continue;
            }

            var direction = Vector3.Normalize(ToVector(axis));
            var height = measurable.Area / (2 * Math.PI * measurable.Radius);
            var centre = ToVector(cog);
            holes.Add(new HoleInfo
            {
                PartNumber = product.PartNumber,
                InstanceName = selection.Item(i).LeafProduct?.Name ?? product.Name,
                Radius = measurable.Radius,
                Height = height,
                Direction = direction,
                COG = centre,
                Pt1 = centre - direction * (float)(height / 2),
                Pt2 = centre + direction * (float)(height / 2),
                UpdateState = HoleInfo.UpdateStates.Origin
            });
        }

        selection.Clear();
        return holes;
    }

    private static Vector3 ToVector(object[] v) => new(Convert.ToSingle(v[0]), Convert.ToSingle(v[1]), Convert.ToSingle(v[2]));

    /// <summary>
    /// Sorts the holes found: a hole that another one already covers (the same hole in the next part, or one
    /// continuing it along the axis) is merged into it and marked Removed; a hole that grew is marked Updated.
    /// Progress is published per hole; the result goes to the log.
    /// </summary>
    public static void BeginCalculateHoleType(List<HoleInfo> holes, object parentDoc)
    {
        var progress = Global.CurrentServiceProvider?.GetService<IEventAggregator>()?.GetEvent<BoltOrShimProgressUpdateEvent>();
        var kept = new List<HoleInfo>();
        for (var i = 0; i < holes.Count; i++)
        {
            var hole = holes[i];
            var result = kept.Select(k => HoleInfo.CombineTwoHoles(k, hole, MiniDistanceOfHoleEndPts)).FirstOrDefault(r => r != null);
            if (result is null)
            {
                kept.Add(hole);
            }
            else
            {
                hole.UpdateState = HoleInfo.UpdateStates.Removed;
                if (result.HoleToUse is { } used && result.Message.StartsWith("Updated")) used.UpdateState = HoleInfo.UpdateStates.Updated;
            }

            progress?.Publish(new BoltOrShimProgressUpdateEventArgs($"{hole.PartNumber} {hole.InstanceName}", i + 1, holes.Count));
        }

        Global.CurrentServiceProvider?.GetService<ILogService>()?.Info(
            $"{(parentDoc as Document)?.Name}：共找到{holes.Count}个孔，合并后{kept.Count}个。", nameof(BeginCalculateHoleType));
    }

    /// <summary>The bolt models named explicitly by the bolt library (none are kept by this program).</summary>
    public static List<KeyValuePair<string, BoltModelFile>> CalculateBoltExplictBoltModelList() => new();
}

/// <summary>A bolt model file: where it lies, its model folder, its thread type ("M" for a product) and the opened document.</summary>
public class BoltModelFile
{
    public string BoltIMLocation { get; set; }
    public string BoltModel { get; set; }
    public string ThreadType { get; set; }
    public Document Document { get; set; }
}

public static class MessageBoxApiHelper
{
    public static void PointerShowText(string text) => MessageBox.Show(text);
}

public static class HoleCheckInfoEx
{
    extension(HoleInfo)
    {
        /// <summary>Holes of a model with features: the hole features of its parts. Kept as the page's shared list.</summary>
        public static List<HoleInfo> GetCheckHoleInfosWithParameterModel(Product product, BoltInsertViewModel viewModel) =>
            BoltInsertFuncHelper.Keep(viewModel,
                BoltInsertAndShim.FindHoles(product, viewModel.IsIgnoreHiddenOnFaceSearch, IncludeSubProductRecusionEnum.GetFromSettings));
    }
}
