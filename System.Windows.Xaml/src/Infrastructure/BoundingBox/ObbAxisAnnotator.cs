/*
 * Turns an oriented box into three on-image dimension labels, one per axis. For each axis it takes
 * the two face centers: center minus and plus the axis direction times half the matching
 * dimension. It transforms them by the model-view matrix, projects them to bitmap pixels and maps
 * them into the cropped image. Each label carries the projected ends, their midpoint, the real
 * length as text and the axis name.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using CatiaInterop.Shared.Models;

namespace System.Windows.Xaml.Infrastructure.BoundingBox;

/// <summary>
/// OBB 真实轴长度标注计算
/// 根据 OBB 几何 + 投影锚点，生成 AxisDimensionInfo 列表(x/y/z)。
/// </summary>
public static class ObbAxisAnnotator
{
    /// <summary>
    /// Index i names AxisDirections[i] and the matching Dimensions component.
    /// </summary>
    private static readonly string[] AxisNames = ["x", "y", "z"];

    /// <summary>
    /// 计算三个轴向的 AxisDimensionInfo，Text 为真实轴长度(mm)。
    /// </summary>
    /// <param name="obb">OBB 几何信息</param>
    /// <param name="proj">已投影的锚点（X/Y 为位图坐标）</param>
    /// <param name="cropRect">裁剪区域 (srcX, srcY, srcW, srcH)</param>
    /// <param name="cropScale">裁剪缩放比例</param>
    /// <param name="cropOffsetX">水平偏移量（居中 padding）</param>
    /// <param name="cropOffsetY">垂直偏移量</param>
    public static List<AxisDimensionInfo> GetAxisMidPt(
        ObbGeometry obb,
        BoundingBoxProjectionData proj,
        ValueTuple<int, int, int, int> cropRect,
        double cropScale,
        int cropOffsetX,
        int cropOffsetY)
    {
        var (srcX, srcY, srcW, srcH) = cropRect;
        var results = new List<AxisDimensionInfo>();
        var half = 0.5f;

        // Entries 2i and 2i+1 are the negative and positive ends of axis i; with center at the
        // origin, axis (1,0,0) and width 40, entries 0 and 1 are (-20,0,0) and (20,0,0).
        // AxisDirections must hold at least three vectors.
        var localPoints = new Vector3[6];
        localPoints[0] = obb.AxisDirections[0] * (-1) * (float)(half * obb.Dimensions.X) + (Vector3)obb.Center;
        localPoints[1] = obb.AxisDirections[0] * (1) * (float)(half * obb.Dimensions.X) + (Vector3)obb.Center;
        localPoints[2] = obb.AxisDirections[1] * (-1) * (float)(half * obb.Dimensions.Y) + (Vector3)obb.Center;
        localPoints[3] = obb.AxisDirections[1] * (1) * (float)(half * obb.Dimensions.Y) + (Vector3)obb.Center;
        localPoints[4] = obb.AxisDirections[2] * (-1) * (float)(half * obb.Dimensions.Z) + (Vector3)obb.Center;
        localPoints[5] = obb.AxisDirections[2] * (1) * (float)(half * obb.Dimensions.Z) + (Vector3)obb.Center;

        var worldPoints = new Vector3[6];
        for (var i = 0; i < 6; i++)
            worldPoints[i] = Vector3.Transform(localPoints[i], proj.ModelViewMatrix);

        var projectedPoints = new System.Drawing.PointF[6];
        for (var i = 0; i < 6; i++)
        {
            // With srcX 100, cropScale 0.5 and cropOffsetX 20, a projected x of 300 becomes (300 -
            // 100) * 0.5 + 20 = 120.
            var p = PerspectiveProjection.Project(worldPoints[i], proj.ViewportPerspectiveFB,
                proj.PerspectiveSceneRatio, proj.ImageWidth, proj.ImageHeight);
            // The projected bitmap coordinates are shifted by the crop origin, multiplied by cropScale and offset by the padding.
            projectedPoints[i] = new System.Drawing.PointF(
                (p.X - srcX) * (float)cropScale + cropOffsetX,
                (p.Y - srcY) * (float)cropScale + cropOffsetY);
        }

        // Text is the unprojected world length with up to three decimals in invariant culture, so
        // 123.45678 gives 123.457 and 120 gives 120; Mid is the plain average of the projected
        // ends.
        results.Add(new AxisDimensionInfo(
            Axis: obb.AxisDirections[0],
            Start: new PointXY(projectedPoints[0].X, projectedPoints[0].Y),
            End: new PointXY(projectedPoints[1].X, projectedPoints[1].Y),
            Text: obb.Dimensions.X.ToString("0.###", CultureInfo.InvariantCulture),
            WorldLen: obb.Dimensions.X,
            Mid: new PointXY((projectedPoints[0].X + projectedPoints[1].X) / 2, (projectedPoints[0].Y + projectedPoints[1].Y) / 2),
            XFormatted: AxisNames[0]));

        results.Add(new AxisDimensionInfo(
            Axis: obb.AxisDirections[1],
            Start: new PointXY(projectedPoints[2].X, projectedPoints[2].Y),
            End: new PointXY(projectedPoints[3].X, projectedPoints[3].Y),
            Text: obb.Dimensions.Y.ToString("0.###", CultureInfo.InvariantCulture),
            WorldLen: obb.Dimensions.Y,
            Mid: new PointXY((projectedPoints[2].X + projectedPoints[3].X) / 2, (projectedPoints[2].Y + projectedPoints[3].Y) / 2),
            XFormatted: AxisNames[1]));

        results.Add(new AxisDimensionInfo(
            Axis: obb.AxisDirections[2],
            Start: new PointXY(projectedPoints[4].X, projectedPoints[4].Y),
            End: new PointXY(projectedPoints[5].X, projectedPoints[5].Y),
            Text: obb.Dimensions.Z.ToString("0.###", CultureInfo.InvariantCulture),
            WorldLen: obb.Dimensions.Z,
            Mid: new PointXY((projectedPoints[4].X + projectedPoints[5].X) / 2, (projectedPoints[4].Y + projectedPoints[5].Y) / 2),
            XFormatted: AxisNames[2]));

        // Always three entries, in x, y, z order.
        return results;
    }
}
