using System;
using System.Linq;
using CatiaAider.Modules.CreateHolesModule.Service;
using CatiaStandIn;
using Xunit;

namespace CatiaAider.Tests.CreateHoles;

// Shim guide grooves: a constrained rectangle sketch on each selected face, and swapping the last one's sizes (job 7).
[Collection("CATIA session")]
public class ShimGrooveTests
{
    [Fact]
    public void Groove_OnEachSelectedFace_OrOnAnArcFace_IsARectangleOfLongAndShortEdge_AndSwappingMarksOnlyItsSizeConstraints()
    {
        using var session = new CatiaSession();
        Assert.Equal(0, ShimGrooveService.SwapLastGrooveDimensions());   // no groove made yet
        Assert.Equal("没有找到可修改的导向槽", session.Messages[^1]);

        var face = session.PickFace([0, 0, 5]);
        session.Pick(new StandInEdge());
        session.Document.Selection.SearchResolver = query => session.Document.Selection.Elements.Select(e => e.Value).OfType<StandInFace>();
        var count = ShimGrooveService.CreateGrooveFromSelectedFace(null, 20, 4, 8);
        Assert.Equal("Search Topology.Face,sel", Assert.Single(session.Document.Selection.Operations));

        var sketch = (StandInSketch)Assert.Single(((StandInSketches)session.Part.MainBody.Sketches).List);
        Assert.Same(face, sketch.Plane);
        Assert.False(sketch.IsInEdition);
        var corners = sketch.Factory2D.Created.OfType<StandInPoint2D>().Select(p => (p.X, p.Y)).ToList();
        Assert.Equal(new[] { (-12.0, 6.0), (12.0, 6.0), (12.0, -6.0), (-12.0, -6.0) }, corners.Take(4));
        var names = session.Part.Constraints.Cast<StandInConstraint>().Select(c => c.Name).ToList();
        var prefix = $"A9{count - 1}";
        Assert.Equal(new[] { $"&{prefix}矩形1", $"&{prefix}矩形2", $"{prefix}矩形尺寸1", $"{prefix}矩形尺寸2" }, names);

        Assert.Equal(count, ShimGrooveService.SwapLastGrooveDimensions());
        names = session.Part.Constraints.Cast<StandInConstraint>().Select(c => c.Name).ToList();
        Assert.Equal(new[] { $"&{prefix}矩形1", $"&{prefix}矩形2", $"&{prefix}矩形尺寸1", $"&{prefix}矩形尺寸2" }, names);
        // The long size is on the two long edges, top and bottom.
        var edges = session.Part.Constraints.Cast<StandInConstraint>().Select(c => (StandInLine2D)((StandInReference)c.Element).Target).ToList();
        Assert.All(edges.Take(2), l => Assert.Equal(((StandInPoint2D)l.StartPoint).Y, ((StandInPoint2D)l.EndPoint).Y));

        // A second groove in the part: swapping marks its sizes and leaves the first one's.
        ShimGrooveService.CreateGrooveFromSelectedFace(null, 20, 4, 8);
        ShimGrooveService.SwapLastGrooveDimensions();
        names = session.Part.Constraints.Cast<StandInConstraint>().Select(c => c.Name).ToList();
        Assert.Equal(($"&{prefix}矩形尺寸1", $"&A9{count}矩形尺寸1"), (names[2], names[6]));

        // A face facing along Y, the start direction, still gets a whole sketch frame.
        session.Document.Selection.Clear();
        session.PickFace([0, 0, 5], plane: [0, 0, 0, 1, 0, 0, 0, 0, 1]);
        ShimGrooveService.CreateGrooveFromSelectedFace(null, 20, 4, 8);
        var axis = ((StandInSketch)((StandInSketches)session.Part.MainBody.Sketches).List[^1]).AxisData;
        Assert.Equal(1, Math.Sqrt(axis[6] * axis[6] + axis[7] * axis[7] + axis[8] * axis[8]), 3);

        // From an arc face and a plane, through the page: the same rectangle, sketched on the arc face.
        using var arcSession = new CatiaSession();
        var page = arcSession.Page();
        arcSession.PickFace([0, 0, 5]);
        var arc = arcSession.Pick(new StandInFace { Measure = new MeasureData { Cog = [0, 0, 0], Axis = [0, 0, 1], Radius = 5 } });
        arcSession.Document.Selection.SearchResolver = query => arcSession.Document.Selection.Elements.Select(e => e.Value).OfType<StandInFace>();
        page.CreateGrooveFromArcAndFaceCommand.Execute();

        Assert.Equal("Search Topology.Face,sel", Assert.Single(arcSession.Document.Selection.Operations));
        sketch = (StandInSketch)Assert.Single(((StandInSketches)arcSession.Part.MainBody.Sketches).List);
        Assert.Same(arc, sketch.Plane);
        Assert.Equal(corners.Take(4), sketch.Factory2D.Created.OfType<StandInPoint2D>().Select(p => (p.X, p.Y)).Take(4));
        Assert.Equal(count + 3, page.GrooveCount);
    }
}
