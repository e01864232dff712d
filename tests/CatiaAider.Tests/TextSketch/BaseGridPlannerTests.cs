/*
 * Runs BaseGridGeometry.BuildFrame and BaseGridLabelPlanner.Plan on boards given as two edges
 * meeting at a corner on a plane. Each test builds a frame from a BaseGridSelection and a
 * BaseGridSettings, gives Plan one equal-sized measurement per grid line, and checks the lines,
 * label rectangles, candidates or failure that come back. In these cases lines fall on multiples
 * of 100 inside the board, and BuildFrame reports a bad selection as a BaseGridPlanningException
 * with a BaseGridErrorCode.
 */
using System;
using System.Linq;
using CatiaAider.Modules.TextSketchModule.Models;
using CatiaAider.Modules.TextSketchModule.Service;
using Xunit;

namespace CatiaAider.Tests.TextSketch;

// Base-grid numbering: frame from the picked edges and plane, label plan, candidate choice and the
// error codes. The preview dialog and the CATIA sketch are WPF/COM and are not reached here.
public class BaseGridPlannerTests
{
    private static GridSegment3 Edge(double x1, double y1, double z1, double x2, double y2, double z2) =>
        new(new GridPoint3(x1, y1, z1), new GridPoint3(x2, y2, z2));

    private static readonly GridPlane3 XY = new(new GridPoint3(0, 0, 0), GridVector3.UnitZ);

    /// <summary>
    /// Board(u, v) runs the first edge along X from (u,0,0) to the origin and the second along Y
    /// from the origin to (0,v,0), so the corner is the origin and the board spans u by v.
    /// </summary>
    private static BaseGridSelection Board(double u, double v) => new(Edge(u, 0, 0, 0, 0, 0), Edge(0, 0, 0, 0, v, 0), XY);

    /// <summary>
    /// Every label gets the same width and height with the last two values zero, so label
    /// rectangles follow from those sizes and the line rectangles alone.
    /// </summary>
    private static BaseGridTextMeasurement[] Measure(BaseGridFrame frame, double width, double height) =>
        frame.Lines.Select(l => new BaseGridTextMeasurement(l.Id, width, height, 0, 0)).ToArray();

    [Fact]
    public void Frame_HasALineOnEachStepInsideTheBoard_AndPlanPlacesEveryLabel()
    {
        var settings = new BaseGridSettings { LineWidth = 2 };
        // A 350 by 250 board gives upright lines at X 100, 200 and 300 and level lines at Y 100
        // and 200.
        var frame = BaseGridGeometry.BuildFrame(Board(350, 250), settings);

        Assert.Equal((BaseGridPlaneKind.XY, BaseGridWorldAxis.X, BaseGridWorldAxis.Y), (frame.PlaneKind, frame.UAxis, frame.VAxis));
        Assert.Equal(new GridRect(0, 0, 350, 250), frame.Bounds);
        Assert.Equal(new[] { "X100X", "X200X", "X300X", "Y100Y", "Y200Y" }, frame.Lines.Select(l => l.LabelText));
        // With LineWidth 2 the line at X 100 is centred on it, 99 to 101, and spans the full board
        // height 0 to 250.
        Assert.Equal(new GridRect(99, 0, 101, 250), frame.Lines[0].Rectangle);
        Assert.Equal((3, 2), (settings.VerticalAxis.Labels.Count, settings.HorizontalAxis.Labels.Count));
        Assert.Equal(new GridVector3(0, 0, 1), frame.ReadingNormal);

        var result = BaseGridLabelPlanner.Plan(frame, settings, Measure(frame, 20, 4));

        Assert.True(result.Success);
        var plan = result.RequirePlan();
        Assert.Equal(5, plan.Labels.Count);
        // Default place: left of the upright line at its bottom end; below the level line at its left end.
        Assert.Equal(new GridRect(79, 0, 99, 4), plan.Labels[0].Bounds);
        // The level line at Y 100 has its lower edge at 99, so the 4-high label sits at 95 to 99,
        // starting at the left edge 0.
        Assert.Equal(new GridRect(0, 95, 20, 99), plan.Labels[3].Bounds);
        Assert.All(result.Candidates, c => Assert.True(c.IsValid));
    }

    [Fact]
    public void AxisOnlyCodes_DropTheSuffix()
    {
        var settings = new BaseGridSettings { CodePosition = BaseGridCodePosition.AxisOnly };
        // The first edge runs along Y and the second along Z on a plane with normal +X, giving a
        // YZ frame with one line at 100 on each axis.
        var frame = BaseGridGeometry.BuildFrame(new BaseGridSelection(Edge(0, 0, 0, 0, 150, 0), Edge(0, 0, 0, 0, 0, 150),
            new GridPlane3(new GridPoint3(0, 0, 0), GridVector3.UnitX)), settings);

        Assert.Equal(BaseGridPlaneKind.YZ, frame.PlaneKind);
        Assert.Equal(new[] { "Y100", "100" }, frame.Lines.Select(l => l.LabelText));
    }

