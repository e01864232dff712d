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
        public List<Vector3> TargetPoints { get { return null; } }
        public List<Vector3> Tangents { get { return null; } }
        public List<Vector3> PairA { get { return null; } }
        public List<Vector3> PairB { get { return null; } }
        public int SkippedTail { get { return 0; } set { } }
        public double SeamGap { get { return 0; } set { } }
        public Vector3 OriginA { get { return new Vector3(); } set { } }
        public Vector3 OriginB { get { return new Vector3(); } set { } }
        public bool HasOriginPair { get { return true; } set { } }
        public List<Vector3> DensePoints { get { return null; } }

        /// <summary>标识该曲线是否为闭合曲线</summary>
        public bool IsClosed { get { return true; } set { } }

        public double Length { get { return 0; } set { } }
    }

    /// <summary>
    /// 曲线采样服务
    /// </summary>
    public static class CurveSampler
    {
        private static double Round1(double value)
        {
            return 0;
        }

        /// <summary>根据曲线总长和步长计算出要生成的数据量</summary>
        /// <param name="totalLength">曲线总长度</param>
        /// <param name="spacing">采样间距</param>
        private static int sampleCount(double totalLength, double spacing)
        {
            return 0;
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
            return null;
        }

        /// <summary>
        /// The context is passed by ref so that every helper works on one shared context, not on a
        /// copy.
        /// </summary>
        private static void ReportProgress(double fraction, ref SamplingContext context)
        {
        }

        private static void PrepareContext(ref SamplingContext context)
        {
        }

        /// <summary>
        /// The context and state are passed by ref, so changes made here to their value fields,
        /// such as PointIndex or CumulativeLength, reach the caller.
        /// </summary>
        private static HybridShapePointOnCurve CreatePointOnCurve(double distance, ref SamplingContext context, ref SamplingState state)
        {
            return null;
        }

        private static Vector3 GetPointCoordinates(int index, ref SamplingContext context, ref SamplingState state)
        {
            return new Vector3();
        }

        private static Vector3 SamplePointAt(double distance, ref SamplingContext context, ref SamplingState state)
        {
            return new Vector3();
        }

        /// <summary>
        /// C# requires the out distance to be assigned on every return path.
        /// </summary>
        private static bool TryResolveDistance(double start, double target, bool forward, out double distance,
            ref SamplingContext context, ref SamplingState state)
        {
            distance = 0;
            return true;
        }

        /// <summary>
        /// This method is internal, so other types in the assembly can call it, unlike the private
        /// helpers.
        /// </summary>
        internal static double NormalizeLength(double length)
        {
            return 0;
        }

        private static void BuildSamplePoints(List<double> xs, List<double> ys, double start, double step,
            ref SamplingContext context, ref SamplingState state)
        {
        }

        /// <summary>
        /// All three bounds are out parameters and must be assigned on every path before the method
        /// returns.
        /// </summary>
        private static void ComputeBounds(out double minimum, out double maximum, out double step,
            ref SamplingContext context, ref SamplingState state)
        {
            minimum = 0;
            maximum = 0;
            step = 0;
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
