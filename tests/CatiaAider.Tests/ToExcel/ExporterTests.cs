/*
 * Builds BOM sheets from BomTree, turns them into writer entries with BomService.ToEntries, saves
 * them through each BomService.CreateWriter kind into a temporary folder, and reads the workbook
 * back with NPOI to check sheets, headers, rows and pictures.
 */
using System;
using System.IO;
using System.Linq;
using CatiaAider.Modules.ToExcelModule.Services;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace CatiaAider.Tests.ToExcel;

// Each writer's file, read back.
public class ExporterTests
{
    // A 1×1 PNG.
    private static readonly byte[] Png = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");

    [Theory]
    [InlineData("Plain", "bom.xlsx", true)]
    [InlineData("Workbook", "bom", true)]   // Excel is handed a full name with .xlsx
    [InlineData("Empty", "bom.xlsx", false)]
    public void Writer_WritesEachSheetWithTheSelectedTitles(string kind, string name, bool withRows)
    {
        var sheets = BomService.BuildSheets(BomService.ReadTree(new BomTree().Root), "零件号;数量;颜色");
        var entries = BomService.ToEntries(sheets);
        // An image in the first row of the first sheet adds a 图片 column after the selected titles,
        // even for the Empty writer.
        entries[0].Item2[0]["图片"] = Png;
        var folder = Directory.CreateTempSubdirectory().FullName;
        try
        {
            BomService.CreateWriter(kind, Path.Combine(folder, name), entries).Save();

            using var workbook = WorkbookFactory.Create(Path.Combine(folder, "bom.xlsx"));
            Assert.Equal(new[] { "BOM", "汇总" }, Enumerable.Range(0, workbook.NumberOfSheets).Select(workbook.GetSheetName));
            var bom = workbook.GetSheet("BOM");
            Assert.Equal(new[] { "零件号", "数量", "颜色", "图片" }, bom.GetRow(0).Cells.Select(c => c.StringCellValue));
            // LastRowNum is zero-based: 4 means the header plus the four BOM rows, 0 means the
            // header alone.
            Assert.Equal(withRows ? 4 : 0, bom.LastRowNum);
            if (!withRows) return;
            Assert.Equal("P1", bom.GetRow(1).GetCell(0).StringCellValue);
            Assert.Equal(2, bom.GetRow(1).GetCell(1).NumericCellValue);
            Assert.Equal("红", bom.GetRow(1).GetCell(2).StringCellValue);
            // The summary's P1 quantity is written as the number 3, from 2 under Asm and 1 under
            // Sub.
            Assert.Equal(3, workbook.GetSheet("汇总").GetRow(1).GetCell(1).NumericCellValue);
            if (kind == "Plain")
                Assert.Single(((XSSFDrawing)((XSSFSheet)bom).GetDrawingPatriarch()).GetShapes());
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
