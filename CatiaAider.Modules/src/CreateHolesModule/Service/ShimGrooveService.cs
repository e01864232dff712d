/*
 * Builds rectangular groove sketches on faces selected in the active CATIA part and later renames
 * their size constraints. Both public creators read the selection as faces and derive a face
 * centre and a local frame from face normals. They then call CreateConstraintGrooveSketch, which
 * opens a sketch on the face, draws a centred rectangle, closes the sketch and adds four named
 * distance constraints through AddDimensionConstraints. Each finished groove is appended to the
 * static _createdGrooves list, whose position feeds the A9 name prefix. SwapLastGrooveDimensions
 * locks that list and prefixes '&' to the last groove's 矩形尺寸 constraints.
 */
using CatiaInterop.Shared.Base;
using CatiaInterop.Shared.Helpers;
using CatiaInterop.Shared.Models;
using INFITF;
using MECMOD;
using PARTITF;
using Prism.Events;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Windows.Xaml.Models;
using static CatiaAider.Modules.CreateHolesModule.Service.HoleService;
using Point2D = MECMOD.Point2D;

namespace CatiaAider.Modules.CreateHolesModule.Service;

/// <summary>
/// 在CATIA中为选定的沉头孔面创建导向槽
/// </summary>
public static class ShimGrooveService
{
    // 线程安全的槽列表管理
    private readonly static object _grooveLock = new object();
    /// <summary>
    /// Holds every groove created in this process, in creation order, and nothing here removes
    /// entries. A groove's index in this list is baked into its constraint names at creation and
    /// looked up again by IndexOf when swapping, so removing or reordering entries would make the
    /// swap miss its constraints.
    /// </summary>
    private static List<GrooveContext> _createdGrooves
        = new List<GrooveContext>();

    /// <summary>
    /// 创建单面导向槽
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int CreateGrooveFromSelectedFace(
        IEventAggregator eventAggregator,
        double length,
        double width,
        double depth)
    {
        try
        {
            // Runs before any CATIA call so the COM work below happens on an STA thread.
            ThreadHelper.EnsureSTA();

            //  获取当前文档和部件
            var doc = CatiaAppManager.Acd;
            var selection = doc.Selection;
            // Narrows the current selection to its faces; the loop then reads that result with
            // CATIA's 1-based Item indexing.
            selection.Search("Topology.Face,sel");

            //  验证选择是否有效
            if (selection.Count <= 0)
            {
                // With no face selected the method returns 0 and leaves the groove list untouched.
                return 0;
            }

            //  获取特征工厂
            var part = CatiaAppManager.Part;
            Body partBody = part.MainBody;

            ShapeFactory shapeFactory = (ShapeFactory)part.ShapeFactory;

            //  遍历选择的每个面创建导向槽
            for (int i = 1; i <= selection.Count; i++)
            {
                // Each face has its own try, so a face that fails is skipped and the remaining
                // faces still get grooves.
                try
                {
                    //获取选中的实体
                    INFITF.SelectedElement selectedElement = (INFITF.SelectedElement)selection.Item(i);

                    //  获取面的中心点和法向量
                    CatiaHelper.GetFaceCenterAndNormal(
                        selectedElement,
                        out Vector3 faceCenter, out Vector3 faceNormal);

                    //  将面法向量转换为深度方向（指向面内部）
                    Vector3 depthDirection = -faceNormal;

                    // 将长度方向作为起始方向; a face facing along it starts along X instead
                    Vector3 startDirection = MathF.Abs(depthDirection.Y) > 0.999f ? Vector3.UnitX : CatiaHelper.YOZUnitVector;

                    // 创建局部坐标系
                    Vector3 localX = startDirection;
                    // Y = X × depth and Z = X × Y. For example, X (0,1,0) and depth (0,0,-1) give
                    // Y (-1,0,0) and Z (0,0,1), which is the face normal again. The axes are unit
                    // only when X is unit and perpendicular to depth.
                    Vector3 localY = Vector3.Cross(localX, depthDirection);
                    Vector3 localZ = Vector3.Cross(localX, localY);

                    //  创建转换矩阵
                    Matrix4x4 localAxis = new Matrix4x4(
                        localX.X, localX.Y, localX.Z, 0f,
                        localY.X, localY.Y, localY.Z, 0f,
                        localZ.X, localZ.Y, localZ.Z, 0f,
                        faceCenter.X, faceCenter.Y, faceCenter.Z, 1f);

                    //  创建带约束的草图
                    var grooveSketch = CreateConstraintGrooveSketch(
                        part,
                        partBody,
                        shapeFactory,
                        selectedElement,
                        localAxis,
                        faceCenter,
                        localX,
                        localY,
                        length, width,
                        depth);

                    // Added only after the sketch and its constraints were built. The new index
                    // equals the list count that AddDimensionConstraints used for the name prefix.
                    _createdGrooves.Add(new GrooveContext(part, partBody, grooveSketch));
                }
                catch (Exception)
                {
                    continue;
                }
            }

            // Returns the size of the whole shared list, not the number made in this call: with
            // two grooves from earlier calls and one new face, the result is 3.
            return _createdGrooves.Count;
        }
        catch (Exception ex)
        {
            // Errors outside the per-face loop, such as a missing active document, are shown to
            // the user and reported as 0.
            MessageBoxHelper.TipMessage(ex.Message);
            return 0;
        }
    }