    [Fact]
    public void LabelCrossingALine_MovesToTheOtherEnd_UnlessLayoutIsFixedStep()
    {
        // The level line's label, 80 from the left end, would cross the upright line at 100.
        var settings = new BaseGridSettings { LineWidth = 2, VEndpointOffset = 80 };
        var frame = BaseGridGeometry.BuildFrame(Board(150, 150), settings);

        var result = BaseGridLabelPlanner.Plan(frame, settings, Measure(frame, 30, 4));

        var moved = result.RequirePlan().Labels[1];
        Assert.Equal((BaseGridLineSide.Negative, BaseGridEndpoint.Maximum), (moved.Side, moved.Endpoint));
        // The preferred bounds 80 to 110 overlap the upright line's 99 to 101; measured from the
        // far end the label spans 150 − 80 = 70 down to 70 − 30 = 40.
        Assert.Equal(new GridRect(40, 95, 70, 99), moved.Bounds);
        Assert.Equal(new GridRect(80, 95, 110, 99), moved.PreferredBounds);

        // FixedStep keeps the preferred place, so the same collision now fails the plan.
        settings.Layout.Type = BaseGridLayoutType.FixedStep;
        var fixedResult = BaseGridLabelPlanner.Plan(frame, settings, Measure(frame, 30, 4));

        Assert.False(fixedResult.Success);
        Assert.Equal((2, "Y100Y"), (fixedResult.Failure.Id, fixedResult.Failure.Text));
        var refused = Assert.Single(fixedResult.Failure.Candidates);
        Assert.Equal(new[] { 1 }, refused.CollidingLineIds);
        Assert.Contains(refused, fixedResult.Candidates);
        var error = Assert.Throws<InvalidOperationException>(() => fixedResult.RequirePlan());
        Assert.Contains("Y100Y", error.Message);
    }

    [Fact]
    public void LabelWithNoPlaceInsideTheBoard_FailsAfterAllFourCandidates()
    {
        // With ULineOffset 75 the first line's 30 by 4 label has no candidate that stays inside
        // the 150 by 150 board.
        var settings = new BaseGridSettings { ULineOffset = 75 };
        var frame = BaseGridGeometry.BuildFrame(Board(150, 150), settings);

        var result = BaseGridLabelPlanner.Plan(frame, settings, Measure(frame, 30, 4));

        Assert.Equal(1, result.Failure.Id);
        Assert.Equal(4, result.Failure.Candidates.Count);
        Assert.All(result.Failure.Candidates, c => Assert.True(c.IsOutsideBoard));
        Assert.Empty(result.Labels);
    }

    [Fact]
    public void BadSelections_GiveTheirErrorCodes()
    {
        // Each selection must make BuildFrame throw BaseGridPlanningException carrying the given
        // code, with a message that starts with the code's name.
        void Expect(BaseGridErrorCode code, BaseGridSelection selection)
        {
            var error = Assert.Throws<BaseGridPlanningException>(() => BaseGridGeometry.BuildFrame(selection, new BaseGridSettings()));
            Assert.Equal(code, error.Code);
            Assert.StartsWith(code.ToString(), error.Message);
        }

        Expect(BaseGridErrorCode.UnsupportedPlane, new BaseGridSelection(Edge(0, 0, 0, 300, 0, 0), Edge(0, 0, 0, 0, 300, 0),
            new GridPlane3(new GridPoint3(0, 0, 0), new GridVector3(1, 1, 0))));
        Expect(BaseGridErrorCode.EdgeNotOnPlane, new BaseGridSelection(Edge(0, 0, 5, 300, 0, 5), Edge(0, 0, 0, 0, 300, 0), XY));
        Expect(BaseGridErrorCode.NonPerpendicularEdges, new BaseGridSelection(Edge(0, 0, 0, 300, 0, 0), Edge(0, 0, 0, 300, 300, 0), XY));
        // These edges are perpendicular, since (300,300)·(−300,300) = 0, but the first lies on no
        // world axis.
        Expect(BaseGridErrorCode.FirstEdgeAxisMismatch, new BaseGridSelection(Edge(0, 0, 0, 300, 300, 0), Edge(0, 0, 0, -300, 300, 0), XY));
        // The first edge runs from X −100 to 300, so the corner at the origin lies inside it
        // rather than at an end.
        Expect(BaseGridErrorCode.IntersectionInsideEdge, new BaseGridSelection(Edge(-100, 0, 0, 300, 0, 0), Edge(0, 0, 0, 0, 300, 0), XY));
        // A 50 by 50 board holds no multiple of 100.
        Expect(BaseGridErrorCode.NoGridCoordinates, Board(50, 50));
        Expect(BaseGridErrorCode.GeometrySegmentDegenerate, new BaseGridSelection(Edge(0, 0, 0, 0, 0, 0), Edge(0, 0, 0, 0, 300, 0), XY));
    }
}
