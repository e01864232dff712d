using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Xaml.EventAggregator;
using System.Windows.Xaml.Models;
using AfrCommandHelper.Utils;
using CatiaAider.Modules.BoltInsertModule.Models;
using CatiaAider.Modules.BoltInsertModule.ViewModels;
using CatiaInterop.Shared.Helpers;
using DataFormatFunHubLib;
using MECMOD;
using ProductStructureTypeLib;

namespace CatiaAider.Modules.BoltInsertModule.Service;

/// <summary>Which sub-products a hole search walks: the one choice is the program's setting (every level).</summary>
public enum IncludeSubProductRecusionEnum
{
    GetFromSettings
}

/// <summary>One step of a bolt run, run by the process controller with the page (or an output path) as context.</summary>
public interface IProcessOperation
{
    bool Run(object context);
}

/// <summary>Runs the steps of a bolt run one after another; a step answering false stops the run.</summary>
public class BackgroundProcessController
{
    public bool Run(object operation, object option, object context) => ((IProcessOperation)operation).Run(context);
}

/// <summary>The product picked for a run and the holes found in it (coordinates of that product).</summary>
public class HoleOperationOption
{
    public Product Target { get; init; }

    public List<HoleInfo> Holes { get; init; } = new();
}

/// <summary>
/// What a run works with: run with the page it takes the picked product and its holes; run with the settings it
/// loads the bolt library.
/// </summary>
public class BoltInsertPersistentCore : IProcessOperation
{
    public BoltInsertViewModel ViewModel { get; private set; }

    public BoltInsertSettingViewModel Settings { get; private set; }

    public List<NewBoltLibRecord> BoltRecords { get; private set; } = new();

    public HoleOperationOption CheckSelectParameterAndHoleOperationOption { get; private set; }

    public bool Run(object context)
    {
        ViewModel = (BoltInsertViewModel)context;
        var target = ViewModel.Selection.First<Product>();
        var holes = BoltInsertAndShim.FindHoles(target, ViewModel.IsIgnoreHiddenOnFaceSearch, IncludeSubProductRecusionEnum.GetFromSettings);
        CheckSelectParameterAndHoleOperationOption = new HoleOperationOption { Target = target, Holes = holes };
        if (holes.Count > 0) return true;
        ViewModel._logger.Warn($"{target.PartNumber}中没有找到孔。");
        return false;
    }

    /// <summary>Loads the bolt library the settings name; a library without rows stops the run.</summary>
    public bool Run(BoltInsertSettingViewModel settings, object option)
    {
        Settings = settings;
        if (settings.IsUseClassicBoltLib)
        {
            var missing = StandardLibraryValidator.GetBoltLibraryMissingColumns(settings.BoltLibraryFilePath);
            // As the message asks, the run goes on with the columns that are there.
            if (missing.Count > 0)
                ViewModel?._logger.Warn(StandardLibraryValidator.BuildMissingColumnsMessage("螺栓标准库", "Bolt library", missing, settings.BoltLibraryFilePath).Message);
        }

        BoltRecords = NewBoltLibProvider.Load(settings.BoltLibraryFilePath);
        if (BoltRecords.Count > 0) return true;
        ViewModel?._logger.Warn($"螺栓库中没有可用的螺栓：{settings.BoltLibraryFilePath}");
        return false;
    }
}

/// <summary>
/// Inserts a library bolt into each hole of the run: the widest bolt narrower than the hole, as long as fits the
/// hole's depth plus the thread engagement (ThreadHoleDepth bolt diameters, 5 mm more with IsThreadHolePlus5mm).
/// A threaded hole starting within MiniDistanceOfHoleAndThreadHole of a hole's end is that hole's pair: the bolt is
/// the thread's size, and the threaded hole gets none of its own. The bolt's model is put at the hole's start with
/// its Z axis along the hole.
/// </summary>
public class BoltInsertAndShim : IProcessOperation
{
    /// <summary>The feature of each threaded hole read (its thread's diameter).</summary>
    private static readonly ConditionalWeakTable<HoleInfo, PARTITF.Hole> Threads = new();