    /// <summary>
    /// 创建圆弧组合导向槽（圆弧面 + 平面组合）
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int CreateGrooveFromSelectedArcAndFace(
        IEventAggregator eventAggregator,
        double length,
        double width,
        double depth)
    {
        try
        {
            ThreadHelper.EnsureSTA();

            //  获取当前文档和部件
            var doc = CatiaAppManager.Acd;
            var selection = doc.Selection;
            // Uses the same face filter as the single-face path, but here the faces are then split
            // by type rather than processed one by one.
            selection.Search("Topology.Face,sel");

            //  验证选择数量
            if (selection.Count < 1)
            {
                return 0;
            }

            //  识别平面选择和弧面选择
            INFITF.SelectedElement planarSelection = null;
            // The first planar face supplies the groove centre and depth direction. The first
            // non-planar face supplies the start direction and the sketch support. If the
            // selection lacks either kind, the matching variable stays null when passed on below,
            // and any resulting exception ends in the catch at the bottom.
            INFITF.SelectedElement cylinderSelection = null;
            foreach (var item in selection.Elements()
                .Where(item => item.Value is INFITF.SelectedElement)
                .Select(item => (INFITF.SelectedElement)item.Value))
            {
                bool isPlane = CatiaHelper.IsPlanarFace(item);
                if (isPlane)
                {
                    // ??= keeps the first match, so extra faces of the same kind are ignored.
                    planarSelection ??= item;
                }
                else
                {
                    cylinderSelection ??= item;
                }
            }

            //  获取特征工厂
            var part = CatiaAppManager.Part;
            Body partBody = part.MainBody;

            //  计算槽的几何参数
            CatiaHelper.GetFaceCenterAndNormal(planarSelection,
                out Vector3 planeCenter,
                out Vector3 planeNormal);

            CatiaHelper.GetFaceCenterAndNormal(cylinderSelection,
                out Vector3 cylinderCenter,
                out Vector3 cylinderNormal);

            //  将面法向量转换为深度方向（指向面内部）
            Vector3 cylinderZ = Vector3.Cross(cylinderNormal, Vector3.UnitX);
            // Equals (n×X)×n = X(n·n) − n(X·n), the X axis with its part along the arc-face normal
            // n removed. For n (0,0,1), n×X is (0,1,0) and (0,1,0)×n is (1,0,0). If n is parallel
            // to X, both products are zero. Unlike depthDirection, this vector is not normalized.
            Vector3 startDirection = Vector3.Cross(cylinderZ, cylinderNormal);
            Vector3 depthDirection = Vector3.Normalize(-planeNormal);

            // 创建局部坐标系
            Vector3 localX = startDirection;
            // Same frame rule as the single-face path: Y = X × depth and Z = X × Y, with the
            // planar face centre as origin.
            Vector3 localY = Vector3.Cross(localX, depthDirection);
            Vector3 localZ = Vector3.Cross(localX, localY);

            // 创建转换矩阵
            Matrix4x4 localAxis = new Matrix4x4(
                localX.X, localX.Y, localX.Z, 0f,
                localY.X, localY.Y, localY.Z, 0f,
                localZ.X, localZ.Y, localZ.Z, 0f,
                planeCenter.X, planeCenter.Y, planeCenter.Z, 1f);

            //  创建草图优先创建弧面
            var grooveSketch = CreateConstraintGrooveSketch(part, partBody,
                (ShapeFactory)part.ShapeFactory,
                cylinderSelection, localAxis,
                planeCenter, localX, localY,
                length, width, depth);

            // Only one groove is made per call, however many faces were selected.
            _createdGrooves.Add(new GrooveContext(part, partBody, grooveSketch));

            return _createdGrooves.Count;
        }
        catch (Exception ex)
        {
            MessageBoxHelper.TipMessage($"导向槽创建失败: {ex.Message}");
            return 0;
        }
    }

