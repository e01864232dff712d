using HybridShapeTypeLib;
using INFITF;
using MECMOD;
using System;
using System.Collections.Generic;
using System.Numerics;
using SPATypeLib;

namespace CatiaAider.Modules.PrdOpModule.Services
{
    public class CurveSampleResult
    {
        public List<Vector3> TargetPoints { get; } = new();
        public List<Vector3> Tangents { get; } = new();
        public List<Vector3> PairA { get; } = new();
        public List<Vector3> PairB { get; } = new();
        public int SkippedTail { get; set; }
        public double SeamGap { get; set; }
        public Vector3 OriginA { get; set; }
        public Vector3 OriginB { get; set; }
        public bool HasOriginPair { get; set; }
        public List<Vector3> DensePoints { get; } = new();

        /// <summary>标识该曲线是否为闭合曲线</summary>
        public bool IsClosed { get; set; }

        public double Length { get; set; }
    }

    /// <summary>
    /// 曲线采样服务
    /// </summary>
    public static class CurveSampler
    {
        /// <summary>Dense points per spacing: targets are every DenseFactor-th dense point.</summary>
        private const int DenseFactor = 4;

        private static double Round1(double value)
        {
            return Math.Round(value, 1);
        }

        /// <summary>根据曲线总长和步长计算出要生成的数据量</summary>
        /// <param name="totalLength">曲线总长度</param>
        /// <param name="spacing">采样间距</param>
        private static int sampleCount(double totalLength, double spacing)
        {
            // As for an open curve: one point at each end.
            return PartPatternMath.InstanceCount(totalLength, spacing, false);
        }

        /// <summary>
        /// 对给定曲线进行采样
        /// </summary>
        /// <param name="curveSelected">选中的曲线元素</param>
        /// <param name="spacing">采样间距</param>
        /// <param name="chainPitch">链条节距（可选）</param>
        /// <param name="progress">进度回调, 可选</param>
        /// <param name="curveReference">曲线引用（可选）</param>
        /// <returns>采样结果</returns>
        public static CurveSampleResult Sample(
            SelectedElement curveSelected, double spacing, double chainPitch = 0,
            System.Action<double>? progress = null, Reference? curveReference = null)
        {
            var context = new SamplingContext
            {
                ProgressCallback = progress,
                SpacingValue = spacing,
                ChainPitch = chainPitch,
                Result = new CurveSampleResult(),
                PartDocument = (curveSelected.Document as PartDocument)?.Part ?? FindPart(curveSelected.Value),
                Workbench = (SPAWorkbench)curveSelected.Document.GetWorkbench("SPAWorkbench")
            };
            var state = new SamplingState
            {
                CurveReference = curveReference ?? curveSelected.Reference,
                PointsOnCurve = new List<HybridShapePointOnCurve>(),
                SamplePoints = new List<Vector3>()
            };
            PrepareContext(ref context);

            var result = context.Result;
            result.Length = NormalizeLength(context.Workbench.GetMeasurable(state.CurveReference).Length);
            if (result.Length <= 0) return result;

            ComputeBounds(out double minimum, out double maximum, out double step, ref context, ref state);
            var dense = new List<double>();
            var targets = new List<double>();
            BuildSamplePoints(dense, targets, minimum, step, ref context, ref state);

            if (context.ChainPitch > 0)
            {
                // Each target starts a link whose far pin is one chain pitch (a chord) further on.
                for (int i = 0; i < targets.Count; i++)
                {
                    if (!TryResolveDistance(targets[i], context.ChainPitch, true, out double far, ref context, ref state)) continue;
                    result.PairA.Add(result.TargetPoints[i]);
                    result.PairB.Add(SamplePointAt(far, ref context, ref state));
                }
                // On a closed curve the link that ends at the start closes the chain.
                if (TryResolveDistance(0, context.ChainPitch, false, out double before, ref context, ref state))
                {
                    result.OriginA = SamplePointAt(before, ref context, ref state);
                    result.OriginB = result.TargetPoints[0];
                    result.HasOriginPair = true;
                }
            }
            ReportProgress(1, ref context);
            return result;
        }

        private static Part FindPart(AnyObject element)
        {
            object owner = element;
            while (owner is AnyObject o && owner is not Part) owner = o.Parent;
            return (Part)owner;
        }

