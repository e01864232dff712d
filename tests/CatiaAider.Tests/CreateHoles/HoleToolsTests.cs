using System.Drawing;
using System.Linq;
using CatiaAider.Modules.CreateHolesModule.Service;
using CatiaStandIn;
using PARTITF;
using Xunit;

namespace CatiaAider.Tests.CreateHoles;

// The page's tools on single holes: from another part, long hole, thread depth, modify, delete (jobs 4 to 6).
[Collection("CATIA session")]
public class HoleToolsTests
{
    private static StandInHole AddHole(StandInPart part, double x, double y, double depth, bool threaded = false)
    {
        // The hole starts at z = 0 with no support face; threading is switched on afterwards.
        var hole = (StandInHole)part.ShapeFactory.AddNewHoleFromPoint(x, y, 0, null, depth);
        if (threaded) hole.ThreadingMode = CatHoleThreadingMode.catThreadedHoleThreading;
        return hole;
    }

    /// <summary>A product with part A at the origin and part B 100 along X; B's top face (z = 10) is picked.</summary>
    private static (StandInPart A, StandInPart B, StandInProduct InstanceA, StandInProduct InstanceB) Assembly(CatiaSession session)
    {
        var root = ((StandInProductDocument)session.Document).Product;
        var a = (StandInProduct)root.Products.AddNewComponent("Part", "A");
        var b = (StandInProduct)root.Products.AddNewComponent("Part", "B");
        // Component 9 is the origin's X, so B's frame is shifted by 100; A keeps the identity
        // position.
        b.Position.Components[9] = 100;
        StandInPart Part(StandInProduct p) => ((StandInPartDocument)p.Reference.Owner).Part;
        return (Part(a), Part(b), a, b);
    }

    [Fact]
    public void HolesOfAnotherPart_AreMadeWhereTheirAxesMeetThePickedFace_InThatPartsCoordinates()
    {
        using var session = new CatiaSession("Product");
        var (a, b, instanceA, instanceB) = Assembly(session);
        var page = session.Page();
        page.ThreadColorHex = "#FF00FF00";
        session.Pick(AddHole(a, 130, 5, 12), instanceA);
        session.Pick(AddHole(a, 150, 5, 12, threaded: true), instanceA);
        var face = session.PickFace([10, 0, 10], instanceB);
        page.CreateHoleByOtherPartCommand.Execute();

        var made = ((StandInBody)b.MainBody).Shapes.List.Cast<StandInHole>().ToList();
        // Worked: A's holes at x = 130 and 150 minus B's offset of 100 give 30 and 50. The picked
        // face at z = 10 gives the height.
        Assert.Equal(new[] { (30.0, 5.0, 10.0), (50.0, 5.0, 10.0) }, made.Select(h => (h.Origin[0], h.Origin[1], h.Origin[2])));
        Assert.Equal(new[] { CatHoleThreadingMode.catSmoothHoleThreading, CatHoleThreadingMode.catThreadedHoleThreading }, made.Select(h => h.ThreadingMode));
        // Depth 20, not the source holes' 12, and each new hole is supported by the picked face.
        Assert.All(made, h => Assert.Equal((20.0, face), (h.BottomLimit.Dimension.Value, (StandInFace)h.Support)));
        // The thread colour goes only to the hole copied from the threaded one.
        Assert.Equal(new[] { 0, 255, 0 }, made[1].Color);
        Assert.Same(b, page.HolePart);
        Assert.Equal(made, page.CreatedHoles);
        Assert.False(page.IsByOtherPartBtnAnimate);
    }

    [Fact]
    public void MultiFaceHole_CopiesTheHolesOntoEveryPickedFace()
    {
        using var session = new CatiaSession("Product");
        var (a, b, instanceA, instanceB) = Assembly(session);
        session.Pick(AddHole(a, 130, 5, 12), instanceA);
        session.PickFace([10, 0, 10], instanceB);
        session.PickFace([10, 0, 20], instanceB);
        session.Page().CreateMultiFaceHoleCommand.Execute();

        // Same x of 30 on both faces; only the face height differs.
        Assert.Equal(new[] { (30.0, 10.0), (30.0, 20.0) },
            ((StandInBody)b.MainBody).Shapes.List.Cast<StandInHole>().Select(h => (h.Origin[0], h.Origin[2])));
    }

    [Fact]
    public void LongHole_IsASlotPocketFromOneHoleAxisToTheOther_AsWideAsTheLargerHole()
    {
        using var session = new CatiaSession("Product");
        var (a, b, instanceA, instanceB) = Assembly(session);
        var page = session.Page();
        page.LongHoleCommand.Execute();
        // With nothing picked, one message is shown and nothing is built.
        Assert.Equal("请先选择其它零件上的两个孔和要创建长圆孔的面", Assert.Single(session.Messages));

        session.Pick(AddHole(a, 120, 0, 12), instanceA);
        var wide = AddHole(a, 160, 0, 12);
        wide.Diameter.Value = 14;
        session.Pick(wide, instanceA);
        session.PickFace([10, 0, 10], instanceB);
        page.LongHoleCommand.Execute();

        var pocket = (StandInPocket)Assert.Single(((StandInBody)b.MainBody).Shapes.List);
        Assert.Equal(page.HoleDepth, pocket.Height);
        var factory = ((StandInSketch)pocket.Sketch).Factory2D;
        var arcs = factory.Created.OfType<StandInCircle2D>().ToList();
        // The sketch's origin is the face's centre (10, 0): the slot runs from (10, 0) to (50, 0) there.
        Assert.Equal(new[] { (50.0, 0.0, 7.0), (10.0, 0.0, 7.0) }, arcs.Select(c => (System.Math.Round(c.Center.X, 3), System.Math.Round(c.Center.Y, 3) + 0, c.Radius)));
        // Two arcs and two lines close the slot outline.
        Assert.Equal(2, factory.Created.OfType<StandInLine2D>().Count());
    }