    /// <summary>
    /// Returns a closed rectangle sketch on the given face. length, width and depth are folded into
    /// two edge lengths. The sketch's absolute axis is set from originMat through NewWorld before
    /// drawing, so rectangle coordinates are relative to that frame.
    /// </summary>
    private static Sketch CreateConstraintGrooveSketch(
        Part part,
        Body partBody,
        ShapeFactory shapeFactory,
        INFITF.SelectedElement selectedElement,
        Matrix4x4 originMat,
        Vector3 rotateCenter, Vector3 leftDirection, Vector3 downDirection,
        double length, double width, double depth,
        string suffix = "_平面")
    {
        // 尺寸断定
        double longEdge = Math.Max(length, depth) + width;
        // width is added to both sides: length 20, depth 8 and width 6 give longEdge 26 and
        // shortEdge 14. Swapping length and depth gives the same rectangle.
        double shortEdge = Math.Min(length, depth) + width;

        //  创建草图支持在绕X轴旋转之前创建
        Sketch grooveSketch = part.MainBody.Sketches.Add(selectedElement.Value as Face);

        //  计算变换矩阵
        Matrix4x4 newMat = originMat.NewWorld(rotateCenter,
            rotateCenter.GetVector(longEdge, leftDirection),
            rotateCenter, leftDirection, downDirection);

        // Sets the sketch frame before OpenEdition, so the points below are placed in the new
        // frame.
        grooveSketch.SetAbsoluteAxisData(newMat);
        // Every 2D element below is created through this factory and must be made before
        // CloseEdition.
        Factory2D grooveSketchFt = grooveSketch.OpenEdition();

        //  创建导向槽矩形（以轴承座孔中心为中心）
        Point2D p55 = grooveSketchFt.CreatePoint(-longEdge / 2, shortEdge / 2);
        Point2D p66 = grooveSketchFt.CreatePoint(longEdge / 2, shortEdge / 2);
        Point2D p77 = grooveSketchFt.CreatePoint(longEdge / 2, -shortEdge / 2);
        Point2D p88 = grooveSketchFt.CreatePoint(-longEdge / 2, -shortEdge / 2);

        // A diagonal from the top-left to the bottom-right corner. Its end points are then rebound
        // to p55 and p77, so it stays tied to those corners.
        Line2D L222 = grooveSketchFt.CreateLine(
            -longEdge / 2, shortEdge / 2, longEdge / 2, -shortEdge / 2);

        L222.EndPoint = p77;
        L222.StartPoint = p55;

        //  获取轮廓线
        Line2D line2D7 = CreateLine(p55, p66, grooveSketchFt, suffix + "矩形4");
        Line2D line2D8 = CreateLine(p66, p77, grooveSketchFt, suffix + "矩形3");
        Line2D line2D9 = CreateLine(p77, p88, grooveSketchFt, suffix + "矩形2");
        Line2D line2D10 = CreateLine(p88, p55, grooveSketchFt, suffix + "矩形1");

        // Editing is closed and the sketch updated before constraints are added, since they
        // reference the finished lines. AddDimensionConstraints then receives the top and bottom
        // edges with longEdge, and the right and left edges with shortEdge.
        grooveSketch.CloseEdition();
        CatiaHelper.Update(grooveSketch);

        //  添加尺寸约束
        AddDimensionConstraints(part, grooveSketch,
            line2D7, line2D9, line2D8, line2D10,
            longEdge, shortEdge);

        //  更新草图
        CatiaHelper.Update(grooveSketch);
        CatiaHelper.Update(partBody);
        return grooveSketch;
    }

