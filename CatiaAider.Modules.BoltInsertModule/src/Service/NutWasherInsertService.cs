/*
 * Adds nut, washer and shim parts onto bolts already inserted in a CATIA product, placing them on
 * a plane the user picked. Each public entry point matches viewModel.Selection against
 * viewModel.CachedBoltInfos to build (hole, bolt) pairs and passes them with the target plane to
 * CD2AddComponent. That method looks each part up in the nut/washer spreadsheet, adds the part
 * file as an external component, positions it through ComponentParamsFrom and publishes progress.
 * The shared Tolerance decides when a point counts as lying on a plane or an axis.
 */
using CatiaAider.Modules.BoltInsertModule.Models;
using CatiaInterop.Shared.Models;
using CatiaInterop.Shared.Service;
using ProductStructureTypeLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.IO;
using System.Windows.Xaml.EventAggregator;
using System.Windows.Xaml.Models;
using CatiaAider.Modules.BoltInsertModule.ViewModels;
using INFITF;
using SPATypeLib;
using Vector = CatiaInterop.Shared.Service.Vector;

namespace CatiaAider.Modules.BoltInsertModule.Service;

/// <summary>
/// 螺帽/垫片插入服务
/// </summary>
public static class NutWasherInsertService
{
    #region 公共方法
    /// <summary>
    /// 圆柱面+平面约束插入螺帽/垫片
    /// The picked cylindrical face is a hole; its inserted bolts get the parts on the picked plane.
    /// </summary>
    public static void InsertByCylinderAndPlaneFace(Product activeProduct, BoltInsertViewModel viewModel)
    {
        var selection = viewModel.Selection;
        // The cylinder is the first picked element that is not a plane, and the target is the last
        // picked plane. Without both, nothing is inserted.
        var face = Picked(selection).FirstOrDefault(e => e.Value is not MECMOD.Plane);
        var plan = PlanOf(selection);
        if (face is null || plan is null) return;
        // GetCOG fills the three-slot array with the face's centre of gravity, which for a full
        // cylindrical face lies on its axis.
        var measurable = ((SPAWorkbench)viewModel.Document.GetWorkbench("SPAWorkbench")).GetMeasurable(face.Reference);
        var centre = new object[3];
        measurable.GetCOG(centre);
        var point = new Vector3(Convert.ToSingle(centre[0]), Convert.ToSingle(centre[1]), Convert.ToSingle(centre[2]));
        // The holes whose axis runs through the face's centre.
        var holes = viewModel.CachedBoltInfos.Select(b => b.RootHole).Distinct()
            .Where(h => Vector3.Cross(point - h.Pt1, Vector.Normalize(h.Normal)).Length() < Tolerance).ToList();
        // The cross product with the unit axis has the length of the point's distance from the
        // axis line. An axis through the origin along Z and a centre at (0.05, 0, 10) give 0.05,
        // which is under Tolerance, so that hole is kept. GetFatherBoltsFromHoles returns one bolt
        // per hole in the same order, which lets Zip pair them.
        var bolts = GetFatherBoltsFromHoles(holes, viewModel);
        CD2AddComponent(activeProduct, viewModel, holes.Zip(bolts).ToList(), plan);
    }

    /// <summary>
    /// 螺栓螺纹面+平面约束插入螺帽/垫片
    /// The picked bolts (a face of an inserted bolt) get the parts on the picked plane.
    /// </summary>
    public static void InsertByBoltThreadAndPlaneFace(Product activeProduct, BoltInsertViewModel viewModel)
    {
        var selection = viewModel.Selection;
        var plan = PlanOf(selection);
        if (plan is null) return;
        // Both the picked geometry and its leaf product are collected, so a cached bolt matches
        // whether its RefBoltModelPart equals either one.
        var picked = Picked(selection).SelectMany(e => new[] { e.Value, e.LeafProduct }).ToList();
        var bolts = viewModel.CachedBoltInfos.Where(b => picked.Contains(b.RefBoltModelPart)).ToList();
        CD2AddComponent(activeProduct, viewModel, bolts.Select(b => (b.RootHole, b)).ToList(), plan);
    }

