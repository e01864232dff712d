/*
 * Checks CylInfo.GetCylInfoInPart on a measured face picked in a part: the centre of gravity is
 * moved by the given transform, while axis, radius, area, perimeter and both names pass through.
 */
namespace CatiaAider.Tests.Xaml;

using System.Numerics;
using System.Windows.Xaml.Models;
using CatiaStandIn;
using Xunit;

public class CylInfoTests
{
    [Fact]
    public void GetCylInfoInPart_MeasuresTheFaceAndCarriesItIntoThePart()
    {
        var document = (StandInPartDocument)new StandInApplication().Documents.Add("Part");
        var face = new StandInFace
        {
            Measure = new MeasureData { Cog = [1, 2, 3], Axis = [0, 0, 1], Radius = 4.5, Area = 282.7, Perimeter = 56.5 },
        };
        document.Selection.Add(face);

        var cyl = CylInfo.GetCylInfoInPart(document.Selection.Item(1), Matrix4x4.CreateTranslation(10, 0, 0), "P-1", "P-1.1");

        // Translation by (10,0,0) takes COG (1,2,3) to (11,2,3) and leaves the axis (0,0,1) as it
        // was.
        Assert.Equal(new Vector3(11, 2, 3), cyl.COG);
        Assert.Equal(Vector3.UnitZ, cyl.Direction);
        Assert.Equal((4.5, 282.7, 56.5), (cyl.Radius, cyl.Area, cyl.Perimeter));
        Assert.Equal(("P-1", "P-1.1"), (cyl.PartNumber, cyl.InstanceName));
    }
}
