using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using CatiaAider.Modules.RePartNumberModule.Models;
using CatiaAider.Modules.RePartNumberModule.ViewModels;
using CatiaInterop.Shared.Connection;
using CatiaStandIn;
using ProductStructureTypeLib;
using Xunit;

namespace CatiaAider.Tests.RePartNumber;

/// <summary>
/// The other tools and the re-sort work on the program's CATIA connection, here a stand-in session:
/// Top { Sub (product) { A (part), B (part) }, Z (part) }, saved in a folder of its own.
/// </summary>
[Collection("CATIA session")]
public sealed class OtherToolsAndReSortTests : IDisposable
{
    /// <summary>
    /// A unique folder for each test keeps saved files from one test out of another, even in the
    /// existing-file case.
    /// </summary>
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "repart-" + Guid.NewGuid().ToString("N"));
    private readonly StandInApplication _app = new();
    private readonly StandInProductDocument _top;
    private readonly StandInProductDocument _sub;

    public OtherToolsAndReSortTests()
    {
        Directory.CreateDirectory(_folder);
        _top = (StandInProductDocument)_app.Documents.Add("Product");
        _top.Product.PartNumber = "TOP-100";
        // Top and Sub are each saved before their children are added, so both documents have a
        // path inside the folder.
        _top.SaveAs(Path.Combine(_folder, "Top.CATProduct"));
        var sub = _top.Product.Products.AddNewComponent("Product", "Sub");
        // An identity rotation with a translation of (5, 6, 7), which the replacement and re-sort
        // tests expect to find unchanged.
        sub.Position.SetComponents([1, 0, 0, 0, 1, 0, 0, 0, 1, 5, 6, 7]);
        // Adding a new component creates its document, which is then found by file name.
        _sub = (StandInProductDocument)_app.Documents.Item("Sub.CATProduct");
        _sub.SaveAs(Path.Combine(_folder, "Sub.CATProduct"));
        sub.Products.AddNewComponent("Part", "A");
        sub.Products.AddNewComponent("Part", "B");
        _top.Product.Products.AddNewComponent("Part", "Z");
        // The connection is set only after the tree is complete, so the tools see the whole
        // assembly.
        Catia.Instance.App = _app;
    }

    public void Dispose()
    {
        Catia.Instance.App = null;
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// The indices start at 1: Child(1) is Sub and Child(2) is Z.
    /// </summary>
    private Product Child(int index) => _top.Product.Products.Item(index);

    private OthreRePartNumberViewModel Tools(params Product[] picked)
    {
        // Selections accumulate in the top document, so tests that want an empty selection clear
        // it first.
        foreach (var product in picked) _top.Selection.Add(product);
        var vm = new OthreRePartNumberViewModel();
        vm.FinalAction();
        return vm;
    }

    [Fact]
    public void ReplacePartByProduct_PutsANewProductWithTheSameChildrenWhereTheOldOneWas_SavedInTheUserFolder()
    {
        var vm = Tools(Child(1));
        vm.UserFolder_ConvertToPart = Path.Combine(_folder, "out");

        vm.PartReplaceProductCommand.Execute();

        // After replacement the new product is found at index 2. It keeps the old instance name
        // and the (5, 6, 7) translation.
        var replaced = (StandInProduct)Child(2);
        Assert.Equal(("Sub.1", "Product2"), (replaced.Name, replaced.PartNumber));
        Assert.Equal(new[] { 5.0, 6, 7 }, replaced.Position.Components[9..]);
        Assert.Equal(new[] { "A", "B" }, replaced.Products.List.Select(p => p.PartNumber));
        Assert.True(File.Exists(Path.Combine(_folder, "out", "Product2.CATProduct")));
        Assert.Equal("Sub成功替换成Product2！", vm.Information);
        Assert.True(vm.PartReplaceProductAnimation);
    }

    [Fact]
    public void ReplacePartByProduct_OntoAFileThatExists_TellsNoSuccess()
    {
        var vm = Tools(Child(1));
        vm.UserFolder_ConvertToPart = Path.Combine(_folder, "out");
        Directory.CreateDirectory(vm.UserFolder_ConvertToPart);
        // An empty file of the target name makes the save fail. The animation flag is still set,
        // but no message is written.
        File.WriteAllText(Path.Combine(_folder, "out", "Product2.CATProduct"), "");
        vm.PartReplaceProductCommand.Execute();   // logged, and nothing is replaced
        Assert.Equal("Sub", Child(1).PartNumber);
        Assert.Null(vm.Information);
        Assert.True(vm.PartReplaceProductAnimation);
    }

    [Fact]
    public void ReplacePartByProduct_WithoutAFolderToSaveIn_OrASelection_DoesNothing()
    {
        var vm = Tools(Child(1));
        vm.PartReplaceProductCommand.Execute();
        Assert.Equal("Sub", Child(1).PartNumber);
        // Five documents remain: Top, Sub, A, B and Z, so nothing new was opened.
        Assert.Equal(5, _app.Documents.Count);
        Assert.Equal("请输入另存文件路径", vm.Information);

        _top.Selection.Clear();
        vm = Tools();
        vm.UserFolder_ConvertToPart = Path.Combine(_folder, "out");
        vm.PartReplaceProductCommand.Execute();
        Assert.True(vm.PartReplaceProductAnimation);
    }

    [Fact]
    public void ConvertProductToPart_SavesAPartOfItsNumberWithItsComponentsBesideIt_AndTakesTheProductOut()
    {
        var vm = Tools(Child(1));

        vm.PrdConvertToPartCommand.Execute();

        // The part is saved beside the other files under Sub's part number.
        Assert.True(File.Exists(Path.Combine(_folder, "Sub.CATPart")));
        var part = (StandInProductDocument)_app.Documents.Item("Sub.CATPart");
        Assert.Equal(new[] { "A", "B" }, part.Product.Products.List.Select(p => p.PartNumber));
        Assert.Equal(new[] { "Z" }, _top.Product.Products.List.Select(p => p.PartNumber));
        Assert.DoesNotContain(_sub, _app.Documents.List);
        Assert.True(vm.PrdConvertToPartAnimation);
    }

    [Fact]
    public void RenumberByFather_CutsTheParentsNumberAndAddsTheSuffix_AndTheAnswerSetsTheMode()
    {
        var vm = Tools(Child(1));
        vm.NumberOfCharToRemoveOfFatherPartNumber = "2";
        vm.SuffixOfTargetPart = "-01";

        vm.RePartNumberByFatherCommand.Execute();
        // "TOP-100" loses its last two characters, giving "TOP-1", and then "-01" is appended.
        Assert.Equal("TOP-1-01", Child(1).PartNumber);
        Assert.True(vm.IsRePartNumberByFather);

        vm.IsRePartNumberByFather = false;
        vm.RePartNumberByFatherCommand.Execute();
        // With the mode off, the cut is taken from the product's own number instead: "TOP-1-01"
        // becomes "TOP-1-" and then "TOP-1--01".
        Assert.Equal("TOP-1--01", Child(1).PartNumber);
        Assert.False(vm.IsRePartNumberByFather);

        _top.Selection.Clear();
        vm.IsRePartNumberByFather = true;
        // With nothing selected, the number stays as it was and the mode flag keeps the value it
        // was given.
        vm.RePartNumberByFatherCommand.Execute();
        Assert.True(vm.IsRePartNumberByFather);
        Assert.Equal("TOP-1--01", Child(1).PartNumber);
    }

    [Fact]
    public void UpdateSymmetry_UpdatesEveryPartAndProductOfTheAssembly()
    {
        Tools().UpdateSymmetryCommand.Execute();
        var partA = (StandInPartDocument)_app.Documents.Item("A.CATPart");
        Assert.Equal((1, 1, 1), (partA.Part.UpdateCount, ((StandInProduct)Child(1)).UpdateCount, _top.Product.UpdateCount));
    }

    [Fact]
    public void ReSort_ReadsDeepestFirst_SortsByLevel_AndPutsTheChildrenInThatOrderInCatia()
    {
        // The private static reader is reached by reflection and run on the top product.
        var read = typeof(ReSortViewModel).GetMethod("GetReSortModels", BindingFlags.NonPublic | BindingFlags.Static);
        var models = new ObservableCollection<ReSortModel>((List<ReSortModel>)read.Invoke(null, [_top.Product]));
        Assert.Equal(new[] { ("A", 2), ("B", 2), ("Sub", 1), ("Z", 1) }, models.Select(m => (m.Content, m.BuildLevel)));

        var vm = new ReSortViewModel();
        vm.UpSortCommand.Execute(models);
        Assert.Equal(new[] { "Sub", "Z", "A", "B" }, models.Select(m => m.Content));
        // A second up-sort leaves the order unchanged, so items of equal level keep their relative
        // order.
        vm.UpSortCommand.Execute(models);
        Assert.Equal(new[] { "Sub", "Z", "A", "B" }, models.Select(m => m.Content));
        models.Move(0, 1);
        // Each model is moved to the end of its parent in list order. Once Z is moved ahead of
        // Sub, the top product's children become Z, Sub.
        foreach (var model in models) model.MoveToEndOfParent();
        Assert.Equal(new[] { "Z", "Sub" }, _top.Product.Products.List.Select(p => p.PartNumber));
        Assert.Equal(new[] { "A", "B" }, _sub.Product.Products.List.Select(p => p.PartNumber));
        Assert.Equal(new[] { 5.0, 6, 7 }, ((StandInProduct)Child(2)).Position.Components[9..]);

        // With IsIgnoreSymmetry at its starting value, the down-sort gives levels 2, 2, 1, 1.
        // After it is set to false, the same command gives 1, 1, 2, 2.
        vm.DownSortCommand.Execute(models);
        Assert.Equal(new[] { 2, 2, 1, 1 }, models.Select(m => m.BuildLevel));
        vm.IsIgnoreSymmetry = false;
        vm.DownSortCommand.Execute(models);
        Assert.Equal(new[] { 1, 1, 2, 2 }, models.Select(m => m.BuildLevel));

        vm.ReSortModels = models;
        vm.ClearReSortModelsCommand.Execute();
        // Clearing empties the bound collection in place instead of assigning a new one.
        Assert.Same(models, vm.ReSortModels);
        Assert.Empty(models);
    }
}
