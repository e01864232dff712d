/*
 * Each test builds a fresh session and page, edits a hole layout group's text editors and
 * templates through the page, then reads a new page to see what was stored. The first test runs
 * add, move, modify and delete in order, and checks the stored sequence and the values copied back
 * into the editors. The last test views a group as IHoleSetContext, which parses the editor texts
 * as numbers.
 */
using System.Drawing;
using System.Linq;
using Xunit;

namespace CatiaAider.Tests.CreateHoles;

// Hole-dimension templates of a hole group: add, select, reorder, modify, delete, all stored (job 3).
[Collection("CATIA session")]
public class TemplateTests
{
    [Fact]
    public void Templates_AreStoredPerGroup_InTheirOrder_AndSelectingOneFillsTheEditors()
    {
        using var session = new CatiaSession();
        var page = session.Page();
        var group = page.HoleLayoutGroups["PH-HP"];
        group.SelectedLayoutDiagram = group.LayoutDiagrams[0];
        // Each pass fills the four editors and then adds a template from them, so M6, M8 and M10
        // are added in that order.
        foreach (var (name, space) in new[] { ("M6", "12.5"), ("M8", "16"), ("M10", "20") })
        {
            (group.HoleSetModelDesignation, group.HoleSpace, group.EuropSpace, group.ThroughHoleColor) = (name, space, "7", Color.FromArgb(128, 1, 2, 3));
            group.AddHoleDimensionTemplateCommand.Execute();
        }
        // Moving index 2 to 0 gives M10, M6, M8, and the reread page shows that order with no
        // separate save call.
        group.Templates.Move(2, 0);                                  // dragged to the top: stored at once
        group.SelectedTemplate = group.Templates.Single(t => t.Designation == "M8");
        group.HoleSpace = "18";
        // Only HoleSpace was edited, so the reread M8 template has "18" and keeps the other values
        // it was added with.
        page.ModifyTemplate(group);                                  // M8 keeps its name, gets the new hole space
        group.SelectedTemplate = group.Templates.Single(t => t.Designation == "M6");
        // With M6 removed, the remaining templates are numbered again from 1: M10 is 1 and M8 is
        // 2.
        page.DeleteTemplate(group);

        var reread = session.Page().HoleLayoutGroups["PH-HP"];
        // The "PHP" group stays empty, so templates are stored per group key.
        Assert.Empty(session.Page().HoleLayoutGroups["PHP"].Templates);
        Assert.Equal(new[] { ("M10", 1), ("M8", 2) }, reread.Templates.Select(t => (t.Designation, t.DisplaySequence)));
        reread.SelectedTemplate = reread.Templates[1];
        Assert.Equal(("18", "7", "ph-hp"), (reread.HoleSpace, reread.EuropSpace, reread.Templates[1].LayoutGroup));
        Assert.Equal(Color.FromArgb(128, 1, 2, 3), reread.ThroughHoleColor);
        // The hex text puts alpha first: 128 is 80, followed by 01, 02 and 03.
        Assert.Equal("#80010203", reread.ThroughHoleColorHex);
    }

    [Fact]
    public void ModifyAndDelete_WithoutASelectedTemplate_SayWhatIsMissing()
    {
        using var session = new CatiaSession();
        var page = session.Page();
        // Group "HH" has no selected template, so each call posts one prompt, and the two prompts
        // arrive in call order.
        page.ModifyTemplate(page.HoleLayoutGroups["HH"]);
        page.DeleteTemplate(page.HoleLayoutGroups["HH"]);
        Assert.Equal(new[] { "请先选择要修改的模板", "请先选择要删除的模板" }, session.Messages);
    }

    [Fact]
    public void GroupAsHoleSetContext_ReadsTheEditorsAsNumbers()
    {
        using var session = new CatiaSession();
        CatiaAider.Modules.CreateHolesModule.Service.IHoleSetContext group = session.Page().HoleLayoutGroups["HH"];
        var editors = (CatiaAider.Modules.CreateHolesModule.ViewModels.HoleLayoutGroupViewModel)group;
        (editors.ThroughHoleDiameter, editors.PinHoleDiameter, editors.HoleSpace) = ("6.6666", "abc", "");
        // "6.6666" reads as 6.67, rounded to two places, while "abc" and the empty text both read
        // as 0.
        Assert.Equal((6.67, 0d, 0d), (group.ThroughHoleDiameter, group.PinHoleDiameter, group.HoleSpace));
        group.DistanceToSideEdge = 6.6;
        // Writing a number through the interface puts its text into the editor.
        Assert.Equal("6.6", editors.DistanceToSideEdge);
    }
}