    /// <summary>
    /// 双平面面+平面约束插入螺帽/垫片
    /// Every inserted bolt whose hole starts or ends on the first picked plane gets the parts on the second one.
    /// </summary>
    public static void InsertByTwoPlaneFaces(Product activeProduct, BoltInsertViewModel viewModel)
    {
        // Planes keep their pick order. The first plane selects the bolts, the second receives the
        // parts, and any further planes are ignored.
        var plans = Picked(viewModel.Selection).Where(e => e.Value is MECMOD.Plane).Select(e => new PlanInfo(e)).ToList();
        if (plans.Count < 2) return;
        // A bolt qualifies when either end of its root hole lies within Tolerance of the first
        // plane.
        var targets = viewModel.CachedBoltInfos.Where(b => HoleOfBoltNearPlan(b, plans[0]) is not null).Select(b => (b.RootHole, b)).ToList();
        CD2AddComponent(activeProduct, viewModel, targets, plans[1]);
    }
    #endregion

    /// <summary>How far (mm) a point may lie off a plane or an axis and still count as on it.</summary>
    private const float Tolerance = 0.1f;

    /// <summary>
    /// Selection items are numbered from 1, so the range starts at 1.
    /// </summary>
    private static List<SelectedElement> Picked(Selection selection) =>
        Enumerable.Range(1, selection?.Count ?? 0).Select(selection.Item).ToList();

    /// <summary>The last picked plane; null when none is picked.</summary>
    private static PlanInfo PlanOf(Selection selection) =>
        Picked(selection).LastOrDefault(e => e.Value is MECMOD.Plane) is { } plane ? new PlanInfo(plane) : null;

    #region 私有方法
    private static List<HoleInfo> GetGoalHoles(HoleInfo hole, double diameter)
    {
        return null;
    }

    private static List<BoltInfo> GetBoltsFromHoleGoals(List<HoleInfo> holes, double diameter, BoltInsertViewModel viewModel)
    {
        var result = new List<BoltInfo>();
        var cache = viewModel.CachedBoltInfos;

        // 逐一获取每种孔的红色螺栓,或者指定规格的螺栓,可以重复添加
        foreach (var goal in holes)
        {
            // Colours are compared as OLE integers. If any cached bolt is blue and
            // IsSameSpecAsTargetBolt is false or unset, every blue bolt is added once per hole, so
            // duplicates are expected. Otherwise one red bolt is added per hole: the widest, and
            // among equally wide ones the shortest. For example, red (10, 40), (12, 50) and (12,
            // 30) yield (12, 30). First throws if no red bolt is cached.
            if (cache.Any(x => x.BoltColor == ColorTranslator.ToOle(Color.Blue))
                && viewModel.IsSameSpecAsTargetBolt != true)
            {
                result.AddRange(cache.Where(boltInfo => boltInfo.BoltColor == ColorTranslator.ToOle(Color.Blue)));
            }
            else
            {
                // 获取特定孔的红色螺栓,按直径降序、长度升序排序
                var curBolts = cache
                    .Where(boltInfo => boltInfo.BoltColor == ColorTranslator.ToOle(Color.Red))
                    .ToList()
                    .OrderByDescending(x => x.Diameter)
                    .ThenBy(x => x.Length);

                result.Add(curBolts.First());
            }
        }

        return result;
    }

    private static List<BoltInfo> GetFatherBoltsFromHoles(List<HoleInfo> holes, BoltInsertViewModel viewModel)
    {
        // Bolts are matched by HoleGUID, and each chosen bolt is removed from the pool, so two
        // holes that share a GUID get different bolts. First throws when a hole has no bolt left.
        var bolts = viewModel.CachedBoltInfos
            .Where(x => holes.Any(hole => hole.HoleGUID == x.RootHole.HoleGUID)).ToList();
        List<BoltInfo> result = new List<BoltInfo>();

        foreach (HoleInfo hole in holes)
        {
            result.Add(bolts.First(x => x.RootHole.HoleGUID == hole.HoleGUID));
            bolts.Remove(bolts.First(x => x.RootHole.HoleGUID == hole.HoleGUID));
        }

        return result;
    }
    #endregion

    #region 辅助方法
    private static HoleInfo UsableHoleOf(HoleInfo hole, double diameter)
    {
        return null;
    }

    /// <summary>The bolt's hole when one of its ends lies on the plane; else null.</summary>
    private static HoleInfo HoleOfBoltNearPlan(BoltInfo bolt, PlanInfo plan)
    {
        // Subtracting the plane point from an end and taking the dot product with the unit normal
        // gives that end's signed distance from the plane. With plane z = 0, normal (0, 0, 1) and
        // an end at (5, 5, 0.05), the distance is 0.05, which is within Tolerance.
        var normal = Vector.Normalize(plan.Normal);
        var hole = bolt.RootHole;
        return Math.Abs(Vector3.Dot(hole.Pt1 - plan.Point, normal)) < Tolerance || Math.Abs(Vector3.Dot(hole.Pt2 - plan.Point, normal)) < Tolerance
            ? hole
            : null;
    }