    private BoltInsertPersistentCore _core;
    private HoleOperationOption _holes;

    /// <summary>The bolts the last run inserted (for the export).</summary>
    public static List<BoltInfo> LastInserted { get; private set; } = new();

    public void LoadOperationOption(object option)
    {
        if (option is BoltInsertPersistentCore core) _core = core;
        if (option is HoleOperationOption holes) _holes = holes;
    }

    public bool Run(object context)
    {
        var viewModel = (BoltInsertViewModel)context;
        var settings = _core.Settings;
        var parent = settings.IsInsertBoltToRootNode ? _holes.Target : BoltNode(_holes.Target, settings.BoltInsertNodeSuffix);
        var inserted = new List<BoltInfo>();
        var progress = viewModel.EventAggregator?.GetEvent<BoltOrShimProgressUpdateEvent>();
        for (var i = 0; i < _holes.Holes.Count; i++)
        {
            var hole = _holes.Holes[i];
            if (Threads.TryGetValue(hole, out _)) continue;
            var thread = _holes.Holes.FirstOrDefault(t => Threads.TryGetValue(t, out _) && Vector3.Distance(t.Pt1, hole.Pt2) <= settings.MiniDistanceOfHoleAndThreadHole);
            var record = PickBolt(_core.BoltRecords, hole, settings, thread);
            if (record is null || !File.Exists(record.ModelPath))
            {
                viewModel._logger.Warn($"{hole.PartNumber}的孔(Φ{hole.Radius * 2:0.##})没有合适的螺栓{(record is null ? "" : "模型：" + record.ModelPath)}");
                continue;
            }

            var bolt = Insert(parent, hole, record);
            inserted.Add(bolt);
            viewModel.CachedBoltInfos.Add(bolt);
            progress?.Publish(new BoltOrShimProgressUpdateEventArgs(bolt.Designation, i + 1, _holes.Holes.Count));
        }

        LastInserted = inserted;
        viewModel._logger.Info($"共插入{inserted.Count}个螺栓。");
        return inserted.Count > 0;
    }

    public static NewBoltLibRecord PickBolt(List<NewBoltLibRecord> records, HoleInfo hole, BoltInsertSettingViewModel settings, HoleInfo thread = null)
    {
        var holeDiameter = hole.Radius * 2;
        var threadDiameter = thread is not null && Threads.TryGetValue(thread, out var feature) ? feature.ThreadDiameter.Value : 0;
        var diameter = records.Select(r => r.NominalDiameter).Where(d => d > 0 && d < holeDiameter && (threadDiameter == 0 || d == threadDiameter)).DefaultIfEmpty().Max();
        if (diameter == 0) return null;
        var specification = records.First(r => r.NominalDiameter == diameter).Specification;
        var maxLength = hole.Height + settings.ThreadHoleDepth * diameter + (settings.IsThreadHolePlus5mm ? 5 : 0);
        return NewBoltLibProvider.Find(records, specification, null, maxLength).FirstOrDefault(r => r.Length > hole.Height);
    }

    private static BoltInfo Insert(Product parent, HoleInfo hole, NewBoltLibRecord record)
    {
        var document = parent.Application.Documents.Read(Path.GetFullPath(record.ModelPath));
        var instance = parent.Products.AddExternalComponent(document);
        var z = Vector3.Normalize(hole.Direction);
        instance.Position.SetComponents(ComponentPlacement.AlongAxis(hole.Pt1, z));
        hole.MatchState = HoleInfo.MatchStates.Matched;
        var bolt = new BoltInfo(hole, null, record.Specification)
        {
            RootHole = hole,
            Diameter = record.NominalDiameter,
            Length = record.Length,
            BoltColor = ColorTranslator.ToOle(Color.Red),
            Parent = parent,
            RefBoltModelPart = instance,
            ModelDocument = document,
            StartPt = hole.Pt1,
            FinishPt = hole.Pt1 + z * (float)record.Length,
            Direction = z
        };
        bolt.ConfigTableValue.InsertPartInfo.AlternateModelPartNumber = instance.PartNumber;
        return bolt;
    }

