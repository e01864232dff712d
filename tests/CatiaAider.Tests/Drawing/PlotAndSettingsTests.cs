/*
 * Each test instance gets its own temp folder, and Dispose removes the folder and clears the
 * application set on the shared Catia.Instance. The plot tests drive DrawingPoltViewModel commands
 * and check the Sort numbers, the rows kept and the progress titles. The other tests cover the PDF
 * merge into workbook sheets, settings kept in a MemoryConfig, a drawing table built from a BOM
 * workbook, and the print folder check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CatiaAider.Extensions;
using CatiaAider.Modules.DrawingModule.Models;
using CatiaAider.Modules.DrawingModule.ViewModels;
using CatiaInterop.Shared.Connection;
using CatiaStandIn;
using DRAFTINGITF;
using MiniExcelLibs;
using Xunit;

namespace CatiaAider.Tests.Drawing;

// Batch plotting (the list from the settings' workbook, its order, the merge of the printed PDFs), the drawing
// settings kept in the settings store, and a parts table made in a drawing from a BOM.
[Collection("CATIA session")]
public sealed class PlotAndSettingsTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own folder.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("drawing").FullName;

    public void Dispose()
    {
        // Catia.Instance is shared, so the application is cleared to keep it from leaking into the
        // next test.
        Catia.Instance.App = null;
        Directory.Delete(_dir, true);
    }

    private string Touch(string name)
    {
        var path = Path.Combine(_dir, name);
        File.WriteAllText(path, name);
        return path;
    }

    [Fact]
    public void PlotList_LoadsColumnAOfTheWorkbook_InOrder_AndMovesAndRemovesKeepTheOrderNumbers()
    {
        var drawing = Touch("a.CATDrawing");
        var pdf = Touch("b.pdf");
        var list = Path.Combine(_dir, "list.xlsx");
        // The middle row names a file that was never written, and the loaded list has only a and
        // b.
        MiniExcel.SaveAs(list, new[] { new { File = drawing }, new { File = Path.Combine(_dir, "gone.CATDrawing") }, new { File = pdf } });
        var config = new MemoryConfig();
        config.Values["ExportPdf"] = list;

        var vm = new DrawingPoltViewModel(config);
        // The list fills on a background thread; a row's order number is set just after the row is added.
        SpinWait.SpinUntil(() => vm.PoltDrawings.Count >= 2 && vm.PoltDrawings[^1].Sort == 1, TimeSpan.FromSeconds(10));

        // Names lose their extension. The drawing row starts selected and the pdf row does not.
        Assert.Equal(new[] { ("a", true, 0), ("b", false, 1) }, vm.PoltDrawings.Select(p => (p.FileName, p.IsSelected, p.Sort)));
        var second = vm.PoltDrawings[1];
        // The rows keep their place in the list; only their Sort numbers swap, to 1 and 0.
        vm.UpSortCommand.Execute([second]);
        Assert.Equal(new[] { 1, 0 }, vm.PoltDrawings.Select(p => p.Sort));
        vm.UpSortCommand.Execute([second]);
        vm.DownSortCommand.Execute([vm.PoltDrawings[0]]);
        // Moving the row already at the top up, and the row already at the bottom down, changes
        // nothing.
        Assert.Equal(new[] { 1, 0 }, vm.PoltDrawings.Select(p => p.Sort));

        vm.RemoveSelectedDrawingsCommand.Execute(new List<PoltModel> { second });
        // Removing b numbers a again from 0.
        Assert.Equal(("a", 0), (vm.PoltDrawings.Single().FileName, vm.PoltDrawings.Single().Sort));
    }

    [Fact]
    public void Merge_EachPdfBecomesASheetOfOneWorkbook_InThePrintOrder()
    {
        var workbook = ExcelApp.New().AddPdfSheets([Touch("支架_1.pdf"), Touch("底座_1.pdf")]);

        Assert.Equal(new[] { "支架_1", "底座_1" }, Enumerable.Range(1, workbook.Worksheets.Count).Select(i => workbook.Worksheets[i].Name));
        Assert.Equal(Path.Combine(_dir, "底座_1.pdf"), workbook.Worksheets[2].Shapes.List.Single().FileName);
        // An empty list gives no workbook at all, rather than an empty one.
        Assert.Null(ExcelApp.New().AddPdfSheets([]));
    }

    [Fact]
    public void Settings_AreKeptInTheStoreUnderTheirNames_AndReadBackTyped()
    {
        var config = new MemoryConfig();
        // Setting properties writes them into the config at once, and a second instance on the
        // same config reads them back.
        var first = new DrawingSettingViewModel(config)
        {
            TitleName1 = "图号", IsometricViewScale = "0.5", AssemblyPageCount = 3, IsUseTotalPartNumber = true,
        };

        var next = new DrawingSettingViewModel(config);
        Assert.Equal(("图号", "0.5", 3, true, false), (next.TitleName1, next.IsometricViewScale, next.AssemblyPageCount, next.IsUseTotalPartNumber, next.IsUseScaleThree));
        // The int is stored as text.
        Assert.Equal("3", config.Values[nameof(DrawingSettingViewModel.AssemblyPageCount)]);
    }

    [Fact]
    public void DrawingTable_FromTheBom_ReverseTableHasItsTitlesAtTheBottom()
    {
        var bom = Path.Combine(_dir, "bom.xlsx");
        MiniExcel.SaveAs(bom, new[] { new { 序号 = 1, 名称 = "A" }, new { 序号 = 2, 名称 = "B" } });
        var app = new StandInApplication();
        app.Documents.Add("Drawing");
        var vm = new ModifyDrawingViewModel(new Catia { App = app })
        {
            // A reverse table is asked for, and the minimum height of 7 becomes the height of
            // every row.
            ExcelPath = bom, IsForwardDetailTable = false, DrawingTableMinHight = "7",
            DrawingTableColumnWidth1 = "10", DrawingTableColumnWidth2 = "30",
        };
        vm.LoadBom();

        vm.CreateDrawingTableCommand.Execute();

        var sheet = ((DrawingDocument)app.ActiveDocument).Sheets.ActiveSheet;
        var table = (StandInDrawingTable)sheet.Views.ActiveView.Tables.Item(1);
        Assert.Equal(new double[] { 7, 7, 7 }, table.RowSizes);
        Assert.Equal(new double[] { 10, 30 }, table.ColumnSizes);
        // From the top down, the BOM rows come in reverse order and the title row comes last.
        Assert.Equal(new[] { "2|B", "1|A", "序号|名称" },
            Enumerable.Range(1, 3).Select(r => table.Cells[(r, 1)] + "|" + table.Cells[(r, 2)]));
    }

    [Fact]
    public void CheckPrintPath_ReadsThePrintingFolderSetInCatia()
    {
        var app = new StandInApplication();
        // The print folder is set to the temp folder, which exists.
        app.SystemConfiguration.SetInstallPathEx("Printing", _dir);
        Catia.Instance.App = app;

        // A folder that exists is kept (else the check falls back to C:\CATIA_R14_R or says it is missing).
        new DrawingPoltViewModel(new MemoryConfig()).AddFileToListCommand.Execute();

        Assert.Equal(_dir, app.SystemConfiguration.GetInstallPathEx("Printing"));
    }

    [Fact]
    public void PlotList_WithoutMerging_GoesThroughTheDrawingsInTheUsersOrder_WithoutTheMergeFolder()
    {
        var app = new StandInApplication();
        Catia.Instance.App = app;
        var vm = new DrawingPoltViewModel(new MemoryConfig());
        foreach (var name in new[] { "底座", "支架" })
            vm.PoltDrawings.Add(new PoltModel { File = Touch(name + ".CATDrawing"), FileName = name, IsSelected = true });
        // 支架 moves ahead of 底座, so it is printed first.
        vm.UpSortCommand.Execute([vm.PoltDrawings[1]]);
        vm.MergePdfCommand.Execute();
        var titles = new List<string>();
        // The handler is attached after setup, so only the titles from the plot run are recorded.
        vm.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(vm.SubProgressBarTitle)) titles.Add(vm.SubProgressBarTitle); };

        // The command runs on in the background (async void); what it throws comes back through the context.
        var context = new EndContext();
        // The async void command captures the context when it starts and reports its end to it;
        // the context is cleared right after so the test thread does not keep it.
        SynchronizationContext.SetSynchronizationContext(context);
        vm.DwgPoltCommand.Execute();
        SynchronizationContext.SetSynchronizationContext(null);

        Assert.True(context.Ended.Wait(TimeSpan.FromSeconds(10)));
        Assert.Empty(context.Errors);
        // Cleanup comes first, then the drawings in the user's order, then the merge step.
        Assert.Equal(new[] { "清理", "支架", "底座", "合并pdf" }, titles);
        // Every document opened for printing has been closed again.
        Assert.Empty(app.Documents.List);
    }

    private sealed class EndContext : SynchronizationContext
    {
        public readonly List<Exception> Errors = new();
        public readonly ManualResetEventSlim Ended = new();

        public override void Post(SendOrPostCallback d, object state)
        {
            // Callbacks run inline, and anything they throw is collected instead of escaping.
            try { d(state); }
            catch (Exception e) { Errors.Add(e); }
        }

        /// <summary>
        /// The end of the async void method calls OperationCompleted, and that releases the wait
        /// above.
        /// </summary>
        public override void OperationCompleted() => Ended.Set();
    }
}
