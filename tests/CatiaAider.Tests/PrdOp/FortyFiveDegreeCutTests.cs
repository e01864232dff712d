using System.Linq;
using System.Numerics;
using CatiaAider.Modules.PrdOpModule.Services;
using CatiaInterop.Shared.Models;
using CatiaStandIn;
using Xunit;

namespace CatiaAider.Tests.PrdOp;

public class FortyFiveDegreeCutTests
{
    // A 20 wide face of a profile along +X: edge 1 on y=0 from the corner (0,0,0), edge 2 on y=20, edge 3 the end edge.
    private static readonly Vector3 C = Vector3.Zero, A = new(100, 0, 0), B = new(0, 20, 0), D = new(100, 20, 0);

    /// <summary>
    /// Discards the cut line and normal, so only the error code is compared.
    /// </summary>
    private static FortyFiveDegreeCutError Solve(Vector3 s1, Vector3 e1, Vector3 s2, Vector3 e2, Vector3 s3, Vector3 e3, bool reverse = false) =>
        FortyFiveDegreeCut.Solve(s1, e1, s2, e2, s3, e3, reverse, out _, out _, out _);

    [Fact]
    public void Cut_AndReverseCut_RunAt45DegreesAcrossTheFace()
    {
        // Edge 1 runs from A back to the corner C, edge 2 from D to B, and edge 3 from B to C. The
        // cut goes from C to (20, 20), 45 degrees across the 20 wide face.
        Assert.Equal(FortyFiveDegreeCutError.None, FortyFiveDegreeCut.Solve(A, C, D, B, B, C, false, out var s, out var e, out var n));
        Assert.Equal((C, new Vector3(20, 20, 0)), (s, e));
        Assert.True(Vector3.Distance(Vector3.Normalize(new Vector3(1, -1, 0)), n) < 1e-6f);   // toward the profile
        Assert.Equal(FortyFiveDegreeCutError.None, FortyFiveDegreeCut.Solve(A, C, D, B, B, C, true, out s, out e, out n));
        // Reversed, the cut goes from B to (20, 0), the other diagonal.
        Assert.Equal((B, new Vector3(20, 0, 0)), (s, e));
        Assert.True(Vector3.Distance(Vector3.Normalize(new Vector3(1, 1, 0)), n) < 1e-6f);
    }

    [Fact]
    public void EachFaultyPick_GivesItsErrorCode()
    {
        Assert.Equal(FortyFiveDegreeCutError.FirstEdgeDegenerate, Solve(C, C, B, D, C, B));
        Assert.Equal(FortyFiveDegreeCutError.SecondEdgeDegenerate, Solve(C, A, B, B, C, B));
        Assert.Equal(FortyFiveDegreeCutError.ThirdEdgeDegenerate, Solve(C, A, B, D, C, C));
        Assert.Equal(FortyFiveDegreeCutError.SecondEdgeNotParallel, Solve(C, A, B, new Vector3(100, 30, 0), C, B));
        Assert.Equal(FortyFiveDegreeCutError.ThirdEdgeNotPerpendicular, Solve(C, A, B, D, C, new Vector3(5, 20, 0)));
        Assert.Equal(FortyFiveDegreeCutError.EdgesDoNotMeet, Solve(C, A, B, D, new Vector3(0, 1, 0), B));
        Assert.Equal(FortyFiveDegreeCutError.ProjectedEdgesDoNotMatch, Solve(C, A, new Vector3(0, 30, 0), new Vector3(100, 30, 0), C, B));
        Assert.Equal(FortyFiveDegreeCutError.DirectionNotResolvable, Solve(C, A, B, new Vector3(-50, 20, 0), C, B));
        // Edge 2 ends at x = 10, short of the cut's end at (20, 20).
        Assert.Equal(FortyFiveDegreeCutError.InvalidCutLine, Solve(C, A, B, new Vector3(10, 20, 0), C, B));
        // Reversed, the cut ends at (20, 0), past the end of edge 1 at x = 10.
        Assert.Equal(FortyFiveDegreeCutError.InvalidCutLine, Solve(C, new Vector3(10, 0, 0), B, D, C, B, reverse: true));
    }

    [Fact]
    public void Cut_SplitsTheMainBodyWithAPlaneThroughTheCutLine_AndAFaultyPickMakesNothing()
    {
        var doc = new StandInPartDocument("Profile");
        PartEdgeModel Edge(Vector3 s, Vector3 e)
        {
            var m = (s + e) / 2;
            doc.Selection.Add(new StandInEdge { Measure = new MeasureData { Length = Vector3.Distance(s, e), PointsOnCurve = [s.X, s.Y, s.Z, m.X, m.Y, m.Z, e.X, e.Y, e.Z] } });
            return new PartEdgeModel { SelectedEdge = doc.Selection.Item(doc.Selection.Count) };
        }
        var (first, second, third) = (Edge(A, C), Edge(D, B), Edge(B, C));

        // A zero-length third edge fails before any shape is made.
        Assert.Equal(FortyFiveDegreeCutError.ThirdEdgeDegenerate, FortyFiveDegreeCut.Cut(doc.Part, first, second, Edge(B, B), false));
        Assert.Empty(doc.Part.ShapeFactory.Created);

        Assert.Equal(FortyFiveDegreeCutError.None, FortyFiveDegreeCut.Cut(doc.Part, first, second, third, false));
        var split = (StandInSplit)Assert.Single(((StandInBody)doc.Part.MainBody).Shapes.List);
        Assert.Equal(PARTITF.CatSplitSide.catPositiveSide, split.SplitSide);
        // The split's cutting element is read back as the three-point plane.
        var plane = (StandInPlane3Points)((StandInReference)split.SplittingElement).Target;
        var corners = plane.Points.Select(p => { var a = new object[3]; ((MECMOD.Point)((StandInReference)p).Target).GetCoordinates(a); return new Vector3(a.Select(System.Convert.ToSingle).ToArray()); }).ToArray();
        Assert.Equal((C, new Vector3(20, 20, 0)), (corners[0], corners[1]));
        // The third point makes the plane's normal point into the profile (+X side of the cut line).
        Assert.True(Vector3.Dot(Vector3.Cross(corners[1] - corners[0], corners[2] - corners[0]), Vector3.UnitX) > 0);
        Assert.Equal(1, doc.Part.UpdateCount);
    }
}