    /// <summary>The sub-product that gathers the bolts: part number = target's + suffix, made when missing.</summary>
    private static Product BoltNode(Product target, string suffix)
    {
        var partNumber = target.PartNumber + suffix;
        return target.Products.Cast<Product>().FirstOrDefault(p => p.PartNumber == partNumber) ?? target.Products.AddNewProduct(partNumber);
    }

    /// <summary>
    /// The hole features of the parts in the product and all its sub-products, in the product's coordinates
    /// (mm): Pt1 where the hole starts, Pt2 at its depth.
    /// </summary>
    public static List<HoleInfo> FindHoles(Product product, bool isIgnoreHidden, IncludeSubProductRecusionEnum recursion)
    {
        var holes = new List<HoleInfo>();
        Collect(product, Matrix4x4.Identity, holes);
        return holes;
    }

    private static void Collect(Product product, Matrix4x4 toTarget, List<HoleInfo> holes)
    {
        if ((object)product.ReferenceProduct.Parent is PartDocument document)
        {
            foreach (Body body in document.Part.Bodies)
                foreach (var hole in body.Shapes.OfType<PARTITF.Hole>())
                    holes.Add(ToHoleInfo(hole, product, toTarget));
        }

        foreach (Product child in product.Products)
            Collect(child, FunctionHubHelper.GetMatrixByVectors(child.Position.GetValue()) * toTarget, holes);
    }

    private static HoleInfo ToHoleInfo(PARTITF.Hole hole, Product product, Matrix4x4 toTarget)
    {
        var origin = new double[3];
        var direction = new double[3];
        hole.GetOrigin(origin);
        hole.GetDirection(direction);
        var start = new Vector3((float)origin[0], (float)origin[1], (float)origin[2]);
        var axis = Vector3.Normalize(new Vector3((float)direction[0], (float)direction[1], (float)direction[2]));
        var depth = hole.BottomLimit.Dimension.Value;
        var pt1 = Vector3.Transform(start, toTarget);
        var pt2 = Vector3.Transform(start + axis * (float)depth, toTarget);
        var info = new HoleInfo
        {
            PartNumber = product.PartNumber,
            InstanceName = product.Name,
            Radius = hole.Diameter.Value / 2,
            Height = depth,
            Pt1 = pt1,
            Pt2 = pt2,
            COG = (pt1 + pt2) / 2,
            Direction = Vector3.Normalize(Vector3.TransformNormal(axis, toTarget)),
            UpdateState = HoleInfo.UpdateStates.Origin
        };
        if (hole.ThreadingMode == PARTITF.CatHoleThreadingMode.catThreadedHoleThreading) Threads.AddOrUpdate(info, hole);
        return info;
    }
}

/// <summary>Writes the bolts of the last insert and their holes to a CSV file (UTF-8).</summary>
public class CsvStdAndHoleExporter : IProcessOperation
{
    /// <summary>The context is the file to write; empty gives StdAndHole.csv in the program's Export folder.</summary>
    public bool Run(object context)
    {
        var path = context as string;
        if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "Export", "StdAndHole.csv");
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        var csv = new StringBuilder("规格,长度,零件号,实例,孔径,X,Y,Z,方向X,方向Y,方向Z\n");
        foreach (var bolt in BoltInsertAndShim.LastInserted)
        {
            var h = bolt.RootHole;
            csv.AppendLine(string.Join(",", new object[]
            {
                bolt.Designation, bolt.Length, h.PartNumber, h.InstanceName, h.Radius * 2, h.Pt1.X, h.Pt1.Y, h.Pt1.Z,
                h.Direction.X, h.Direction.Y, h.Direction.Z
            }.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture))));
        }

        File.WriteAllText(path, csv.ToString(), Encoding.UTF8);
        return true;
    }
}
