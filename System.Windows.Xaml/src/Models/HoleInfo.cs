/*
 * Models a cylindrical hole as two end points Pt1 and Pt2, plus a radius, an axis Direction, a
 * centre COG and a Height. It builds lists of these holes from arcs, from hole features read
 * through the CATIA selection, or from pairs of cylinders. The cylinder-based builders compare
 * each unordered pair once and match on direction, and for GetHoleInfosByCyls also on radius. They
 * skip candidates whose end points already lie within a tolerance of a kept hole, so the output
 * depends on input order. CombineTwoHoles compares two holes of matching radius and direction and
 * reports which one to keep or drop. When the two only partly overlap, it lengthens the base hole
 * in place.
 */
using ProductStructureTypeLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using CATIAHelper;
using INFITF;
using System.Windows.Xaml.Services;
using System.Windows.Xaml.Using;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace System.Windows.Xaml.Models
{
    /// <summary>
    /// Every property has a public setter, and only the constructors, AddHeight and the builders
    /// set Pt1, Pt2, COG, Direction and Height together, so code that moves one end point has to
    /// update the dependent values itself.
    /// </summary>
    public class HoleInfo
    {
        public enum UpdateStates { [Description("已更新")] Updated = 0, [Description(("原始孔"))] Origin, [Description("被抛弃的孔")] Removed, }
        public enum MatchStates { [Description("已配对")] Matched = 0, [Description("未配对")] UnMatched, Removed, }

        /// <summary>
        /// Static, so it is shared by every HoleInfo rather than kept per hole.
        /// </summary>
        public static int Count { get; set; }

        public double EdgeArcAngle { get; set; }
        public Vector3 Direction { get; set; }
        public Vector3 COG { get; set; }
        /// <summary>
        /// Defaults to 20, the same as the holeHeight default of GetHoleInfosByArcsAndDirection.
        /// </summary>
        public double Height { get; set; } = 20;
        public bool IsCounterbored { get; set; }

        public string PartNumber { get; set; }
        public string InstanceName { get; set; }
        public double Radius { get; set; } = 0;
        public Vector3 Pt1 { get; set; }
        public Vector3 Pt2 { get; set; }
        /// <summary>
        /// Every new hole starts UnMatched until other code changes it.
        /// </summary>
        public MatchStates MatchState { get; set; } = MatchStates.UnMatched;
        /// <summary>
        /// Has no initializer, so a new hole starts at Updated, the enum value 0.
        /// </summary>
        public UpdateStates UpdateState { get; set; }

        /// <summary>Tells one hole from another when the same hole is listed more than once.</summary>
        public string HoleGUID { get; set; } = Guid.NewGuid().ToString();

        /// <summary>The hole's axis direction, under the name the placing code uses.</summary>
        public Vector3 Normal { get => Direction; set => Direction = value; }

        /// <summary>The hole's centre (COG under the name the shim-groove grouping reads).</summary>
        public Vector3 Position { get => COG; set => COG = value; }
        /// <summary>The hole's length (Height under the name the shim-groove grouping reads).</summary>
        public double Depth { get => Height; set => Height = value; }
        public string HoleName { get; set; }
        /// <summary>Distance of the hole from the sketch plane, and to the two sides it lies between.</summary>
        public double Distance { get; set; }
        public double TwoSideDistanceForwardOrDownward { get; set; }
        public double TwoSideDistanceReversedOrCeiling { get; set; }


        /// <summary>
        /// 将孔增高（沿着中心轴方向）
        /// </summary>
        /// <param name="space"></param>
        /// <param name="throughHole"></param>
        public void AddHeight(int space, HoleInfo throughHole)
        {
            // When throughHole is non-null nothing changes. Pt1 stays fixed, so the hole grows
            // from its Pt2 end; for example Height 20, space 5, Direction (0,0,1), COG (0,0,10)
            // and Pt2 (0,0,20) become Height 25, COG (0,0,12.5) and Pt2 (0,0,25).
            if (throughHole == null)
            {
                // A zero-height hole takes space as its height; otherwise space is added. Both
                // branches then move Pt2 by space and COG by half of space along Direction.
                if (Height == 0)
                {
                    Height = space;
                    // The shift equals space in length only when Direction is a unit vector.
                    COG += Direction * space / 2;
                    Pt2 += Direction * space;
                }
                else
                {
                    Height += space;
                    COG += Direction * space / 2;
                    Pt2 += Direction * space;
                }
            }
        }

        public HoleInfo()
        {

        }
        /// <summary>
        /// Centres the hole on the arc centre and spreads it half the height each way along
        /// holeDirection. isAsFullHole only affects IsCounterbored, which is already false by
        /// default.
        /// </summary>
        public HoleInfo(ArcInfo arcInfo, Vector3 holeDirection, double height, bool isAsFullHole)
        {
            if (isAsFullHole)
            {
                IsCounterbored = false;
            }
            PartNumber = arcInfo.PartNumber;
            InstanceName = arcInfo.InstanceName;
            Radius = arcInfo.Radius;
            // Example: centre (0,0,0), direction (0,0,1) and height 20 give Pt1 (0,0,-10) and Pt2
            // (0,0,10).
            Pt1 = arcInfo.Center - holeDirection * (float)height / 2;
            Pt2 = arcInfo.Center + holeDirection * (float)height / 2;
            Direction =holeDirection;
            EdgeArcAngle = arcInfo.Angle;
            COG = arcInfo.Center;
            Height = height;
        }
        /// <summary>
        /// The second cylinder is optional and contributes only its radius.
        /// </summary>
        public HoleInfo(CylInfo cyl, CylInfo cyl2 = null)
        {
            PartNumber = cyl.PartNumber;
            InstanceName = cyl.InstanceName;
            Pt1=cyl.Pt1;
            Pt2=cyl.Pt2;
            Radius = cyl.Radius;
            // Direction and COG come from the cylinder's centre points, while Pt1 and Pt2 are
            // copied from its own Pt1 and Pt2. COG is the axis midpoint only when Height equals
            // the distance between the centre points.
            Direction = (cyl.CenterPt2 - cyl.CenterPt1).Normalized_s();
            COG = cyl.CenterPt1 + Direction * (float)cyl.Height/2;
            Height = cyl.Height;
            if (cyl2 != null)
            {
                // The wider of the two cylinders wins; radii 3 and 4 give 4.
                this.Radius = Math.Max(Radius, cyl2.Radius);
            }
        }

        /// <summary>
        /// Keeps only arcs whose Axis passes IsAlmostSame against holeDirection, and turns each
        /// kept arc into a hole of holeHeight centred on the arc. An empty arc list gives an empty
        /// list.
        /// </summary>
        public static List<HoleInfo> GetHoleInfosByArcsAndDirection(List<ArcInfo> arcInfos, Vector3 holeDirection, double holeHeight=20 , bool isAsFullHole = false)
        {

            var holes=new List<HoleInfo>();
            holes= arcInfos.Where(r => holeDirection.IsAlmostSame(r.Axis)  )
                    .Select(w => new HoleInfo(w, holeDirection, holeHeight, isAsFullHole))
                    .ToList();
            return holes;
        }

        #region 根据孔特征链直接生成自定义孔类型列表
        /// <summary>
        /// For each selected product, runs a selection search scoped to its part number and
        /// collects the Hole features found. Each feature then becomes a HoleInfo built from the
        /// values parsed out of its name and from its limit points.
        /// </summary>
        public static List<HoleInfo> GetHoleInfosByHoleFeature(List<Product> selectedProducts)
        {
            var selection = Global.ActiveDoc.Selection;
            var holeInfos=new List<HoleInfo>();
            selectedProducts.ForEach(x =>
            {
                // The shared document selection is read straight after this search, before the
                // next product searches again, so the loop below sees only this product's results.
                selection.Search($"型式 == 孔特征属性,all in {x.PartNumber} ");
                var holes = new List<HybridShapeTypeLib.Hole>();
                // CATIA selection items are numbered from 1 to Count.
                for (var i = 1; i <= selection.Count; i++)
                {
                    if (selection.Item2(i).LeafProduct is HybridShapeTypeLib.Hole hole)
                    {
                        holes.Add(hole);
                    }
                }

                holes.ForEach(h =>
                {
                    HoleInfo holeInfo = new HoleInfo();
                    holeInfo.PartNumber = x.PartNumber;
                    // Takes the text before the first ';', splits it on ',' and picks bindings by
                    // the Hole_Type_Name positions. Each value is the text after the last '='.
                    // double.Parse throws on non-numeric text, and a name with too few bindings
                    // throws on the index.
                    var bindings = h.Name.Split(';')[0].Split(',');
                    var radiusBinding = bindings[(int)Hole_Type_Name.semi_diameter];
                    var baseBinding = bindings[(int)Hole_Type_Name.limit_depth];
                    var radiusValue = double.Parse(radiusBinding.Split('=')[^1]);
                    var baseValue = double.Parse(baseBinding.Split('=')[^1]);
                    // Dividing by 1000 turns a parsed value of 5 into 0.005.
                    holeInfo.Radius =radiusValue /1000;
                    holeInfo.Height = baseValue /1000;

                    var direction = new double[] { 0, 0, 0 };
                    var startPts =new double[] { 0, 0, 0 };
                    var endPts = new double[] { 0, 0, 0 };
                    h.Center.GetCoordinates(startPts);
                    h.Direction.GetComponents(direction);
                    h.FirstLimitPoint.GetCoordinates(startPts);
                    h.SecondLimitPoint.GetCoordinates(endPts);

                    // Points are scaled by 1/1000, while the direction components are stored
                    // unscaled.
                    holeInfo.COG = new Vector3((float)startPts[0], (float)startPts[1], (float)startPts[2])/1000 ;
                    holeInfo.Direction=new Vector3((float)direction[0], (float)direction[1], (float)direction[2]);
                    holeInfo.Pt1 = new Vector3((float)startPts[0], (float)startPts[1], (float)startPts[2])/1000;
                    holeInfo.Pt2 = new Vector3((float)endPts[0], (float)endPts[1], (float)endPts[2]) /1000;
                    holeInfos.Add(holeInfo);
                });
            });




            return holeInfos;
        }

        #endregion 根据孔特征链直接生成自定义孔类型列表

        /// <summary>
        /// For each selected product, reads each found product's "holeType" body and turns each
        /// HybridShapePad in it into a hole, measured from the pad's start point, start plane
        /// normal, first-limit length and profile radius.
        /// </summary>
        public static List<HoleInfo> GetHoleInfosByHoleFeatureOld(List<Product> selectedProducts)
        {
            var selection = Global.ActiveDoc.Selection;
            var holeInfos=new List<HoleInfo>();
            selectedProducts.ForEach(x =>
            {
                var holeInfosTemp=new List<HoleInfo>();
                selection.Search($"型式 == 孔特征属性,all in {x.PartNumber} ");
                var users = new List<Product>();
                for (var i = 1; i <= selection.Count; i++)
                {
                    if (selection.Item2(i).LeafProduct is Product anyObject)
                    {
                        users.Add(anyObject);
                    }
                }
                users.ForEach(u =>
                {
                    var holeFeature = (MECMOD.Body)u.GetTechnologicalObject("holeType");
                    HoleInfo? holeInfo = null;
                    // Shapes are numbered from 1; shapes that are not pads are passed over.
                    for (var i = 1; i <= holeFeature.Shapes.Count; i++)
                    {
                        if (holeFeature.Shapes.Item(i) is HybridShapeTypeLib.HybridShapePad pad)
                        {
                            // A pad is used only when no hole already gathered for this product
                            // has a COG matching the pad's start point.
                            var holeinfo = holeInfosTemp.FirstOrDefault(h => h.COG.IsAlmostSame(pad.StartPoint));
                            if(holeinfo==null )
                            {
                                holeInfo = new HoleInfo() { PartNumber = u.PartNumber };
                                holeInfo.Height = pad.FirstLimit.Dimension.Value / 1000;
                                pad.Profile.SubElements.Item(1);
                                // A circle gives its radius and an ellipse its minor radius, both
                                // divided by 1000; any other profile leaves Radius at 0.
                                switch (pad.Profile.SubElements.Item(1))
                                {
                                    case HybridShapeTypeLib.HybridShapeCircle circle:
                                        holeInfo.Radius = circle.Radius.Value / 1000;
                                        break;
                                    case HybridShapeTypeLib.HybridShapeEllipse ellipse:
                                        holeInfo.Radius = ellipse.MinorRadius.Value / 1000;
                                        break;
                                    default:
                                        break;
                                }

                                var direction = new double[] { 0, 0, 0 };
                                var startPts = new double[] { 0, 0, 0 };
                                var endPts = new double[] { 0, 0, 0 };
                                // A start point without a plane gives no direction, so that pad is
                                // skipped.
                                if (pad.StartPoint.Plane != null)
                                {
                                    pad.StartPoint.Plane.Normal.GetComponents(direction);
                                }
                                else
                                {
                                    continue;
                                }
                                pad.StartPoint.GetCoordinates(startPts);
                                endPts[0] = startPts[0] + direction[0] * pad.FirstLimit.Dimension.Value;
                                endPts[1] = startPts[1] + direction[1] * pad.FirstLimit.Dimension.Value;
                                endPts[2] = startPts[2] + direction[2] * pad.FirstLimit.Dimension.Value;

                                holeInfo.COG = new Vector3((float)startPts[0], (float)startPts[1], (float)startPts[2]);
                                holeInfo.Direction = new Vector3((float)direction[0], (float)direction[1], (float)direction[2]);
                                holeInfo.Pt1 = new Vector3((float)startPts[0], (float)startPts[1], (float)startPts[2]) / 1000;
                                // Height is already divided by 1000, so start (100,0,0), normal
                                // (0,0,1) and limit 20 give Pt1 (0.1,0,0) and Pt2 (0.1,0,0.02).
                                holeInfo.Pt2 = new Vector3((float)startPts[0], (float)startPts[1], (float)startPts[2]) / 1000 + holeInfo.Direction * (float)holeInfo.Height;
                                holeInfosTemp.Add(holeInfo);
                            }
                        }
                    }

                });
                // Holes are gathered per product and appended once that product's users are all
                // read.
                holeInfos.AddRange(holeInfosTemp);
            });




            return holeInfos;
        }
        /// <summary>
        /// 默认圆柱的Pt1/2 end/pt的顺序是根据对侧面Face的法线方向而定
        /// </summary>
        /// <param name="cylInfos"></param>
        /// <returns></returns>
        public static List<HoleInfo> GetHoleInfosForEachCyl(List<CylInfo> cylInfos)
        {
            var holeInfos=new List<HoleInfo>();

            // First come, first kept: a cylinder is dropped when either of its end points lies
            // within 1 of the Pt1 of a hole already added, so reordering the input can change
            // which cylinder represents a hole.
            cylInfos.ForEach(cyl =>
            {
                var isExistedHole = holeInfos.Where(h => cyl.Pt1.IsAlmostSame(h.Pt1,1) || cyl.Pt2.IsAlmostSame(h.Pt1,1));
                if (!isExistedHole.Any())
                {
                    var holeInfo = new HoleInfo(cyl);
                    holeInfos.Add(holeInfo);
                }
            });

            return holeInfos;
        }
        /// <summary>
        /// 求出平行轴的孔信息
        /// </summary>
        /// <param name="cylInfos"></param>
        /// <returns></returns>
        public static List<HoleInfo> GetHoleInfoByHalfCyls(List<CylInfo> cylInfos)
        {
            // Compares each unordered pair once, n(n-1)/2 pairs for n cylinders; with fewer than
            // two cylinders the loops do not run and the list is empty.
            var holeInfos = new List<HoleInfo>();
            for (int i = 0; i < cylInfos.Count-1; i++)
            {
                for (int j = i+1; j < cylInfos.Count; j++)
                {
                    if(cylInfos[i].Direction.IsAlmostSame(cylInfos[j].Direction))
                    {
                        // Returns a tuple of two points, which become the new hole's Pt1 and Pt2.
                        var intersectLine = GeometryService.Get3DIntersectLine(cylInfos[i], cylInfos[j]);
                        ///如果求出系的交线不在cylInfos[i]的线段上，则不做处理
                        if (cylInfos[i].Pt1.IsInLine_s(intersectLine.Item1,1) || cylInfos[i].Pt2.IsInLine_s(intersectLine.Item1,1)
                            || cylInfos[j].Pt1.IsInLine_s(intersectLine.Item1, 1) || cylInfos[j].Pt2.IsInLine_s(intersectLine.Item1, 1)
                            ||cylInfos[i].Pt1.IsInLine_s(intersectLine.Item2,1) || cylInfos[i].Pt2.IsInLine_s(intersectLine.Item2,1)
                            || cylInfos[j].Pt1.IsInLine_s(intersectLine.Item2, 1) || cylInfos[j].Pt2.IsInLine_s(intersectLine.Item2, 1))
                        {
                            // Skips the pair when any kept hole's Pt1 lies within 1 of any end of
                            // either cylinder.
                            var isExistedHole0= holeInfos.
                                Where(h => cylInfos[i].Pt1.IsAlmostSame(h.Pt1,1) || cylInfos[i].Pt2.IsAlmostSame(h.Pt1,1) ||
                                cylInfos[j].Pt1.IsAlmostSame(h.Pt1, 1) || cylInfos[j].Pt2.IsAlmostSame(h.Pt1, 1));
                            if (!isExistedHole0.Any())
                            {
                                HoleInfo holeInfo = new HoleInfo();
                                holeInfo.InstanceName = cylInfos[j].InstanceName;
                                holeInfo.PartNumber = cylInfos[j].PartNumber;
                                holeInfo.Pt1 = intersectLine.Item1;
                                holeInfo.Pt2 = intersectLine.Item2;
                                // The wider radius of the pair is used, while the names come from
                                // cylinder j.
                                holeInfo.Radius = cylInfos[i].Radius > cylInfos[j].Radius ? cylInfos[i].Radius : cylInfos[j].Radius;
                                // Derived from the line: Direction points Pt1 to Pt2, COG is the
                                // midpoint and Height is the length, so (0,0,0) to (0,0,8) gives
                                // (0,0,1), (0,0,4) and 8.
                                holeInfo.Direction = (holeInfo.Pt2 - holeInfo.Pt1).Normalized_s();
                                holeInfo.COG = (holeInfo.Pt1 + holeInfo.Pt2) / 2;
                                holeInfo.Height = holeInfo.Pt1.Distance2point(holeInfo.Pt2);
                                ///查询此孔是否是第一次添加，如果是则添加到holeInfos中
                                var existedHole = holeInfos.
                                    Where(h => holeInfo.Pt1.IsAlmostSame(h.Pt1, 1) && holeInfo.Pt2.IsAlmostSame(h.Pt2, 1) ||
                                 holeInfo.Pt1.IsAlmostSame(h.Pt2, 1) && holeInfo.Pt2.IsAlmostSame(h.Pt1, 1));
                                // A hole matching an existing one with ends in either order,
                                // within 1, is not added twice.
                                if (!existedHole.Any())
                                {
                                    holeInfos.Add(holeInfo);
                                }
                            }

                        }
                    }
                }
            }

            return holeInfos;
        }
        /// <summary>
        /// 找出与圆柱平行的且不是孔的直线，作为圆柱轴线
        /// </summary>
        /// <param name="cylInfos"></param>
        /// <param name="miniDistanceOfAxis"></param>
        /// <returns></returns>
        public static List<HoleInfo> GetHoleInfosByCyls(List<CylInfo> cylInfos, double miniDistanceOfAxis)
        {
            // Pairs cylinders of equal radius and direction. Identical pairs become a hole, and
            // near-coaxial pairs whose axes meet become a hole spanning from one cylinder's far
            // end to the other's.
            var holeInfos = new List<HoleInfo>();
            for (int i = 0; i < cylInfos.Count-1; i++)
            {
                for (int j = i+1; j < cylInfos.Count; j++)
                {
                    if (cylInfos[i].Radius.IsAlmostSame(cylInfos[j].Radius)&&
                        cylInfos[i].Direction.IsAlmostSame(cylInfos[j].Direction) 
                    )
                    {
                        // When both cylinders share both ends in the same order, cylinder j is
                        // added as a hole with no duplicate check, and the pair is still tested
                        // below.
                        if(cylInfos[i].Pt1.IsAlmostSame(cylInfos[j].Pt1)&& cylInfos[i].Pt2.IsAlmostSame(cylInfos[j].Pt2))
                        {
                            HoleInfo holeInfo = new HoleInfo(cylInfos[j]);
                            holeInfos.Add(holeInfo);
                        }

                        var comparedPt1 = cylInfos[i].Pt1.IsInLine_s(cylInfos[j].Pt1, cylInfos[i].Pt2);
                        var comparedPt2 = cylInfos[i].Pt1.IsInLine_s(cylInfos[j].Pt2, cylInfos[i].Pt2);
                        var isCloseToLine = false;
                        if(comparedPt1&& comparedPt2)
                        {
                            // Measures the offset between the two Pt1 points against cylinder i's
                            // axis direction; pairs whose axes lie further apart than
                            // miniDistanceOfAxis are left out.
                            isCloseToLine = Math.Abs((cylInfos[j].Pt1- cylInfos[i].Pt1).Distance2Line
                                (cylInfos[i].Direction)) < miniDistanceOfAxis;
                        }
                        if (isCloseToLine)
                        {
                            HoleInfo holeInfo = new HoleInfo();
                            holeInfo.InstanceName = cylInfos[j].InstanceName;
                            holeInfo.PartNumber = cylInfos[j].PartNumber;
                            //Received arguments were equals. Cylinders should have different axises
                            try
                            {
                                // Pt1 here only holds the axis intersection, and is overwritten
                                // below once the far ends are chosen. When the intersection
                                // throws, the pair is skipped.
                                holeInfo.Pt1 = MathService.GetTwoLineIntersection(cylInfos[i].CenterPt1, cylInfos[i].CenterPt2,
                                cylInfos[j].CenterPt1, cylInfos[j].CenterPt2);
                            }
                            catch (Exception ex)
                            {
                                continue;
                            }

                            // Takes the end of each cylinder furthest from the intersection. For
                            // example, with the intersection at (0,0,12), cylinder i from (0,0,0)
                            // to (0,0,10) gives Pt2 (0,0,0), and cylinder j from (0,0,14) to
                            // (0,0,24) gives Pt1 (0,0,24).
                            if (cylInfos[i].Pt1.Distance2point(holeInfo.Pt1) > cylInfos[i].Pt2.Distance2point(holeInfo.Pt1))
                            {
                                holeInfo.Pt2 = cylInfos[i].Pt1;
                            }
                            else
                            {
                                holeInfo.Pt2 = cylInfos[i].Pt2;
                            }
                            if (cylInfos[j].Pt1.Distance2point(holeInfo.Pt1) > cylInfos[j].Pt2.Distance2point(holeInfo.Pt1))
                            {
                                holeInfo.Pt1 = cylInfos[j].Pt1;
                            }
                            else
                            {
                                holeInfo.Pt1 = cylInfos[j].Pt2;
                            }
                            // Matching far ends would give a zero-length hole, so the pair is
                            // skipped.
                            if(holeInfo.Pt1.IsAlmostSame(holeInfo.Pt2))
                            {
                                continue;
                            }

                            holeInfo.Radius = cylInfos[i].Radius > cylInfos[j].Radius ? cylInfos[i].Radius : cylInfos[j].Radius;
                            holeInfo.Direction = (holeInfo.Pt2 - holeInfo.Pt1).Normalized_s();
                            holeInfo.COG = (holeInfo.Pt1 + holeInfo.Pt2) / 2;
                            holeInfo.Height = holeInfo.Pt1.Distance2point(holeInfo.Pt2);
                            // The duplicate test here uses the tighter tolerance 0.2, with ends in
                            // either order.
                            var existedHole = holeInfos.Where(h =>
                            holeInfo.Pt1.IsAlmostSame(h.Pt1, 0.2) && holeInfo.Pt2.IsAlmostSame(h.Pt2, 0.2) ||
                                holeInfo.Pt1.IsAlmostSame(h.Pt2, 0.2) && holeInfo.Pt2.IsAlmostSame(h.Pt1, 0.2));
                            if (!existedHole.Any())
                            {
                                holeInfos.Add(holeInfo);
                            }

                            // Both source cylinders are also added as holes, without the duplicate
                            // check above, so a cylinder in several matching pairs is added once
                            // per pair.
                            holeInfos.Add(new HoleInfo(cylInfos[i])); 
                            holeInfos.Add(new HoleInfo(cylInfos[j]));
                        }

                    }
                }
            }
            return holeInfos;
        }

        /// <summary>
        /// Returns null when the holes don't combine. Otherwise it returns which hole to drop
        /// (HoleToRemove) or keep (HoleToUse), and a message. Radii must agree within 0.12 ×
        /// miniDistanceOfHoleEndPts and end points within 0.07 × that, so a value of 10 gives 1.2
        /// and 0.7.
        /// </summary>
        public static CombineResult? CombineTwoHoles(HoleInfo baseHole, HoleInfo holeToCombine, double miniDistanceOfHoleEndPts)
        {
            if (holeToCombine is not null
                && baseHole.Radius.IsAlmostSame(holeToCombine.Radius, 0.12 * miniDistanceOfHoleEndPts)
                && holeToCombine.Direction.IsAlmostSame(baseHole.Direction)
            )
            {

                // A hole of near-zero height keeps the base hole. The base height uses the default
                // tolerance, and the other uses miniDistanceOfHoleEndPts.
                if (baseHole.Height.IsAlmostSame(0) || holeToCombine.Height.IsAlmostSame(0, miniDistanceOfHoleEndPts))
                {
                    var res = GetClosestPointPair(baseHole, holeToCombine);
                    return new CombineResult(null, baseHole, $"Filtered:basehole{baseHole.PartNumber}-{baseHole.InstanceName}" +
                        $" holetomach:{holeToCombine.PartNumber}-{holeToCombine.InstanceName} removed:{res.Item1}");
                }
                else if ((baseHole.Pt1.IsAlmostSame(holeToCombine.Pt1)
                    && (baseHole.Pt2.IsInLine_s(holeToCombine.Pt2, baseHole.Pt1) || holeToCombine.Pt2.IsInLine_s(baseHole.Pt2, holeToCombine.Pt1)))
                    || baseHole.Pt1.IsAlmostSame(holeToCombine.Pt2) && (baseHole.Pt2.IsInLine_s(holeToCombine.Pt1, baseHole.Pt1) || holeToCombine.Pt1.IsInLine_s(baseHole.Pt2, holeToCombine.Pt2))
                    || baseHole.Pt2.IsAlmostSame(holeToCombine.Pt1) && (baseHole.Pt1.IsInLine_s(holeToCombine.Pt2, baseHole.Pt2) || holeToCombine.Pt2.IsInLine_s(baseHole.Pt1, holeToCombine.Pt1))
                    || baseHole.Pt2.IsAlmostSame(holeToCombine.Pt2) && (baseHole.Pt1.IsInLine_s(holeToCombine.Pt1, baseHole.Pt2) || holeToCombine.Pt1.IsInLine_s(baseHole.Pt1, holeToCombine.Pt2))
                    || baseHole.Pt1.IsAlmostSame(holeToCombine.Pt1, 0.07 * miniDistanceOfHoleEndPts) && baseHole.Pt2.IsAlmostSame(holeToCombine.Pt2, 0.07 * miniDistanceOfHoleEndPts)
                    || baseHole.Pt1.IsAlmostSame(holeToCombine.Pt2, 0.07 * miniDistanceOfHoleEndPts) && baseHole.Pt2.IsAlmostSame(holeToCombine.Pt1, 0.07 * miniDistanceOfHoleEndPts)
                    )
                {
                    // Reached when the holes share an end and run along the same line, or when
                    // both ends match within the 0.07 tolerance in either order; the base hole is
                    // kept.
                    var res = GetClosestPointPair(baseHole, holeToCombine);
                    return new CombineResult(null, baseHole, $"Filtered:basehole{baseHole.PartNumber}-{baseHole.InstanceName}" +
                        $" holetomach:{holeToCombine.PartNumber}-{holeToCombine.InstanceName} removed:{res.Item1}");
                }
                else if ((baseHole.Pt1.IsInLine_s(holeToCombine.Pt1,2, holeToCombine.Pt2) && baseHole.Pt2.IsInLine_s(holeToCombine.Pt2,2, holeToCombine.Pt1))
                    || (baseHole.Pt2.IsInLine_s(holeToCombine.Pt1,2, holeToCombine.Pt2) && baseHole.Pt1.IsInLine_s(holeToCombine.Pt2,2, holeToCombine.Pt1)))
                {
                    // Reached when both base ends pass IsInLine_s against holeToCombine's ends
                    // with tolerance 2, in either orientation; holeToCombine is reported for
                    // removal and no hole to use.
                    var res = GetClosestPointPair(holeToCombine, baseHole);
                    return new CombineResult(holeToCombine, null, $"Removed:{res.Item1}" +
                        $" holetomatch:{holeToCombine.PartNumber}-{holeToCombine.InstanceName} base:{res.Item2}");
                }
                else
                {
                    // Partial overlap: the base hole is changed in place, so the caller's object
                    // changes too.
                    if (baseHole.Pt1.IsInLine_s(holeToCombine.Pt1,2, holeToCombine.Pt2) && holeToCombine.Pt1.IsAlmostSame(baseHole.Pt1)
                        || holeToCombine.Pt1.IsInLine_s(baseHole.Pt1,2, baseHole.Pt2) && baseHole.Pt1.IsAlmostSame(holeToCombine.Pt1)
                         || holeToCombine.Pt1.IsInLine_s(baseHole.Pt1,1, baseHole.Pt2) && baseHole.Pt2.IsInLine_s(holeToCombine.Pt2,1, holeToCombine.Pt1))
                    {
                        // Pt2 stays and Height is recomputed as the new length, so Pt2 (0,0,10)
                        // with a new Pt1 of (0,0,-5) gives Height 15.
                        baseHole.Pt1 = holeToCombine.Pt2;
                        baseHole.Height = (baseHole.Pt1 - baseHole.Pt2).Length();
                        var res = GetClosestPointPair(baseHole, holeToCombine);
                        return new CombineResult(null, baseHole, $"Updated:{res.Item1}" +
                        $" " +
                        $" holetomatch:{holeToCombine.PartNumber}-{holeToCombine.InstanceName} base:{res.Item2}");
                    }
                    else if (baseHole.Pt1.IsInLine_s(holeToCombine.Pt1,2, holeToCombine.Pt2) && holeToCombine.Pt2.IsAlmostSame(baseHole.Pt1)
                        || holeToCombine.Pt2.IsInLine_s(baseHole.Pt1,1, baseHole.Pt2) && baseHole.Pt1.IsAlmostSame(holeToCombine.Pt2)
                        || holeToCombine.Pt2.IsInLine_s(baseHole.Pt1,1, baseHole.Pt2) && baseHole.Pt2.IsInLine_s(holeToCombine.Pt1,1, holeToCombine.Pt2))
                    {
                        baseHole.Pt1 = holeToCombine.Pt1;
                        baseHole.Height = (baseHole.Pt1 - baseHole.Pt2).Length();
                        var res = GetClosestPointPair(baseHole, holeToCombine);
                        return new CombineResult(null, baseHole, $"Updated:{res.Item1}" +
                        $" " +
                        $" holetomatch:{holeToCombine.PartNumber}-{holeToCombine.InstanceName} base:{res.Item2}");
                    }

                }
            }
            // Also reached when the checks above match none of their cases. A hole whose centre
            // lies within miniDistanceOfHoleEndPts of either base end is filtered out, and the
            // base hole is kept.
            if (holeToCombine is not null
                && baseHole.Radius.IsAlmostSame(holeToCombine.Radius, 0.12 * miniDistanceOfHoleEndPts)
                && holeToCombine.Direction.IsAlmostSame(baseHole.Direction)
                && (holeToCombine.COG.IsAlmostSame(baseHole.Pt1, miniDistanceOfHoleEndPts)
                || holeToCombine.COG.IsAlmostSame(baseHole.Pt2, miniDistanceOfHoleEndPts))
            )
            {
                var res = GetClosestPointPair(baseHole, holeToCombine);
                return new CombineResult(null, baseHole, $"Filtered:basehole{baseHole.PartNumber}-{baseHole.InstanceName}" +
                        $" holetomach:{holeToCombine.PartNumber}-{holeToCombine.InstanceName} removed:{res.Item1}");
            }
            // A null holeToCombine always ends here.
            return null;
        }
        /// <summary>
        /// At most one of the two hole fields is set by CombineTwoHoles, and a null result from it
        /// means no combination.
        /// </summary>
        public record CombineResult(HoleInfo? HoleToRemove, HoleInfo? HoleToUse,string Message);

        /// <summary>
        /// Builds every ordered pair of the four end points, self-pairs included, drops duplicate
        /// pairs and returns the first pair whose distance equals the smallest one. Its points are
        /// used only in the result messages.
        /// </summary>
        private static (Vector3 Pt1, Vector3 Pt2) GetClosestPointPair(HoleInfo a, HoleInfo b)
        {

            List<Vector3> points = new List<Vector3> { a.Pt1, a.Pt2, b.Pt1, b.Pt2 };
            var list = new List<(Vector3 v1, Vector3 v2)>();
            points.ForEach(p1 =>
            {
                points.ForEach(p2 =>
                {
                    list.Add((p1, p2));
                });
            });
            list = list.Distinct().ToList();
            var minLength = list.Min(l => l.v1.Distance2point(l.v2));
            // Exact equality is reliable here because minLength comes from the same Distance2point
            // calls.
            return list.First(l => l.v1.Distance2point(l.v2) == minLength);
        }

        private class CylInfoEqualityComparer : IEqualityComparer<CylInfo>
        {
            /// <summary>
            /// Two cylinders are equal when their ends match in the same order within 0.1, or in
            /// reversed order with the default IsAlmostSame tolerance.
            /// </summary>
            public bool Equals(CylInfo? a, CylInfo? b)
            {
                return (a.Pt1.IsAlmostSame(b.Pt1,0.1)&& a.Pt2.IsAlmostSame(b.Pt2,0.1))
                    ||
                    (a.Pt1.IsAlmostSame(b.Pt2)&& a.Pt2.IsAlmostSame(b.Pt1));
            }

            public int GetHashCode([DisallowNull] CylInfo obj)
            {
                // The sum is the same with Pt1 and Pt2 swapped, in line with the reversed-order
                // case in Equals.
                return obj.Pt1.GetHashCode() + obj.Pt2.GetHashCode();
            }
        }
    }
}
