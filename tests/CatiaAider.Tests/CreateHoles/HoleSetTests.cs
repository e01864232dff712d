/*
 * Builds the create-holes page through CatiaSession, then checks each hole-layout group's editors
 * and commands. A picked edge and a picked face drive hole creation into the active part's main
 * body. Distances typed into a group measure from the edge's start along the edge and from the
 * edge toward the face. The page's colours and depth pass on to every hole made.
 */
using System.Linq;
using CatiaAider.Modules.CreateHolesModule.Service;
using CatiaStandIn;
using PARTITF;
using Xunit;

namespace CatiaAider.Tests.CreateHoles;

// The create-holes page: its hole groups, and a hole set made from a picked edge and face (jobs 1 and 2).
[Collection("CATIA session")]
public class HoleSetTests
{
    [Fact]
    public void Page_HasOneGroupPerLayout_WhoseCodeDecidesTheEditors_AndTemplateCommandsWaitForADiagram()
    {
        using var session = new CatiaSession();
        var page = session.Page();

        // One group per layout, keyed by its code in this order.
        Assert.Equal(new[] { "PHP", "SingleHole", "HH", "HPHHPH", "PH-HP", "Europ" }, page.HoleLayoutGroups.Keys);
        var php = page.HoleLayoutGroups["PHP"];
        var europ = page.HoleLayoutGroups["Europ"];
        // Visibility is given as the strings "visible" and "collapsed". PHP shows the hole-space
        // editor and Europ the Europ-space editor.
        Assert.Equal(("visible", "collapsed", "visible"), (php.ShowHoleSpaceEditor, php.ShowEuropSpaceEditor, php.ShowThroughHole));
        Assert.Equal(("collapsed", "visible", "visible"), (europ.ShowHoleSpaceEditor, europ.ShowEuropSpaceEditor, europ.ShowThreadHole));

        Assert.False(php.AddHoleDimensionTemplateCommand.CanExecute());
        Assert.Equal("N/A", php.LayoutDiagramDescription);
        // The template command stays disabled, and the description reads "N/A", until a layout
        // diagram is selected.
        php.SelectedLayoutDiagram = php.LayoutDiagrams[0];
        Assert.True(php.AddHoleDimensionTemplateCommand.CanExecute());
        Assert.Equal("销-孔-销", php.LayoutDiagramDescription);
    }

    [Theory]
    [InlineData("HPHHPH", false, "H10 P25 H40 H140 P155 H170")]
    [InlineData("PH-HP", false, "P10 H25 H125 P140")]
    [InlineData("PH-HP", true, "H10 P25 P125 H140")]
    public void HoleSet_PlacesItsHolesAlongTheEdge_NeighboursSpacedAndHalvesHoleSpaceApart(string holeSet, bool reversed, string expected)
    {
        using var session = new CatiaSession();
        var group = session.Page().HoleLayoutGroups[holeSet];
        (group.DistanceToStartEdge, group.DistanceToSideEdge, group.SpaceOnStartDirection, group.HoleSpace) = ("10", "5", "15", "100");
        (group.PinHoleDiameter, group.ThroughHoleDiameter, group.IsPHGHPRevers) = ("6", "9", reversed);
        // The edge runs along +X from 0 to 200. The face centre at y = 20 puts the holes on the +Y
        // side, at y = 5.
        session.PickEdge([0, 0, 0], [200, 0, 0]);
        session.PickFace([100, 20, 0]);

        group.CreateHoleByEdgeAndFaceCommand.Execute(holeSet);

        var holes = ((StandInBody)session.Part.MainBody).Shapes.List.Cast<StandInHole>().ToList();
        // Worked for HPHHPH: 10, then +15 gives 25 and 40. The second half starts 100 after the
        // first half's last hole, at 140, then 155 and 170. Reversal swaps pins and holes, not
        // positions. A hole of diameter 6 is written "P".
        Assert.Equal(expected, string.Join(" ", holes.Select(h => (h.Diameter.Value == 6 ? "P" : "H") + h.Origin[0])));
        Assert.All(holes, h => Assert.Equal(5, h.Origin[1]));
        Assert.Equal(holes, group.CreatedHoles);
    }