    /// <summary>
    /// 修改最后创建的导向槽的长宽尺寸
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int SwapLastGrooveDimensions()
    {
        try
        {
            // The only place that locks the list. Reading the last entry and renaming its
            // constraints happen under the same lock.
            lock (_grooveLock)
            {
                // An empty list shows a message and returns 0 without touching the model.
                if (_createdGrooves.Count == 0)
                {
                    MessageBoxHelper.TipMessage("没有找到可修改的导向槽");
                    return 0;
                }

                //  获取最后创建的导向槽
                var lastGroove = _createdGrooves[^1];

                //  交换尺寸约束
                SwapGrooveDimensions(lastGroove);

                //  更新模型
                CatiaHelper.Update(lastGroove.Part);
                CatiaHelper.Update(lastGroove.Body);

                // Returns the list size, which the swap leaves unchanged.
                return _createdGrooves.Count;
            }
        }
        catch (Exception ex)
        {
            MessageBoxHelper.TipMessage($"修改导向槽尺寸失败: {ex.Message}");
            return 0;
        }
    }

    /// <summary>
    /// 尺寸约束标记符
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void SwapGrooveDimensions(GrooveContext groove)
    {
        //  获取所有约束
        Constraints constraints = groove.Part.Constraints;
        // Matches only this groove's names, which end in its prefix (A9 and its place in the list)
        // and 矩形尺寸1 or 矩形尺寸2, ignoring case. Each call prepends one more '&' to each match.
        string namePrefix = $"A9{_createdGrooves.IndexOf(groove)}";
        // Names are compared by suffix, so leading '&' characters added by earlier marks do not
        // stop a match.
        var validConstraints = constraints.ToEnumerable<Constraint>(c => c.Name switch
        {
            string name when name.EndsWith($"{namePrefix}矩形尺寸1", StringComparison.OrdinalIgnoreCase) => true,
            string name when name.EndsWith($"{namePrefix}矩形尺寸2", StringComparison.OrdinalIgnoreCase) => true,
            _ => false,
        }).ToList<Constraint>();

        foreach (var constraint in validConstraints)
        {
            MarkConstraint(constraint);
        }
    }

    /// <summary>
    /// 将约束名加"&#x26;"（导向槽方向修正用）
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Constraint MarkConstraint(Constraint c)
    {
        // Prepends one '&' per call and keeps the rest of the name, so suffix matching still
        // works. Constraints 矩形1 and 矩形2 get one '&' at creation; for example, A90矩形1 becomes
        // &A90矩形1.
        c.Name = $"&{c.Name}";

        return c;
    }

    /// <summary>
    /// 添加导向槽矩形与孔的定位关系
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void AddDimensionConstraints(
        Part part, Sketch sketch,
        Line2D line1, Line2D line2, Line2D line3, Line2D line4,
        double width, double height)
    {
        // Builds the four edge constraints on the part's constraint collection. width applies to
        // the first two lines and height to the last two.
        Constraints constraints = part.Constraints;

        // 平移矩阵
        Vector3 position = AdvancedMath.ExtractPositionVector(sketch.AbsoluteAxis);
        // The same fixed matrix is passed to every ConstraintFlip call below.
        Matrix3x3 dimetricView = new Matrix3x3(
            1.0f, -0.9998f, 0.0174972f,
            0.0174525f, 0.0174446f, 0.99969f,
            -0.999848f, -0.0174452f, 0.0174732f);
        Matrix3x3 ccordRotate = new Matrix3x3(
            AdvancedMath.XDirection,
            AdvancedMath.YDirection,
            AdvancedMath.ZDirection);
        // The sketch origin rotated into the frame of the three direction axes. The first two
        // constraints use this vector and its negation.
        Vector3 vector = position.ApplyRotation(ccordRotate);

        // Uses the count before this groove is added to the list, which is the index it then
        // receives. With two grooves already recorded the prefix is A92, matching IndexOf in
        // SwapGrooveDimensions.
        string namePrefix = ($"A9{_createdGrooves.Count}");

        //  创建距离约束1
        Reference refLine2D7 = part.CreateReferenceFromObject(line1);
        // Each line gets one distance constraint. The flip flag runs false, true for the first
        // pair and true, false for the second.
        Constraint c67 = CreateCoincidenceDistanceConstraint(constraints,
            refLine2D7,
            vector, width, $"{namePrefix}矩形1");
        CatiaDebugPro.ConstraintFlip(c67, dimetricView, false);

        //  创建距离约束2
        Reference refLine2D9 = part.CreateReferenceFromObject(line2);
        Constraint c68 = CreateCoincidenceDistanceConstraint(constraints,
            refLine2D9,
            -vector, width, $"{namePrefix}矩形2");
        CatiaDebugPro.ConstraintFlip(c68, dimetricView, true);

        //  将尺寸约束标记（方便切换）
        MarkConstraint(c67);
        // Only the first two constraints are marked at creation; the 矩形尺寸 pair is marked later by
        // SwapGrooveDimensions.
        MarkConstraint(c68);

        //  创建距离约束3
        var orientationVector = position.ApplyRotation(ccordRotate, true).GetVector(height);
        Reference refLine2D8 = part.CreateReferenceFromObject(line3);
        // The 矩形尺寸1 and 矩形尺寸2 suffixes are the ones SwapGrooveDimensions searches for.
        Constraint c1 = CreateCoincidenceDistanceConstraint(constraints,
            refLine2D8,
            orientationVector, height, $"{namePrefix}矩形尺寸1");
        CatiaDebugPro.ConstraintFlip(c1, dimetricView, true);

        //  创建距离约束4
        Reference refLine2D10 = part.CreateReferenceFromObject(line4);
        Constraint c2 = CreateCoincidenceDistanceConstraint(constraints,
            refLine2D10,
            -orientationVector, height, $"{namePrefix}矩形尺寸2");
        CatiaDebugPro.ConstraintFlip(c2, dimetricView, false);
    }