        /// <summary>
        /// The context is passed by ref so that every helper works on one shared context, not on a
        /// copy.
        /// </summary>
        private static void ReportProgress(double fraction, ref SamplingContext context)
        {
            context.ProgressCallback?.Invoke(Math.Clamp(fraction, 0, 1));
        }

        /// <summary>
        /// The sample points go into a new geometrical set of the curve's part.
        /// </summary>
        private static void PrepareContext(ref SamplingContext context)
        {
            context.ShapeFactory = (HybridShapeFactory)context.PartDocument.HybridShapeFactory;
            context.BodyContainer = context.PartDocument.HybridBodies.Add();
            context.PointIndex = 0;
        }

        /// <summary>
        /// The context and state are passed by ref, so changes made here to their value fields,
        /// such as PointIndex or CumulativeLength, reach the caller.
        /// </summary>
        private static HybridShapePointOnCurve CreatePointOnCurve(double distance, ref SamplingContext context, ref SamplingState state)
        {
            var point = context.ShapeFactory.AddNewPointOnCurveFromDistance(state.CurveReference, distance, false);
            context.BodyContainer.AppendHybridShape(point);
            context.PartDocument.UpdateObject(point);
            state.PointsOnCurve.Add(point);
            state.CumulativeLength = distance;
            context.PointIndex++;
            return point;
        }

        private static Vector3 GetPointCoordinates(int index, ref SamplingContext context, ref SamplingState state)
        {
            var coordinates = new object[3];
            state.PointsOnCurve[index].GetCoordinates(coordinates);
            return new Vector3(Convert.ToSingle(coordinates[0]), Convert.ToSingle(coordinates[1]), Convert.ToSingle(coordinates[2]));
        }

        private static Vector3 SamplePointAt(double distance, ref SamplingContext context, ref SamplingState state)
        {
            CreatePointOnCurve(distance, ref context, ref state);
            return GetPointCoordinates(state.PointsOnCurve.Count - 1, ref context, ref state);
        }

        /// <summary>
        /// Finds the distance along the curve, after (forward) or before start, whose point lies
        /// target away from the point at start in a straight line: the dense points give the
        /// bracket, halving refines it. Beyond the ends of an open curve it fails; a closed curve
        /// is followed across its seam for up to one turn. C# requires the out distance to be
        /// assigned on every return path.
        /// </summary>
        private static bool TryResolveDistance(double start, double target, bool forward, out double distance,
            ref SamplingContext context, ref SamplingState state)
        {
            distance = 0;
            var result = context.Result;
            var dense = state.SamplePoints;
            int last = dense.Count - 1;
            double denseStep = context.SpacingValue / DenseFactor, length = result.Length;
            // Dense index to distance; on a closed curve an index past either end goes round again,
            // the last dense point being the first.
            double DistanceAt(int raw)
            {
                int turns = (int)Math.Floor((double)raw / last);
                return turns * length + Math.Min((raw - turns * last) * denseStep, length);
            }
            int first = (int)Math.Round(start / denseStep);
            var origin = dense[first];
            int sign = forward ? 1 : -1;
            for (int k = 1; k <= last; k++)
            {
                int raw = first + sign * k;
                if (!result.IsClosed && (raw < 0 || raw > last)) return false;
                int index = result.IsClosed ? raw - (int)Math.Floor((double)raw / last) * last : raw;
                if (Vector3.Distance(origin, dense[index]) < target) continue;
                double low = DistanceAt(raw - sign), high = DistanceAt(raw);
                for (int i = 0; i < 10; i++)
                {
                    double middle = (low + high) / 2;
                    var point = SamplePointAt(NormalizeDistance(middle, length), ref context, ref state);
                    if (Vector3.Distance(origin, point) < target) low = middle; else high = middle;
                }
                distance = NormalizeDistance((low + high) / 2, length);
                return true;
            }
            return false;
        }

        private static double NormalizeDistance(double distance, double length) => ((distance % length) + length) % length;

        /// <summary>
        /// This method is internal, so other types in the assembly can call it, unlike the private
        /// helpers. A measured length that is negative or not a number counts as no length.
        /// </summary>
        internal static double NormalizeLength(double length)
        {
            return double.IsFinite(length) && length > 0 ? length : 0;
        }

