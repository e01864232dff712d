/*
 * Runs AssignPropertyTemplateViewModel on the BomTree session and a TempDb database. The first
 * test defines a template, applies it with a material, writes to CATIA and stores the page through
 * FinalAction, then builds a second page on the same database to see what comes back; the second
 * writes a BOM file and imports properties from it. Catia.Instance.App is process-wide, so the
 * class joins the "CATIA session" collection, whose tests xUnit runs one at a time, and clears App
 * at the end.
 */
using System;
using System.IO;
using System.Linq;
using CatiaAider.Domain.Dtos;
using CatiaAider.Domain.Service;
using CatiaAider.Modules.ToExcelModule.Services;
using CatiaAider.Modules.ToExcelModule.ViewModels;
using CatiaAider.Tests.Domain;
using CatiaInterop.Shared.Connection;
using Xunit;

namespace CatiaAider.Tests.ToExcel;

// The property template page, on the CATIA stand-in and a temporary database.
[Collection("CATIA session")]
public class PropertyTemplateTests
{
    /// <summary>
    /// Each page gets a fresh MemoryConfig but the given database, so what the next page finds came
    /// through the database.
    /// </summary>
    private static AssignPropertyTemplateViewModel Page(TempDb db) =>
        new(new ConfigService(new MemoryConfig()), new PropertyModelService(db.Open(), TempDb.Mapper));

    [Fact]
    public void TemplateAndMaterial_Applied_TemplateSavedToCatiaAndStored_IsThereForTheNextPage()
    {
        using var db = new TempDb();
        // Points MySqliteHelper at the same temporary file the services use.
        MySqliteHelper.ConnectionString = "Data Source=" + db.Path;
        var tree = new BomTree();
        Catia.Instance.App = tree.App;
        try
        {
            var page = Page(db);
            page.LoadStates();
            page.PropertyTemplates.Add(new PropertyModelDto { Name = "钢件", Properties = { ["材料"] = "Q235", ["颜色"] = "蓝" } });
            page.UpdatePropertyTemplates();
            page.GetTree();
            page.TreeViewSelectedItemChanged(page.ProductInfoList[0].ProductInfoDTOs[2]); // Sub
            page.ProductInfoList[0].ProductInfoDTOs[0].IsItemSelected = true;              // P1, ticked
            page.IsCoverPropertyMode = false;
            page.ApplyPropertyTemplate("钢件");
            page.ApplyMaterialCommand.Execute("Q345");
            // Only the selected Sub and the ticked P1 show the material; P2 and the P1 under Sub
            // stay empty.
            Assert.Equal(new[] { "P1|Q345", "Sub|Q345", "P2|", "P1|" },
                BomService.BuildSheets(page.ProductInfoList[0], "零件号;材料")[0].Rows.Select(r => string.Join("|", r.Values)));
            page.SaveParametersToCATIA();
            page.SelectedTreeNodes = null; // saving the selection as JSON reflects over the nodes' WPF image type: not here
            page.FinalAction();

            // With cover mode off, existing values stay: P1 keeps 红 while Sub, which had no 颜色,
            // gets the template's 蓝, and P1 gains the template's 材料.
            Assert.Equal("蓝", tree.Sub.ReferenceProduct.UserRefProperties.Item("颜色").ValueAsString());
            Assert.Equal("红", tree.Root.Products.Item(1).ReferenceProduct.UserRefProperties.Item("颜色").ValueAsString()); // kept
            Assert.Equal("Q235", tree.Root.Products.Item(1).ReferenceProduct.UserRefProperties.Item("材料").ValueAsString());

            var next = Page(db);
            next.FinalAction(); // run by the container as it is built: stores nothing yet
            next.LoadStates();
            next.GetTree();
            Assert.Equal("Q235", next.PropertyTemplates.Single(t => t.Name == "钢件").Properties["材料"]);
            // The three top-level nodes come back with the template name and P2 with none.
            Assert.Equal(new[] { "钢件", "钢件", "钢件" }, next.ProductInfoList[0].ProductInfoDTOs.Select(n => n.PropertyTemplateName));
            Assert.Null(next.ProductInfoList[0].ProductInfoDTOs[2].ProductInfoDTOs[0].PropertyTemplateName); // P2
        }
        finally
        {
            Catia.Instance.App = null;
        }
    }

    [Fact]
    public void PropertiesImportedFromAnExportedBom_SkipTheBomColumnsAndTheIgnoredOnes()
    {
        using var db = new TempDb();
        var tree = new BomTree();
        tree.P2.ReferenceProduct.UserRefProperties.CreateString("重量", "2kg");
        tree.P2.ReferenceProduct.UserRefProperties.CreateString("颜色", "白");
        var root = BomService.ReadTree(tree.Root);
        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
        try
        {
            BomService.CreateWriter("Plain", file, BomService.ToEntries(BomService.BuildSheets(root, ""))).Save();
            var p2 = root.ProductInfoDTOs[2].ProductInfoDTOs[0];
            // Clears P2's properties in memory so that only the import can restore them.
            p2.ClearProperty();

            var page = Page(db);
            page.ProductInfoList = [root];
            page.TheIgnoredColumnNamesAtImportPropsFromBom = "颜色";
            page.ImportPropertyFromBom(file);

            // The BOM columns and the ignored 颜色 are skipped, leaving 重量.
            Assert.Equal(new[] { "重量=2kg" }, p2.PropertyKeyValues.Select(p => p.Key + "=" + p.Value));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