    [Fact]
    public void HoleSet_IntoTheFace_FromTheEdgeSide_WithItsKinds_ThePagesDepthAndItsEnd_AndNeedsAnEdgeAndAFace()
    {
        using var session = new CatiaSession();
        var page = session.Page();
        var group = page.HoleLayoutGroups["Europ"];
        group.CreateHoleByEdgeAndFaceCommand.Execute("Europ");
        // With nothing picked, the command only shows this single message.
        Assert.Equal("请先选择一条边线和一个面", Assert.Single(session.Messages));

        (group.DistanceToStartEdge, group.DistanceToSideEdge, group.EuropSpace, group.ThreadHoleDiameter) = ("10", "5", "30", "8");
        (group.IsThreadHole, group.HoleLimitType) = (true, (int)CatLimitMode.catUpToLastLimit);
        page.HoleDepth = 30;
        // The edge runs along Y at x = 50; the face lies on the -X side of it, so the holes go toward -X.
        session.PickEdge([50, 0, 0], [50, 100, 0]);
        var face = session.PickFace([20, 50, 0]);
        group.CreateHoleByEdgeAndFaceCommand.Execute("Europ");

        var holes = ((StandInBody)session.Part.MainBody).Shapes.List.Cast<StandInHole>().ToList();
        // Worked: y = 10 from the start edge. The first hole is 5 from the edge toward the face, x
        // = 45. The second is EuropSpace 30 further, x = 15.
        Assert.Equal(new[] { (45.0, 10.0), (15.0, 10.0) }, holes.Select(h => (h.Origin[0], h.Origin[1])));
        Assert.All(holes, h =>
        {
            Assert.Equal((CatHoleThreadingMode.catThreadedHoleThreading, 8.0), (h.ThreadingMode, h.ThreadDiameter.Value));
            // The page's depth of 30 becomes both the limit depth and the thread depth, while the
            // limit mode comes from the group.
            Assert.Equal((CatLimitMode.catUpToLastLimit, 30.0, 30.0), (h.BottomLimit.LimitMode, h.BottomLimit.Dimension.Value, h.ThreadDepth.Value));
            Assert.Same(face, h.Support);
        });
        Assert.Contains(session.Part, group.CreatedHoleOwners);
        // The group's button stops animating once holes are made.
        Assert.False(group.IsEuropBtnAnimate);
    }

    [Fact]
    public void HoleSet_IsColouredWithThePagesColours()
    {
        using var session = new CatiaSession();
        var page = session.Page();
        var group = page.HoleLayoutGroups["PHP"];
        (group.DistanceToStartEdge, group.SpaceOnStartDirection, group.PinHoleDiameter, group.ThroughHoleDiameter) = ("10", "15", "6", "9");
        (page.ThroughHoleColorHex, page.PinColorHex) = ("#FFFF0000", "#FF00FF00");
        session.PickEdge([0, 0, 0], [200, 0, 0]);
        session.PickFace([100, 20, 0]);
        group.CreateHoleByEdgeAndFaceCommand.Execute("PHP");

        var holes = ((StandInBody)session.Part.MainBody).Shapes.List.Cast<StandInHole>();
        // ARGB hex loses its alpha: pins take #FF00FF00 as 0, 255, 0, and the through hole takes
        // 255, 0, 0. PHP places pin, hole, pin.
        Assert.Equal(new[] { new[] { 0, 255, 0 }, new[] { 255, 0, 0 }, new[] { 0, 255, 0 } }, holes.Select(h => h.Color));
        // The group's DTO carries the through-hole colour as the hex string set on the page.
        Assert.Equal("#FFFF0000", group.ToDto(1).ThroughHoleColor);
    }
}
