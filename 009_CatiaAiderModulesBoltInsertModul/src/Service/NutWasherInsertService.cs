using CatiaAider.Modules.BoltInsertModule.Models;
using CatiaInterop.Shared.Models;
using CatiaInterop.Shared.Service;
using ProductStructureTypeLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Windows.Xaml.Models;
using Vanara.PInvoke;
using CatiaAider.Modules.BoltInsertModule.ViewModels;

namespace CatiaAider.Modules.BoltInsertModule.Service;

/// <summary>
/// 螺帽/垫片插入服务
/// </summary>
public static class NutWasherInsertService
{
    #region 公共方法
    /// <summary>
    /// 圆柱面+平面约束插入螺帽/垫片
    /// </summary>
    public static void InsertByCylinderAndPlaneFace(Product activeProduct, BoltInsertViewModel viewModel)
    {
    }

    /// <summary>
    /// 螺栓螺纹面+平面约束插入螺帽/垫片
    /// </summary>
    public static void InsertByBoltThreadAndPlaneFace(Product activeProduct, BoltInsertViewModel viewModel)
    {
    }

    /// <summary>
    /// 双平面面+平面约束插入螺帽/垫片
    /// </summary>
    public static void InsertByTwoPlaneFaces(Product activeProduct, BoltInsertViewModel viewModel)
    {
    }
    #endregion

    #region 私有方法
    private static List<HoleInfo> GetGoalHoles(HoleInfo hole, double diameter)
    {
        return null;
    }

    /// <summary>
    /// Per hole: if any blue bolt is cached and IsSameSpecAsTargetBolt is not true, every blue bolt
    /// is appended again, so several holes give duplicates.
    /// </summary>
    private static List<BoltInfo> GetBoltsFromHoleGoals(List<HoleInfo> holes, double diameter, BoltInsertViewModel viewModel)
    {
        var result = new List<BoltInfo>();
        var cache = viewModel.CachedBoltInfos;

        // 逐一获取每种孔的红色螺栓,或者指定规格的螺栓,可以重复添加
        foreach (var goal in holes)
        {
            // BoltColor is compared as an OLE color integer, so values must be stored in ToOle
            // form.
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

                // Picks the widest red bolt, the shortest among equals; throws when the cache
                // holds no red bolt.
                result.Add(curBolts.First());
            }
        }

        return result;
    }

    /// <summary>
    /// Returns one bolt per hole, in hole order; throws when a hole has no matching cached bolt
    /// left.
    /// </summary>
    private static List<BoltInfo> GetFatherBoltsFromHoles(List<HoleInfo> holes, BoltInsertViewModel viewModel)
    {
        var bolts = viewModel.CachedBoltInfos
            .Where(x => holes.Any(hole => hole.HoleGUID == x.RootHole.HoleGUID)).ToList();
        List<BoltInfo> result = new List<BoltInfo>();

        foreach (HoleInfo hole in holes)
        {
            result.Add(bolts.First(x => x.RootHole.HoleGUID == hole.HoleGUID));
            // Removing the used bolt lets a hole listed twice receive its next bolt instead of the
            // same one.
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

    private static HoleInfo HoleOfBoltNearPlan(BoltInfo bolt, PlanInfo plan)
    {
        return null;
    }

    /// <summary>
    /// Equals the length of the vector Vector.ProjectionVector returns, since plan.Point is added
    /// and then subtracted.
    /// </summary>
    private static double HoleOfPlan(HoleInfo hole, PlanInfo plan)
    {
        return Vector3.Distance(createVector(hole, plan), plan.Point);
    }

    /// <summary>
    /// With useHoleNormal the hole normal is returned unchanged and the plan offset is ignored.
    /// </summary>
    private static Vector3 AbsoluteTempVectorByHole(HoleInfo hole, PlanInfo plan, bool useHoleNormal = false)
    {
        var vector = createVector(hole, plan);
        var vectorNormal = Vector.Normalize(vector);
        // Front side offsets by plan.Distance, otherwise one unit backward: vector (0,0,10),
        // Distance 5 gives (0,0,15); back side gives (0,0,9).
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

        // Made relative to plan.Point; result + plan.Point equals tempVector, and the sign flips
        // when Vector.IsVectorScale holds for vector and tempVector.
        var result = tempVector - plan.Point;
        if (Vector.IsVectorScale(vector, result + plan.Point)) result *= -1;

        return result;
    }

    private static void CD2AddComponent(Product activeProduct, BoltInsertViewModel viewModel, List<(HoleInfo Hole, BoltInfo Bolt)> targets, PlanInfo plan, bool useHoleNormal = false, bool forceRelative = false)
    {
    }

    /// <summary>
    /// Order is always Nut, Washer, Shim; empty when nothing is selected.
    /// </summary>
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
        return componentType switch
        {
            NutWasherComponentType.Nut => Str.NutConstrainName,
            NutWasherComponentType.Washer => Str.WasherConstrainName,
            NutWasherComponentType.Shim => Str.ShimConstrainName,
            _ => string.Empty
        };
    }

    private static object[] ComponentParamsFrom(HoleInfo hole, PlanInfo plan, double distance, bool useHoleNormal = false, bool forceRelative = false)
    {
        return null;
    }
    #endregion

    private static Product GetComponentFromPolymerizedLibrary(Product product, BoltInsertViewModel viewModel)
    {
        product.UseCatalog().FindClass(FolderType.Legacy, viewModel.ProductType)
            .GetComponent(product, viewModel.RootPath, viewModel.SpecificationPolymerizedLibrary[viewModel.Diameter], viewModel.Rule, viewModel.Suffix);
        return product.UseCatalog();
    }

    private static void RenameToolingBall(BoltInsertViewModel viewModel, string path)
    {
        // Only the text after the last '/' is kept; a path without '/' is used whole.
        var reName = path.Split('/');
        viewModel.VirtualPartBodyParameterName =
            "虚拟部体(" + viewModel.Diameter + " X " + viewModel.Length + ")" + "ꜝ" + reName[reName.Length - 1] + "ꜝ" +
            viewModel.ToringBallOrToringCylinder;
    }

    private static void UpdateComponentState(BoltInsertViewModel viewModel, int index, int count, string name)
    {
    }

    #region Common

    /// <summary>
    /// plan.Point shifted by the projection of the hole normal onto the plan normal.
    /// </summary>
    private static Vector3 createVector(HoleInfo hole, PlanInfo plan)
    {
        return plan.Point + Vector.ProjectionVector(hole.Normal, plan.Normal);
    }
    #endregion
}
