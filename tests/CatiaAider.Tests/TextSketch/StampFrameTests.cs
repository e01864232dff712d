using CatiaAider.Modules.TextSketchModule.Service;
using Xunit;

namespace CatiaAider.Tests.TextSketch;

// The frame part of StampGeometryBuilder.Build. The glyphs and the elements it builds from these
// segments hold System.Windows.Point (WindowsBase) and do not run here.
public class StampFrameTests
{
    [Fact]
    public void FrameOfThreeCells_IsItsOutlineAndTwoSeparators()
    {
        var segments = StampGeometryBuilder.FrameSegments(new[] { 7.0, 10, 5 }, 7);

        Assert.Equal(new (double, double, double, double)[]
        {
            (0, 0, 22, 0), (22, 0, 22, 7), (22, 7, 0, 7), (0, 7, 0, 0),
            (7, 0, 7, 7), (17, 0, 17, 7)
        }, segments);
        Assert.Equal(4, StampGeometryBuilder.FrameSegments(new[] { 12.0 }, 7).Count);
    }
}