    private static double HoleOfPlan(HoleInfo hole, PlanInfo plan)
    {
        // The distance equals the length of the Vector.ProjectionVector result that createVector
        // adds to plan.Point.
        return Vector3.Distance(createVector(hole, plan), plan.Point);
    }

    private static Vector3 AbsoluteTempVectorByHole(HoleInfo hole, PlanInfo plan, bool useHoleNormal = false)
    {
        // With useHoleNormal, the hole's normal is returned unchanged. Otherwise the createVector
        // point is moved along its own direction from the origin, by plan.Distance when
        // WorthFrontSide is set and by -1 when it is not.
        var vector = createVector(hole, plan);
        var vectorNormal = Vector.Normalize(vector);
        var distance = plan.WorthFrontSide ? plan.Distance : -1;
        var tempVector = new Vector3(
            useHoleNormal ? hole.Normal.X : vector.X + vectorNormal.X * distance,
            useHoleNormal ? hole.Normal.Y : vector.Y + vectorNormal.Y * distance,
            useHoleNormal ? hole.Normal.Z : vector.Z + vectorNormal.Z * distance);
        return tempVector;
    }

    private static Vector3 VectorByHole(HoleInfo hole, PlanInfo plan)
    {
        var vector = createVector(hole, plan);
        var vectorNormal = Vector.Normalize(vector);
        var distance = plan.WorthFrontSide ? plan.Distance : -1;
        var tempVector = new Vector3(
            vector.X + vectorNormal.X * distance,
            vector.Y + vectorNormal.Y * distance,
            vector.Z + vectorNormal.Z * distance);

        // The moved point becomes an offset from plan.Point, which is negated whenever
        // Vector.IsVectorScale holds for the unmoved and moved points.
        var result = tempVector - plan.Point;
        if (Vector.IsVectorScale(vector, result + plan.Point)) result *= -1;

        return result;
    }

    /// <summary>
    /// For each target, the chosen parts (ComponentTypesFromPlan) of the bolt's specification from the nut/washer
    /// library, stacked outwards from the plane: shim, washer, then nut, each as thick as the library says.
    /// </summary>
    private static void CD2AddComponent(Product activeProduct, BoltInsertViewModel viewModel, List<(HoleInfo Hole, BoltInfo Bolt)> targets, PlanInfo plan, bool useHoleNormal = false, bool forceRelative = false)
    {
        // The library is reloaded on every call. A missing or unreadable file gives an empty list,
        // so every lookup warns and no part is added.
        var records = NutWasherLibraryProvider.Load(viewModel.NutWasherLibraryFilePath);
        var types = ComponentTypesFromPlan(viewModel);
        // ComponentTypesFromPlan lists Nut, Washer, Shim in that order, so reversing it gives the
        // stacking order from the plane outwards.
        types.Reverse();
        // Part files are resolved relative to the library file's folder. A null library path falls
        // back to the current directory.
        var folder = Path.GetDirectoryName(Path.GetFullPath(viewModel.NutWasherLibraryFilePath ?? "."));
        var index = 0;
        foreach (var (hole, bolt) in targets)
        {
            // The stack height restarts for each target, and each added part's thickness pushes
            // the next one out. A 2 mm shim and a 3 mm washer put the shim at 0, the washer at 2
            // and the nut at 5.
            double distance = 0;
            foreach (var type in types)
            {
                // The lookup normalizes Shim and Washer to the same type, so a shim request
                // returns the first washer-or-shim record for that designation.
                var record = NutWasherLibraryProvider.Find(records, bolt.Designation, type);
                if (record is null)
                {
                    viewModel._logger.Warn($"螺母垫片库中没有{bolt.Designation}的{type}。");
                    continue;
                }

                var document = activeProduct.Application.Documents.Read(Path.Combine(folder, record.FileName));
                var component = activeProduct.Products.AddExternalComponent(document);
                component.Position.SetComponents(ComponentParamsFrom(hole, plan, distance, useHoleNormal, forceRelative));
                distance += record.Thickness;
                // index runs across all targets against a total of targets times types, so skipped
                // parts leave the last reported index below the total.
                UpdateComponentState(viewModel, ++index, targets.Count * types.Count, component.Name);
            }
        }
    }

