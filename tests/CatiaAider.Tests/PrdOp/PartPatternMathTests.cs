/*
 * Checks the pattern math helpers one by one. It covers instance counts, circular angle steps,
 * rotation, frame and translation matrices, orthogonalising a direction, Newell normals with an up
 * preference, planarity and the anchor pose.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using CatiaAider.Modules.PrdOpModule.Services;
using Xunit;

namespace CatiaAider.Tests.PrdOp;

public class PartPatternMathTests
{
    private static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-5f, $"{expected} != {actual}");

    /// <summary>
    /// Spacing 30 on length 100 places copies at 0, 30, 60 and 90. A closed curve drops the last
    /// one, and spacing 0 gives a single copy.
    /// </summary>
    [Theory]
    [InlineData(100, 30, true, 3)]
    [InlineData(100, 30, false, 4)]
    [InlineData(100, 0, false, 1)]
    public void InstanceCount_ClosedCurvesSkipTheLastCopy(double length, double spacing, bool closed, int expected) =>
        Assert.Equal(expected, PartPatternMath.InstanceCount(length, spacing, closed));

    /// <summary>
    /// A total angle of 90 over 4 copies gives 90 / 3 = 30, while a non-total 360 over 4 gives 90.
    /// A single copy gets step 0.
    /// </summary>
    [Theory]
    [InlineData(true, 90, 4, 30)]
    [InlineData(false, 360, 4, 90)]
    [InlineData(false, 360, 1, 0)]
    public void CircularStep_TotalAngleSpansFirstToLast(bool isTotal, double angle, int count, double expected) =>
        Assert.Equal(expected, PartPatternMath.CircularStep(isTotal, angle, count));

    [Fact]
    public void Rotation_Frame_AndTranslation_PlacePoints()
    {
        // Relative to the axis point (1, 0, 0), the point (2, 0, 0) is (1, 0, 0). Turning it 90
        // degrees about +Z gives (0, 1, 0), and adding the axis point back gives (1, 1, 0). The
        // axis (0, 0, 5) need not be unit length.
        Near(new Vector3(1, 1, 0), Vector3.Transform(new Vector3(2, 0, 0),
            PartPatternMath.RotationAroundAxis(new Vector3(1, 0, 0), new Vector3(0, 0, 5), 90)));
        // The first vector is the image of local X, so UnitX lands at the origin (5, 6, 7) plus
        // UnitY.
        var frame = PartPatternMath.Frame(Vector3.UnitY, -Vector3.UnitX, Vector3.UnitZ, new Vector3(5, 6, 7));
        Near(new Vector3(5, 7, 7), Vector3.Transform(Vector3.UnitX, frame));
        Near(new Vector3(1, 2, 3), Vector3.Transform(Vector3.Zero, PartPatternMath.Translation(new Vector3(1, 2, 3))));
    }

    [Fact]
    public void TryOrthogonalize_RemovesTheFirstDirection_AndRejectsDegenerateInput()
    {
        Assert.True(PartPatternMath.TryOrthogonalize(Vector3.UnitX, new Vector3(1, 1, 0), out var perp));
        Near(Vector3.UnitY, perp);
        Assert.False(PartPatternMath.TryOrthogonalize(Vector3.Zero, Vector3.UnitY, out perp));
        Assert.False(PartPatternMath.TryOrthogonalize(Vector3.UnitX, new Vector3(3, 0, 0), out perp));
        // A failed call leaves the output at zero.
        Assert.Equal(default, perp);
    }

    [Fact]
    public void NewellNormal_FollowsWinding_AndPlanarityUsesTheBoundingBox()
    {
        var square = new List<Vector3> { new(0, 0, 0), new(1, 0, 0), new(1, 1, 0), new(0, 1, 0) };
        Near(Vector3.UnitZ, PartPatternMath.NewellNormal(square));
        square.Reverse();
        Near(-Vector3.UnitZ, PartPatternMath.NewellNormal(square));
        Near(Vector3.UnitZ, PartPatternMath.ApplyUpPreference(-Vector3.UnitZ));

        // The points span 120 × 160 × 0.1, a box diagonal of about 200.
        var pts = new List<Vector3> { new(0, 0, 0), new(120, 160, 0), new(60, 80, 0.1f) };
        double tol = PartPatternMath.PlanarityTolerance(pts);
        Assert.Equal(0.2, tol, 6);
        Assert.True(PartPatternMath.IsPlanar(pts, Vector3.UnitZ, tol));
        pts.Add(new Vector3(1, 1, 0.3f));
        // The point at z = 0.3 lies beyond the 0.2 tolerance.
        Assert.False(PartPatternMath.IsPlanar(pts, Vector3.UnitZ, tol));
        // One point gives the 1e-6 floor, and no points throws.
        Assert.Equal(1e-6, PartPatternMath.PlanarityTolerance([Vector3.One]));
        Assert.Throws<InvalidOperationException>(() => PartPatternMath.PlanarityTolerance([]));
    }

    [Fact]
    public void TryAnchorPose_GivesARightHandedFrame_OrFailsWithAZeroPose()
    {
        Assert.True(PartPatternMath.TryAnchorPose(new Vector3(2, 0, 0), new Vector3(10, 0, 0),
            Vector3.UnitY, Vector3.UnitX, Vector3.UnitZ, out var pose));
        // The pose's rows are its axes, and its translation (12, 0, 0) equals (2, 0, 0) + (10, 0,
        // 0).
        var x = new Vector3(pose.M11, pose.M12, pose.M13);
        var y = new Vector3(pose.M21, pose.M22, pose.M23);
        var z = new Vector3(pose.M31, pose.M32, pose.M33);
        Near(Vector3.UnitX, x);
        Near(z, Vector3.Cross(x, y));
        Near(new Vector3(12, 0, 0), pose.Translation);

        Assert.False(PartPatternMath.TryAnchorPose(Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.UnitX, Vector3.UnitZ, out pose));
        Assert.False(PartPatternMath.TryAnchorPose(Vector3.Zero, Vector3.Zero, Vector3.UnitY, Vector3.UnitX, new Vector3(float.NaN, 0, 0), out pose));
        Assert.Equal(default, pose);
    }
}