    [Theory]
    [InlineData(0, 0, 20, 40)]     // nothing set: every thread runs the whole hole
    [InlineData(30, 15, 15, 40)]   // holes shallower than 30 get the thread length, the deep one runs end to end
    [InlineData(50, 25, 20, 25)]   // a thread is never deeper than its hole
    public void ThreadDepths_OfEveryThreadedHoleInEveryBody_AreAligned(double endToEnd, double threadLength, double shallow, double deep)
    {
        using var session = new CatiaSession();
        var first = AddHole(session.Part, 0, 0, 20, threaded: true);
        // The next two holes go into a new body, showing that every body is scanned.
        session.Part.InWorkObject = session.Part.Bodies.Add();
        var second = AddHole(session.Part, 0, 0, 40, threaded: true);
        var plain = AddHole(session.Part, 0, 0, 30);
        var page = session.Page();
        (page.EndToEndDepth, page.ThreadLength) = (endToEnd, threadLength);
        page.SyncThreadDepthCommand.Execute();
        // Worked for (50, 25): the 20 hole is shallower than 50 and gets min(25, 20) = 20. The 40
        // hole is also below 50 and gets 25. The plain hole's thread depth stays 0 in all cases.
        Assert.Equal((shallow, deep, 0.0), (first.ThreadDepth.Value, second.ThreadDepth.Value, plain.ThreadDepth.Value));
    }

    [Fact]
    public void ModifyHole_ReworksTheSelectedHoles_AndUnlessTheEndIsKept_SetsTheirDepth()
    {
        using var session = new CatiaSession();
        var page = session.Page();
        page.ModifyHoleCommand.Execute(ModifyHoleImpl.Counterbored);
        // Without a selected hole, only this message is shown.
        Assert.Equal("请先选择要修改的孔", Assert.Single(session.Messages));

        var hole = session.Pick(AddHole(session.Part, 0, 0, 10, threaded: true));
        (page.ModifyHoleHeaderDiameter, page.ModifyHoleHeaderDepth, page.CounterboredColorHex) = (15, 8, "#FF0000FF");
        page.ModifyHoleCommand.Execute(ModifyHoleImpl.Counterbored);
        Assert.Equal((CatHoleType.catCounterboredHole, CatHoleThreadingMode.catSmoothHoleThreading, 15.0, 8.0, 10.0),
            (hole.Type, hole.ThreadingMode, hole.HeadDiameter.Value, hole.HeadDepth.Value, hole.BottomLimit.Dimension.Value));
        // #FF0000FF becomes 0, 0, 255.
        Assert.Equal(new[] { 0, 0, 255 }, hole.Color);

        (page.IsInheritHoleEndType, page.HoleDepth, page.SelectedThreadHoleDiameter) = (false, 25, 8);
        page.ModifyHoleCommand.Execute(ModifyHoleImpl.Thread);
        Assert.Equal((CatHoleThreadingMode.catThreadedHoleThreading, 8.0, 25.0), (hole.ThreadingMode, hole.ThreadDiameter.Value, hole.BottomLimit.Dimension.Value));
        // Not inheriting the end lets the page's depth of 25 replace 10. The hole is also updated
        // in the part.
        Assert.Contains(hole, session.Part.UpdatedObjects);
    }

    [Fact]
    public void DeleteHole_TakesItsPatternsAlong_AndDeleteAll_EmptiesThePart()
    {
        using var session = new CatiaSession();
        var body = (StandInBody)session.Part.MainBody;
        var patterned = AddHole(session.Part, 0, 0, 10);
        ((StandInShapes)body.Shapes).Append(new StandInPattern("RectPattern.1") { ItemToCopy = patterned });
        var other = AddHole(session.Part, 50, 0, 10);
        var third = AddHole(session.Part, 80, 0, 10);
        var page = session.Page();
        session.Pick(patterned);
        page.DeleteHoleCommand.Execute();
        // The pattern that copies the deleted hole goes with it; the other holes stay in order.
        Assert.Equal(new object[] { other, third }, body.Shapes.List);

        page.DeleteAllHolesCommand.Execute();
        Assert.Empty(body.Shapes.List);
        // The first message counts 1 hole and 1 pattern, the second 2 holes and no pattern.
        Assert.Equal(new[] { "已删除 1 个孔、1 个阵列", "已删除 2 个孔、0 个阵列" }, session.Messages);
        page.DeleteAllHolesCommand.Execute();
        // On an empty part, delete-all only reports that there are no holes.
        Assert.Equal("零件中没有孔", session.Messages[^1]);
    }
}