        /// <summary>
        /// Samples the curve every step / DenseFactor from start to the end (xs, DensePoints), tells
        /// whether it closes, then takes every DenseFactor-th point as a target (ys, TargetPoints)
        /// with its tangent. A closed curve drops the targets
        /// that would crowd its seam (SkippedTail); SeamGap is the length left after the last one.
        /// </summary>
        private static void BuildSamplePoints(List<double> xs, List<double> ys, double start, double step,
            ref SamplingContext context, ref SamplingState state)
        {
            var result = context.Result;
            int denseCount = (int)Math.Ceiling((result.Length - start) / (step / DenseFactor) - 1e-9);
            for (int i = 0; i <= denseCount; i++)
            {
                xs.Add(Math.Min(start + i * step / DenseFactor, result.Length));
                state.SamplePoints.Add(SamplePointAt(xs[i], ref context, ref state));
                ReportProgress(0.8 * i / denseCount, ref context);
            }
            result.DensePoints.AddRange(state.SamplePoints);
            result.IsClosed = Vector3.Distance(state.SamplePoints[0], state.SamplePoints[^1]) <= 1e-3 * Math.Max(1, result.Length);

            int count = PartPatternMath.InstanceCount(result.Length - start, step, result.IsClosed);
            result.SkippedTail = state.SampleCount - count;
            result.SeamGap = result.IsClosed ? Round1(result.Length - start - (count - 1) * step) : 0;
            // The tangent comes from two points a little before and after the target, inside the
            // ends of an open curve and across the seam of a closed one.
            double h = step / DenseFactor / 4, length = result.Length;
            for (int i = 0; i < count; i++)
            {
                int at = Math.Min(i * DenseFactor, xs.Count - 1);
                ys.Add(xs[at]);
                result.TargetPoints.Add(state.SamplePoints[at]);
                double ahead = xs[at] + h, behind = xs[at] - h;
                ahead = result.IsClosed ? ahead % length : Math.Min(ahead, length);
                behind = result.IsClosed ? (behind + length) % length : Math.Max(behind, 0);
                var tangent = SamplePointAt(ahead, ref context, ref state) - SamplePointAt(behind, ref context, ref state);
                result.Tangents.Add(Vector3.Normalize(tangent));
            }
        }

        /// <summary>
        /// All three bounds are out parameters and must be assigned on every path before the method
        /// returns. Targets run from the curve start every spacing (the whole length when spacing
        /// is not positive, which becomes SpacingValue); SampleCount is their number on an open curve.
        /// </summary>
        private static void ComputeBounds(out double minimum, out double maximum, out double step,
            ref SamplingContext context, ref SamplingState state)
        {
            minimum = 0;
            maximum = context.Result.Length;
            step = context.SpacingValue > 0 ? Math.Min(context.SpacingValue, maximum) : maximum;
            context.SpacingValue = step;
            state.SampleCount = sampleCount(maximum - minimum, step);
        }

        /// <summary>
        /// This mutable struct is passed by ref through the helpers. A by-value copy would lose
        /// updates to PointIndex, SpacingValue and the other value fields.
        /// </summary>
        private struct SamplingContext
        {
            public Action<double> ProgressCallback;
            public int PointIndex;
            public Part PartDocument;
            public HybridBody BodyContainer;
            public HybridShapeFactory ShapeFactory;
            public SPAWorkbench Workbench;
            public CurveSampleResult Result;
            public double SpacingValue;
            /// <summary>
            /// ChainPitch is 0 when Sample is called without a chain pitch.
            /// </summary>
            public double ChainPitch;
        }

        /// <summary>
        /// State for each curve, passed by ref for the same reason as the context. The Matrix4x4
        /// and numeric fields are values and are copied on assignment.
        /// </summary>
        private struct SamplingState
        {
            /// <summary>
            /// This may be null, because curveReference is optional in Sample.
            /// </summary>
            public Reference CurveReference;
            public List<HybridShapePointOnCurve> PointsOnCurve;
            public Matrix4x4 StartTransform;
            public Matrix4x4 EndTransform;
            public int SampleCount;
            public List<Vector3> SamplePoints;
            public double CumulativeLength;
        }
    }
}
