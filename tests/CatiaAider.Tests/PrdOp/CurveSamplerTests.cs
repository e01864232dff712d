using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using CatiaAider.Modules.PrdOpModule.Services;
using CatiaStandIn;
using Xunit;

namespace CatiaAider.Tests.PrdOp;

// The sampler places points along the selected curve through the part's HybridShapeFactory and measures
// the curve through the SPA workbench; the stand-in factory is told where a point at a distance lies.
public class CurveSamplerTests
{
    private static (StandInPartDocument doc, INFITF.SelectedElement curve) Curve(double length, Func<double, double[]> at)
    {
        var doc = new StandInPartDocument("Chain");
        var curve = new StandInObject("Curve") { Measure = new MeasureData { Length = length } };
        // A geometrical set already exists, so the one the sampler adds is item 2.
        doc.Part.HybridBodies.Add().AppendHybridShape(new StandInLinePtPt());
        // Placing a point on any other element throws, so the test fails.
        doc.Part.HybridShapeFactory.PointOnCurve = (reference, distance, _) =>
            ((StandInReference)reference).Target == curve ? at(distance) : throw new InvalidOperationException();
        doc.Selection.Add(curve);
        return (doc, doc.Selection.Item(1));
    }

    private static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
        Assert.True(Vector3.Distance(expected, actual) < tolerance, $"{expected} != {actual}");

    [Fact]
    public void ClosedCircle_TargetsEverySpacing_ChainPinsOnePitchApart_AndTheSeamClosed()
    {
        const double r = 50;
        // The circumference is 2π·50 ≈ 314.16, and at spacing 100 the targets sit at distances 0,
        // 100 and 200.
        var (doc, curve) = Curve(2 * Math.PI * r, d => [r * Math.Cos(d / r), r * Math.Sin(d / r), 0]);
        var progress = new List<double>();

        var result = CurveSampler.Sample(curve, 100, 20, progress.Add);

        Assert.True(result.IsClosed);
        Assert.Equal(3, result.TargetPoints.Count);   // a fourth at 300 would crowd the seam at 314
        Assert.Equal(1, result.SkippedTail);
        // 314.16 − 200 = 114.16, which is expected at one decimal.
        Assert.Equal(114.2, result.SeamGap);
        Near(new Vector3(50, 0, 0), result.TargetPoints[0]);
        // A distance of 100 on radius 50 is an angle of 2 radians.
        Near(new Vector3((float)(r * Math.Cos(2)), (float)(r * Math.Sin(2)), 0), result.TargetPoints[1]);
        // At angle 0 the counterclockwise circle heads along +Y.
        Near(Vector3.UnitY, result.Tangents[0], 1e-2f);
        Assert.Equal(3, result.PairB.Count);
        Assert.All(result.PairA.Zip(result.PairB), p => Assert.Equal(20, Vector3.Distance(p.First, p.Second), 1));
        Assert.True(result.HasOriginPair);
        Assert.Equal(20, Vector3.Distance(result.OriginA, result.OriginB), 1);
        Assert.True(result.OriginA.Y < 0);   // the pin before the start
        // Progress never goes back and ends at 1.
        Assert.Equal(1, progress[^1]);
        Assert.Equal(progress.OrderBy(p => p), progress);

        // The points are made on the curve, in a new geometrical set of the part.
        var set = (StandInHybridBody)doc.Part.HybridBodies.Item(2);
        Assert.All(doc.Part.HybridShapeFactory.Created, p => Assert.Same(set, ((StandInPointOnCurve)p).Parent.Parent));
    }

    [Fact]
    public void OpenLine_KeepsBothEnds_AndDropsLinksThatRunPastTheEnd()
    {
        var (_, curve) = Curve(100, d => [d, 0, 0]);

        var result = CurveSampler.Sample(curve, 30, 20);

        Assert.False(result.IsClosed);
        // Targets every 30 along a length of 100 keep both 0 and 90. Each pin pair ends 20 further
        // on, so the pair from 90 would end at 110, past the end, and is dropped.
        Assert.Equal(new[] { 0f, 30f, 60f, 90f }, result.TargetPoints.Select(p => p.X));
        Assert.Equal((0, 0d), (result.SkippedTail, result.SeamGap));
        Assert.Equal(new[] { 20f, 50f, 80f }, result.PairB.Select(p => MathF.Round(p.X, 2)));
        Assert.False(result.HasOriginPair);
        Assert.All(result.Tangents, t => Near(Vector3.UnitX, t));
    }
}