    #region [辅助方法]

    /// <summary>
    /// 将带有相同尺寸的孔（半径与两侧距离相同，且成一条线上的）分到一组
    /// </summary>
    private static List<HoleGroup> GenerateParallelHoleSpaceInfos(
       List<HoleInfo> holes, PlanInfo sketchInfo)
    {
        // Null or empty input gives an empty list rather than an exception.
        if (holes == null || holes.Count == 0)
        {
            return new List<HoleGroup>();
        }

        var optimalOrientation = new Matrix3x3(
            AdvancedMath.XDirection,
            AdvancedMath.YDirection,
            AdvancedMath.ZDirection).Determined();

        // Each hole's offset from the sketch position is rotated into the axis frame and tested
        // with IsUpward. Upward holes and, below, the rest are each sorted by Distance.
        var upHoles = holes.Where(j =>
        {
            Vector3 twoPointOrientation = j.Position - sketchInfo.Position;
            Vector3 origin = twoPointOrientation.ApplyRotation(optimalOrientation);

            return sketchInfo.IsUpward(origin);
        })
        .OrderBy(j => j.Distance).ToList<HoleInfo>();
        var downHoles = holes.Where(j =>
        {
            Vector3 twoPointOrientation = j.Position - sketchInfo.Position;
            Vector3 origin = twoPointOrientation.ApplyRotation(optimalOrientation);

            return !sketchInfo.IsUpward(origin);
        })
        .OrderBy(j => j.Distance).ToList<HoleInfo>();
        // Upward holes come first, then the others, so the grouping below keeps an upward hole as
        // a size's representative whenever one exists.
        var iHollowInfos = upHoles.Concat(downHoles).ToList();

        // 排除"SD孔"只取单端沉头孔，按尺寸分组
        var groups = iHollowInfos
            .Where(t => !t.HoleName.EndsWith("SD孔", StringComparison.OrdinalIgnoreCase))
            .GroupBy(t => $"{t.Radius}_{t.TwoSideDistanceForwardOrDownward:f4}_{t.TwoSideDistanceReversedOrCeiling:f4}")
            .Select(group => group.FirstOrDefault())
            .ToList();

        // One group per distinct key, represented by its first hole. Corners needs at least three
        // entries. Depth is Distance minus TwoSideDistanceForwardOrDownward; for example, 30 and
        // 12 give 18.
        return [.. groups.Select((t, i) =>
        {
            return new HoleGroup(
                t,
                sketchInfo.Corners[0], sketchInfo.Corners[1],
                sketchInfo.Corners[2],
                (double)t.Distance - (double)t.TwoSideDistanceForwardOrDownward);
        })];
    }

