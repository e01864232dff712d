/*
 * Reads a part's picks into the base-grid planner's inputs: TextSketchService.ActivePart and Pick
 * take objects from a StandInApplication part document's selection, and BaseGridCatia.ReadEdge and
 * ReadPlane turn them into a GridSegment3 and a GridPlane3 for BaseGridGeometry.BuildFrame. Pick
 * returns null on an empty selection and leaves the selection empty after taking an item.
 */
using CatiaAider.Modules.TextSketchModule.Models;
using CatiaAider.Modules.TextSketchModule.Service;
using CatiaStandIn;
using MECMOD;
using Xunit;

namespace CatiaAider.Tests.TextSketch;

// The base-grid job's CATIA side as far as it runs here: the picks read from the active part into
// the planner's inputs. Creating the label sketch moves the glyph elements (System.Windows.Point)
// and is followed through the code instead.
public class BaseGridSelectionTests
{
    [Fact]
    public void PickedEdgesAndPlane_BecomeTheBoardFrame_AndACancelledPickGivesNothing()
    {
        var app = new StandInApplication();
        var document = (PartDocument)app.Documents.Add("Part");
        Assert.Same(document, TextSketchService.ActivePart(app));

        var selection = (StandInSelection)document.Selection;
        Assert.Null(TextSketchService.Pick(document, "first edge", "Edge"));

        // GetPointsOnCurve gives start, middle and end.
        selection.Add(new StandInEdge { Measure = new MeasureData { PointsOnCurve = [300, 0, 5, 150, 0, 5, 0, 0, 5] } });
        // ReadEdge keeps the first and last of the three points, giving the edge from (300,0,5) to
        // (0,0,5).
        var first = BaseGridCatia.ReadEdge(document, TextSketchService.Pick(document, "first edge", "Edge"));
        Assert.Equal(0, selection.Count);
        selection.Add(new StandInEdge { Measure = new MeasureData { PointsOnCurve = [0, 0, 5, 0, 100, 5, 0, 200, 5] } });
        var second = BaseGridCatia.ReadEdge(document, TextSketchService.Pick(document, "second edge", "Edge"));
        selection.Add(new StandInPlane { Origin = [0, 0, 5], FirstAxis = [0, 1, 0], SecondAxis = [1, 0, 0] });
        // The normal follows FirstAxis × SecondAxis: (0,1,0) × (1,0,0) = (0,0,−1).
        var plane = BaseGridCatia.ReadPlane(TextSketchService.Pick(document, "plane", "Plane"));

        Assert.Equal(new GridSegment3(new GridPoint3(300, 0, 5), new GridPoint3(0, 0, 5)), first);
        Assert.Equal(new GridVector3(0, 0, -1), plane.Normal);
        var frame = BaseGridGeometry.BuildFrame(new BaseGridSelection(first, second, plane), new BaseGridSettings());
        // Both edges meet at (0,0,5), which becomes the corner, and the 300 and 200 long edges
        // give the bounds even though the plane faces −Z.
        Assert.Equal((new GridRect(0, 0, 300, 200), new GridPoint3(0, 0, 5)), (frame.Bounds, frame.Corner));

        // An edge with no measure data is refused as InvalidEdge, and a face picked as the plane
        // as UnsupportedPlane.
        selection.Add(new StandInEdge());
        Assert.Equal(BaseGridErrorCode.InvalidEdge, Assert.Throws<BaseGridPlanningException>(
            () => BaseGridCatia.ReadEdge(document, TextSketchService.Pick(document, "edge", "Edge"))).Code);
        selection.Add(new StandInFace());
        Assert.Equal(BaseGridErrorCode.UnsupportedPlane, Assert.Throws<BaseGridPlanningException>(
            () => BaseGridCatia.ReadPlane(TextSketchService.Pick(document, "plane", "Plane"))).Code);
    }
}
