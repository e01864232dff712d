/*
 * Tests BomService.ReadTree on the BomTree product, BomService.BuildSheets on the node tree it
 * returns, and BomTitleUtils' index groups. BuildSheets returns a BOM sheet with one row per part
 * under each parent and a summary sheet with one row per part.
 */
using System.Collections.Generic;
using System.Linq;
using BomTitles;
using CatiaAider.Modules.ToExcelModule.Services;
using Xunit;

namespace CatiaAider.Tests.ToExcel;

// Reading the product tree from CATIA and the BOM sheets built from it.
public class BomTests
{
    [Fact]
    public void ReadTree_CountsSiblingsByPartNumber_AndKeepsParentsAndReferenceProperties()
    {
        var root = BomService.ReadTree(new BomTree().Root);

        Assert.Equal(new[] { "P1", "P1", "Sub" }, root.ProductInfoDTOs.Select(n => n.PartNumber));
        // Count is the number of siblings sharing the part number: the two P1 occurrences under
        // Asm each get 2.
        Assert.Equal(new[] { 2, 2, 1 }, root.ProductInfoDTOs.Select(n => n.Count));
        var sub = root.ProductInfoDTOs[2];
        Assert.Equal(new[] { ("P2", "Sub", 2, "1"), ("P1", "Sub", 2, "1") },
            sub.ProductInfoDTOs.Select(n => (n.PartNumber, n.ParentPartNumber, n.LayerIndex, n.Quantity)));
        // One reference in CATIA, one property list for all its nodes.
        Assert.Same(root.ProductInfoDTOs[0].PropertyKeyValues, sub.ProductInfoDTOs[1].PropertyKeyValues);
        Assert.Equal("红", sub.ProductInfoDTOs[1].PropertyKeyValues.Single(p => p.Key == "颜色").Value);
    }

    [Fact]
    public void BuildSheets_ListsEachPartOncePerParent_SumsOccurrences_AndShowsTheSelectedTitles()
    {
        var root = BomService.ReadTree(new BomTree().Root);

        var sheets = BomService.BuildSheets(root, "零件号;父零件号;数量;颜色;图纸=0");

        Assert.Equal(new[] { "BOM", "汇总" }, sheets.Select(s => s.Name));
        Assert.Equal(new[] { "零件号", "父零件号", "数量", "颜色" }, sheets[0].Columns);
        // The two P1 siblings under Asm become one row of quantity 2, and only P1 carries a 颜色
        // value; the "图纸=0" title gave no column.
        Assert.Equal(new[] { "P1|Asm|2|红", "Sub|Asm|1|", "P2|Sub|1|", "P1|Sub|1|红" },
            sheets[0].Rows.Select(r => string.Join("|", r.Values)));
        // The summary drops the parent column and adds up occurrences: P1 is 2 under Asm plus 1
        // under Sub, so 3.
        Assert.Equal(new[] { "P1|3|红", "Sub|1|", "P2|1|" }, sheets[1].Rows.Select(r => string.Join("|", r.Values)));

        // maxLayer 1 keeps only layer-1 rows; an empty title string still gives a 零件号 column.
        var shallow = BomService.BuildSheets(root, "", maxLayer: 1)[0];
        Assert.Equal(new[] { "P1", "Sub" }, shallow.Rows.Select(r => r.Values[shallow.Columns.IndexOf("零件号")]));
        // Clearing IsExportSub on Sub drops its two child rows, leaving 2 of the 4.
        root.ProductInfoDTOs[2].IsExportSub = false;
        Assert.Equal(2, BomService.BuildSheets(root, "")[0].Rows.Count);
    }

    [Fact]
    public void TitleGroups_TakeAnIndexOnce_AndDropAGroupLeftEmpty()
    {
        var groups = new Dictionary<string, List<int>>();
        BomTitleUtils.AddIndexToGroup(groups, "A", 1);
        BomTitleUtils.AddIndexToGroup(groups, "A", 1);
        BomTitleUtils.AddIndexToGroup(groups, "B", 1);
        BomTitleUtils.AddIndexToGroup(groups, "B", 2);
        Assert.Equal(new[] { 1 }, groups["A"]);

        // Index 1 sits in both groups; removing it empties A, which is deleted, and leaves B with
        // 2.
        BomTitleUtils.RemoveIndexFromGroup(groups, 1);
        Assert.Equal(new[] { "B" }, groups.Keys);
        Assert.Equal(new[] { 2 }, groups["B"]);
    }
}
