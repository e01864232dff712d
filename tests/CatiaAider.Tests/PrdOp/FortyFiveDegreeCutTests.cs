using System.Numerics;
using CatiaAider.Modules.PrdOpModule.Services;
using Xunit;

namespace CatiaAider.Tests.PrdOp;

public class FortyFiveDegreeCutTests
{
    // A 20 wide face of a profile along +X: edge 1 on y=0 from the corner (0,0,0), edge 2 on y=20, edge 3 the end edge.
    private static readonly Vector3 C = Vector3.Zero, A = new(100, 0, 0), B = new(0, 20, 0), D = new(100, 20, 0);

    private static FortyFiveDegreeCutError Solve(Vector3 s1, Vector3 e1, Vector3 s2, Vector3 e2, Vector3 s3, Vector3 e3, bool reverse = false) =>
        FortyFiveDegreeCut.Solve(s1, e1, s2, e2, s3, e3, reverse, out _, out _, out _);

    [Fact]
    public void Cut_AndReverseCut_RunAt45DegreesAcrossTheFace()
    {
        Assert.Equal(FortyFiveDegreeCutError.None, FortyFiveDegreeCut.Solve(A, C, D, B, B, C, false, out var s, out var e, out var n));
        Assert.Equal((C, new Vector3(20, 20, 0), Vector3.UnitZ), (s, e, n));
        Assert.Equal(FortyFiveDegreeCutError.None, FortyFiveDegreeCut.Solve(A, C, D, B, B, C, true, out s, out e, out _));
        Assert.Equal((B, new Vector3(20, 0, 0)), (s, e));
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
        Assert.Equal(FortyFiveDegreeCutError.InvalidCutLine, Solve(C, A, B, new Vector3(10, 20, 0), C, B));
        Assert.Equal(FortyFiveDegreeCutError.InvalidCutLine, Solve(C, new Vector3(10, 0, 0), B, D, C, B, reverse: true));
    }
}