    /// <summary>
    /// 判断孔信息是否有效
    /// </summary>
    private static bool IsValidHole(HoleInfo holeInfo)
    {
        // Rejects holes with zero or negative radius or depth, and null or empty names.
        if (holeInfo.Radius <= 0 || holeInfo.Depth <= 0 || string.IsNullOrEmpty(holeInfo.HoleName))
        {
            return false;
        }

        var distanceFromArc = Math.Abs((double)holeInfo.Distance - (double)holeInfo.TwoSideDistanceForwardOrDownward);
        // Any non-zero difference passes; in practice only a Distance equal to the forward
        // distance fails.
        return Math.Abs(distanceFromArc) > double.Epsilon;
    }

    /// <summary>
    /// 排除"SD孔"，只保留单端沉头孔
    /// </summary>
    private static bool IsSingleSideHole(HoleInfo holeInfo)
    {
        return !holeInfo.HoleName.EndsWith("SD孔", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// 获取并分组更新用孔
    /// </summary>
    private static List<HoleInfo> GetAndGroupHoles(
        IEnumerable<HoleInfo> holeInfos)
    {
        // Validity is checked first because IsSingleSideHole reads HoleName without a null check,
        // and IsValidHole has already dropped null and empty names.
        var validHoles = holeInfos.Where(IsValidHole)
        .ToList<HoleInfo>();

        // 排除"SD孔"只取单端沉头孔，按尺寸分组
        var groupedHoles = validHoles
            .Where(IsSingleSideHole)
            .GroupBy(GetValueWithPrecision)
            .Select(group => group.FirstOrDefault())
            .ToList<HoleInfo>();
        // Keys format both distances to four decimals, so 12.50001 and 12.50004 share a group
        // while 12.5001 does not. The radius uses default formatting.
        return [.. groupedHoles];
    }

    /// <summary>
    /// 尺寸值精度
    /// </summary>
    private static string GetValueWithPrecision(HoleInfo t) => $"{t.Radius}_{t.TwoSideDistanceForwardOrDownward:f4}_{t.TwoSideDistanceReversedOrCeiling:f4}";

    /// <summary>
    /// 创建线两点函数
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Line2D CreateLine(Point2D start, Point2D end,
        Factory2D geometryFactory, string name)
    {
        // Reads each point's current coordinates, two values returned as objects, to place the new
        // line.
        object[] startCoords = new object[2];
        start.GetCoordinates(startCoords);
        object[] endCoords = new object[2];
        end.GetCoordinates(endCoords);

        Line2D line2d = geometryFactory.CreateLine(
            Convert.ToDouble(startCoords[0]), Convert.ToDouble(startCoords[1]),
            Convert.ToDouble(endCoords[0]), Convert.ToDouble(endCoords[1]));
        // Rebinding the end points to the given points makes the edge share them with neighbouring
        // edges, which joins the rectangle's corners.
        line2d.StartPoint = start;
        line2d.EndPoint = end;
        return line2d;
    }

    #endregion

    /// <summary>
    /// 已创建的导向槽（部件、几何体与草图）
    /// </summary>
    private sealed class GrooveContext
    {
        /// <summary>
        /// Keeps the part, body and sketch of one created groove, so later calls can update it and
        /// rename its constraints without a new selection.
        /// </summary>
        public GrooveContext(Part part, Body body, Sketch sketch)
        {
            Part = part;
            Body = body;
            Sketch = sketch;
        }

        public Part Part { get; }

        public Body Body { get; }

        public Sketch Sketch { get; }
    }

    /// <summary>
    /// 同尺寸孔分组信息
    /// </summary>
    private sealed class HoleGroup
    {
        /// <summary>
        /// Holds one representative hole with the first three plane corners and a derived depth.
        /// </summary>
        public HoleGroup(HoleInfo holeInfo, Vector3 origin, Vector3 direction, Vector3 axis, double depth)
        {
            HoleInfo = holeInfo;
            Origin = origin;
            Direction = direction;
            Axis = axis;
            Depth = depth;
        }

        public HoleInfo HoleInfo { get; }

        public Vector3 Origin { get; }

        public Vector3 Direction { get; }

        public Vector3 Axis { get; }

        public double Depth { get; }
    }
}