    private static List<NutWasherComponentType> ComponentTypesFromPlan(BoltInsertViewModel viewModel)
    {
        List<NutWasherComponentType> list = new List<NutWasherComponentType>();

        if (viewModel.HasNut) list.Add(NutWasherComponentType.Nut);
        if (viewModel.HasWasher) list.Add(NutWasherComponentType.Washer);
        if (viewModel.HasShim) list.Add(NutWasherComponentType.Shim);

        return list;
    }

    private static string ComponentPathFrom(NutWasherComponentType componentType)
    {
        // Any type other than the three listed gives an empty string.
        return componentType switch
        {
            NutWasherComponentType.Nut => Str.NutConstrainName,
            NutWasherComponentType.Washer => Str.WasherConstrainName,
            NutWasherComponentType.Shim => Str.ShimConstrainName,
            _ => string.Empty
        };
    }

    /// <summary>
    /// The 12 position values of a part on the bolt: origin where the hole's axis meets the plane, moved distance
    /// out of the material; Z along the bolt (the plane's normal, or the hole's with useHoleNormal).
    /// </summary>
    private static object[] ComponentParamsFrom(HoleInfo hole, PlanInfo plan, double distance, bool useHoleNormal = false, bool forceRelative = false)
    {
        // z is the plane's normal, or the hole's normal with useHoleNormal, flipped to point the
        // same way as the hole axis.
        var axis = Vector.Normalize(hole.Normal);
        var normal = Vector.Normalize(useHoleNormal ? hole.Normal : plan.Normal);
        var along = Vector3.Dot(axis, normal);
        var z = along < 0 ? -normal : normal;
        // The origin is where the axis line meets the plane, at Pt1 + axis * t with t = dot(P -
        // Pt1, n) / dot(axis, n). An axis parallel to the plane instead projects Pt1 onto the
        // plane. Example: Pt1 (0, 0, -10), axis (0, 0, 1) and plane z = 0 with normal (0, 0, -1)
        // give along -1, z (0, 0, 1) and t 10, so the origin is (0, 0, 0); a distance of 5 moves
        // it to (0, 0, 5).
        var onPlane = Math.Abs(along) < 1e-6
            ? hole.Pt1 - Vector3.Dot(hole.Pt1 - plan.Point, normal) * normal
            : hole.Pt1 + axis * (Vector3.Dot(plan.Point - hole.Pt1, normal) / along);
        return ComponentPlacement.AlongAxis(onPlane + z * (float)distance, z);
    }
    #endregion

    private static Product GetComponentFromPolymerizedLibrary(Product product, BoltInsertViewModel viewModel)
    {
        // The component comes from the catalog class for viewModel.ProductType. It is looked up
        // with the root path, the SpecificationPolymerizedLibrary entry for the current Diameter,
        // the rule and the suffix.
        return product.UseCatalog().FindClass(FolderType.Legacy, viewModel.ProductType)
            .GetComponent(product, viewModel.RootPath, viewModel.SpecificationPolymerizedLibrary[viewModel.Diameter], viewModel.Rule, viewModel.Suffix);
    }

    private static void RenameToolingBall(BoltInsertViewModel viewModel, string path)
    {
        // Only the last '/'-separated segment of path is used: "a/b/c" contributes "c", placed
        // between two ꜝ separators before ToringBallOrToringCylinder.
        var reName = path.Split('/');
        viewModel.VirtualPartBodyParameterName =
            "虚拟部体(" + viewModel.Diameter + " X " + viewModel.Length + ")" + "ꜝ" + reName[reName.Length - 1] + "ꜝ" +
            viewModel.ToringBallOrToringCylinder;
    }

    private static void UpdateComponentState(BoltInsertViewModel viewModel, int index, int count, string name)
    {
        // Without an event aggregator, no progress is published.
        viewModel.EventAggregator?.GetEvent<BoltOrShimProgressUpdateEvent>().Publish(new BoltOrShimProgressUpdateEventArgs(name, index, count));
    }

    #region Common

    private static Vector3 createVector(HoleInfo hole, PlanInfo plan)
    {
        // HoleOfPlan, AbsoluteTempVectorByHole and VectorByHole all start from this point:
        // plan.Point offset by Vector.ProjectionVector of the hole normal and the plane normal.
        return plan.Point + Vector.ProjectionVector(hole.Normal, plan.Normal);
    }
    #endregion
}
