/*
 * Drives RePartNumberViewModel through its commands on a RePartNumberSession: reading the assembly
 * into a node tree, previewing new part numbers, writing them to CATIA, renaming instances and
 * saving files. Nodes flattens the tree in pre-order, so for the session's assembly index 0 is
 * Asm, 1 is A, 2 is B, 3 is C and 4 is the second A. Each test that uses the tree first runs
 * GetTreeCommand, because the later commands act on ProductInfoList. Writes run through OnUiThread
 * so the command's posted continuations execute on the test thread.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Xaml.Models;
using System.Windows.Xaml.Models.Demo;
using CatiaAider.Modules.RePartNumberModule.ViewModels;
using CatiaStandIn;
using Xunit;

namespace CatiaAider.Tests.RePartNumber;

public class RePartNumberViewModelTests
{
    /// <summary>
    /// Each root is flattened in turn and the results are joined, so a list with several roots
    /// yields each root's subtree one after another.
    /// </summary>
    private static List<ProductInfoRePartNumberDTO> Nodes(RePartNumberViewModel vm) =>
        vm.ProductInfoList.SelectMany(Flatten).ToList();

    /// <summary>
    /// Each node comes before its children, and children that are not ProductInfoRePartNumberDTO
    /// are skipped by OfType.
    /// </summary>
    private static IEnumerable<ProductInfoRePartNumberDTO> Flatten(ProductInfoRePartNumberDTO node) =>
        new[] { node }.Concat(node.Children.OfType<ProductInfoRePartNumberDTO>().SelectMany(Flatten));

    [Fact]
    public void ModuleMenu_NamesTheThreeToolsAndBuildsItsCommand()
    {
        var vm = new RePartNumberModuleViewModel();
        vm.FinalAction();
        // The menu's NameSpace values are the three navigation targets, in this order.
        Assert.Equal(new[] { "RePartNumberView", "OthreRePartNumberView", "ReSortView" }, vm.MenuBars.Select(m => m.NameSpace));
        Assert.NotNull(vm.NavigateCommand);
    }

    [Fact]
    public void GetTree_ReadsTheAssemblyIntoNodes_TagsTheChild_AndNumbersRootsByJump()
    {
        using var s = new RePartNumberSession();
        // Added after the session's components, so it is the sixth node in pre-order and the one
        // expected to be tagged MfgTemplate.
        s.Asm.Product.Products.AddNewComponent("Part", "MfgPartTemplate");
        var vm = s.NewViewModel();
        // With jump numbering and three layers read, the root's InitialIndex comes out as 300; the
        // default read with nothing set gives 10.
        vm.IsJumpNumber = true;
        vm.ReadMaxLayer = 3;

        vm.GetTreeCommand.Execute();

        var root = Assert.Single(vm.ProductInfoList);
        Assert.Equal(("Asm", Path.Combine(s.Folder, "Asm.CATProduct"), 300), (root.PartNumber, root.ReferenceProduct, root.InitialIndex));
        Assert.Equal(new[] { "Asm", "A", "B", "C", "A", "MfgPartTemplate" }, Nodes(vm).Select(n => n.PartNumber));
        Assert.Equal("Asm/B.1/C.1", Nodes(vm)[3].ProductInfoInstancePath);
        // The repeat instance of A is both a node of its own and the single entry in the first A's
        // ElseProductInfoInstancePaths.
        Assert.Same(Nodes(vm)[4], Assert.Single(Nodes(vm)[1].ElseProductInfoInstancePaths));
        Assert.Equal(NodeType.Normal, root.NodeType);
        Assert.Equal(NodeType.MfgTemplate, Nodes(vm)[5].NodeType);
        Assert.True(vm.IsNotUnitMode);
    }

    [Fact]
    public void GetTree_WithAPartPicked_ReadsAsWithNothingPicked()
    {
        using var s = new RePartNumberSession();
        // "B.1" is B's instance name; removing it leaves Asm with only the two instances of part
        // A, and the first of these is then selected.
        s.Asm.Product.Products.Remove("B.1");
        s.Asm.Selection.Add(s.Asm.Product.Products.Item(1));
        var vm = s.NewViewModel();

        vm.GetTreeCommand.Execute();

        Assert.Equal(new[] { "Asm", "A", "A" }, Nodes(vm).Select(n => n.PartNumber));
        Assert.Equal(10, vm.ProductInfoList[0].InitialIndex);
        Assert.False(vm.IsNotUnitMode);
    }

    [Fact]
    public void PreviewThenWrite_GivesEachReferenceOneNewNumberInCatia_AndSavesTheSettings()
    {
        using var s = new RePartNumberSession();
        var vm = s.NewViewModel();
        vm.GetTreeCommand.Execute();
        vm.Prefix_RePartNumber_RePartNumber = "P-";

        vm.NewRePartNumberPreviewCommand.Execute("NewPartNumber");
        // Numbers start at 10 and follow tree order, and the repeat A shows P-11 because it shares
        // A's reference; CATIA itself still reads "Asm" until the write.
        Assert.Equal(new[] { "P-10", "P-11", "P-12", "P-13", "P-11" }, Nodes(vm).Select(n => n.PartNumber));
        Assert.Equal("Asm", s.Asm.Product.PartNumber);

        RePartNumberSession.OnUiThread(vm.ExcuteToCATIACommand.Execute);
        // The four distinct references each receive exactly one number in CATIA.
        Assert.Equal(new[] { "P-10", "P-11", "P-12", "P-13" },
            new[] { s.Asm.Product, s.Asm.Product.Products.Item(1), s.B.Product, s.B.Product.Products.Item(1) }.Select(p => p.PartNumber));
        Assert.False(s.App.DisplayFileAlerts);
        // Settings are written asynchronously, so this waits up to five seconds for all 17 entries
        // before checking them.
        SpinWait.SpinUntil(() => s.Settings.Count == 17, 5000);
        Assert.Equal(17, s.Settings.Count);
        Assert.Equal("P-", s.Settings["GlobalOptions_RePartNumber.RePartNumberPrefixRegion.Prefix"]);

        vm.ReInstanceNameCommand.Execute();
        // Instance names become the new part number plus an ordinal, so the two instances of A
        // become P-11.1 and P-11.2.
        Assert.Equal(new[] { "P-11.1", "P-12.1", "P-11.2" }, s.Asm.Product.Products.List.Select(p => p.Name));
    }

    [Fact]
    public void NamingRules_EditCurrentNumbers_UnitNamesTakeUnitAffixes_AndReadingBackDropsThePreview()
    {
        using var s = new RePartNumberSession();
        // Gives A a leading space, Chinese characters and a colon so that each cleaning rule has
        // something to remove.
        s.Asm.Product.Products.Item(1).PartNumber = " A 零件:1";
        var vm = s.NewViewModel();
        vm.GetTreeCommand.Execute();
        vm.OriginString_ReplaceString_RePartNumber = "A";
        vm.ReplacedString_ReplaceString_RePartNumber = "K";
        vm.Prefix_AddString_RePartNumber = "X";
        vm.IsTrimSpace = vm.IsClearChinese = vm.IsClearInvalid = true;
        vm.AttentionSet = new[] { "XB" };
        vm.IsModifyUnitPartNumber = true;
        vm.UnitProductPrefix = "U-";
        vm.UnitProductSuffix = "-S";

        vm.NewRePartNumberPreviewCommand.Execute("RePartNumber");
        // Worked example for A: " A 零件:1" becomes " K 零件:1" after the replacement, "K零件:1" once
        // spaces are trimmed, "K:1" without the Chinese characters, "K1" without the colon, and
        // "XK1" with the prefix. The replacement is case-sensitive, so "Asm" becomes "XKsm", and
        // the product B also takes the unit prefix and suffix.
        Assert.Equal(new[] { "XKsm", "XK1", "U-XB-S", "XC", "XK1" }, Nodes(vm).Select(n => n.PartNumber));

        // Reading the numbers again restores CATIA's current values and clears the preview flag.
        vm.GetPartNumberCommand.Execute();
        Assert.Equal(new[] { "Asm", " A 零件:1", "B", "C", " A 零件:1" }, Nodes(vm).Select(n => n.PartNumber));
        Assert.False(vm.HasPreviewed);
    }

    [Fact]
    public void WriteWithoutAnOpenDocument_ChangesNothing()
    {
        using var s = new RePartNumberSession();
        var vm = s.NewViewModel();
        vm.GetTreeCommand.Execute();
        vm.NewRePartNumberPreviewCommand.Execute("NewPartNumber");
        // With no active window there is no open document, so the write leaves CATIA's part
        // numbers unchanged.
        s.App.Windows.Active = null;

        RePartNumberSession.OnUiThread(vm.ExcuteToCATIACommand.Execute);
        Assert.Equal("Asm", s.Asm.Product.PartNumber);
    }

    [Fact]
    public void SaveTree_SavesEachReferenceOnceInAFolderOfItsNumber_AndShowsTheResult()
    {
        using var s = new RePartNumberSession();
        var vm = s.NewViewModel();
        vm.GetTreeCommand.Execute();
        vm.NewRePartNumberPreviewCommand.Execute("NewPartNumber");
        RePartNumberSession.OnUiThread(vm.ExcuteToCATIACommand.Execute);

        // Each distinct reference is saved once, in a subfolder named after its new number, and
        // the original Asm.CATProduct stays beside these folders.
        vm.SaveNodesCommand.Execute("SaveToRootFolder");

        var saved = Directory.GetFiles(s.Folder, "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(s.Folder, f)).OrderBy(f => f);
        Assert.Equal(new[] { "10/10.CATProduct", "11/11.CATPart", "12/12.CATProduct", "13/13.CATPart", "Asm.CATProduct" },
            saved.Select(f => f.Replace('\\', '/')));
        Assert.Equal(4, Nodes(vm).Count(n => n.IsFileSaved));
        var (name, parameters) = Assert.Single(s.Dialogs);
        Assert.Equal("SaveTreeResultView", name);
        // The result dialog receives the view model's own result list rather than a copy of it.
        Assert.Equal("Visible", ((SaveTreeResultViewModel)parameters).LogPathVisibility);
        Assert.Same(vm.AllSaveTreeResultItem, ((SaveTreeResultViewModel)parameters).Items);
    }

    [Fact]
    public void SaveTree_IsRefusedWhileTheFirstNodeStillCarriesTheOpenDocumentsName_AndSkipsErrors()
    {
        using var s = new RePartNumberSession();
        var vm = s.NewViewModel();
        vm.GetTreeCommand.Execute();

        // The root still carries "Asm", the open document's name, so the save is refused: no
        // folder is created and no dialog is shown.
        vm.SaveNodesCommand.Execute("SaveToRootFolder");
        Assert.Single(Directory.GetFileSystemEntries(s.Folder));
        Assert.Empty(s.Dialogs);

        vm.ProductInfoList[0].PartNumber = "Top";
        // Every node except the root now carries an error; erroring nodes are not saved, and each
        // is reported with 保存失败， prepended to its error text.
        foreach (var node in Nodes(vm).Skip(1)) node.Error = "零件号重复";
        vm.SaveNodesCommand.Execute("SaveToRootFolder");
        Assert.True(File.Exists(Path.Combine(s.Folder, "Top", "Top.CATProduct")));
        Assert.Equal(2, Directory.GetFileSystemEntries(s.Folder).Length);
        // Four nodes carry the error but three results are logged, matching the three distinct
        // references among A, B, C and the second A.
        Assert.Equal(3, vm.AllSaveTreeResultItem.Count);
        Assert.All(vm.AllSaveTreeResultItem, r => Assert.Equal("保存失败，零件号重复", r.Reason));
    }
}
