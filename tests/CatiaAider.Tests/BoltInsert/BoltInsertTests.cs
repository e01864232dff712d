using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Xaml;
using CatiaAider.Modules.BoltInsertModule.ViewModels;
using CatiaAider.Shared.Helpers;
using CatiaStandIn;
using Prism.Regions;
using ProductStructureTypeLib;
using Xunit;

namespace CatiaAider.Tests.BoltInsert;

/// <summary>
/// xUnit runs classes of one collection one after another. These tests share static state, such as
/// ConfigHelper.FilePath, which each BoltBench repoints.
/// </summary>
[Collection("CATIA session")]
public class BoltInsertTests
{
    /// <summary>
    /// Records each navigation request as a (region, view) pair in call order, so a test can
    /// compare the whole sequence.
    /// </summary>
    private class FakeRegions : IRegionManager
    {
        public readonly List<(string Region, string View)> Navigated = new();
        public IDictionary<string, IRegion> Regions { get; } = new Dictionary<string, IRegion>();
        public void RequestNavigate(string regionName, string target) => Navigated.Add((regionName, target));
    }

    [Fact]
    public void EachModuleMenu_ShowsItsFirstPage_AndNavigatesToThePickedOne()
    {
        // The profiles register the views under these names (they load WPF types, so they are followed by reading).
        var regions = new FakeRegions();
        var holeCheck = new HoleCheckModuleViewModel(regions);
        var bolts = new BoltInsertModuleViewModel(regions);
        holeCheck.FinalAction();
        bolts.FinalAction();
        // The expected list shows one navigation from each FinalAction. It also shows that menu
        // entry 3 of the bolt module targets BoltCountView in the same region.
        bolts.NavigateCommand.Execute(bolts.MenuBars[3]);

        Assert.Equal(new[] { ("HoleCheckModuleRegion", "HoleCheckView"), ("BoltInsertModuleRegion", "BoltInsertView"),
            ("BoltInsertModuleRegion", "BoltCountView") }, regions.Navigated);
    }

    [Fact]
    public void QuickInsert_PutsTheLongestFittingLibraryBoltIntoEachHole_AndShowsTheProgress()
    {
        using var bench = new BoltBench();
        bench.Plate("PlateA", 0, 9, 10);
        bench.Plate("PlateB", 50, 11, 10);
        var vm = bench.ViewModel;
        // Only the new bolt library and the nut/washer library picked; no CAA version deployed.
        vm.UserNewBoltLibraryFilePath = bench.BoltLibrary(("M6", 16), ("M8", 16), ("M8", 20), ("M8", 30), ("M10", 20), ("M12", 20));
        vm.SetUserNutWasherLibraryPath(bench.NutWasherLibrary());
        // The bolts land under this root, next to the plates, as the filter on part numbers below
        // relies on.
        bench.Selection.Add(bench.Assembly.Product);

        vm.STDInsertCommand.Execute("");

        // Ø9 takes M8 (widest below 9) and Ø11 M10; at most depth 10 + 1.6 × d + 5, and longer than the depth.
        var inserted = bench.Assembly.Product.Products.Cast<StandInProduct>().Where(p => p.PartNumber.StartsWith("M")).ToList();
        // Worked limits: for M8, 10 + 12.8 + 5 = 27.8, so 30 is too long and 20 beats 16. For M10
        // the limit is 31, leaving 20 as its only row. M12 is wider than 11, and M6 loses to the
        // wider M8.
        Assert.Equal(new[] { "M8x20", "M10x20" }, inserted.Select(p => p.PartNumber));
        // Z along the hole, origin at its start.
        Assert.Equal(new double[] { 0, 0, -1, 0, 0, 0 }, inserted[0].Position.Components[6..]);
        // Origin X of the second bolt: PlateB's hole starts at x = 50.
        Assert.Equal(50, inserted[1].Position.Components[9]);
        // One cached entry per filled hole.
        Assert.Equal(2, vm.CachedBoltInfos.Count);
        Assert.True(vm.Settings.IsUseNewNutWasherLib);
        // The run switches the settings to the new nut/washer library, and the author path takes
        // the "-New" ending.
        Assert.EndsWith("-New", vm.Settings.AuthorNutWasherLibraryFilePath);
        // The sub progress bar is left on the last bolt handled, the M10, as item 2 of 2.
        Assert.Equal(("M10", 2, 2), (vm.SubProgressBarTitle, vm.SubProgressBarValue, vm.SubProgressBarMax));
    }

    [Fact]
    public void QuickInsert_WithoutTheUsersNutWasherLibrary_InsertsNothing()
    {
        using var bench = new BoltBench();
        bench.Plate("PlateA", 0, 9, 10);
        bench.ViewModel.UserNewBoltLibraryFilePath = bench.BoltLibrary(("M8", 20));
        bench.Selection.Add(bench.Assembly.Product);

        bench.ViewModel.STDInsertCommand.Execute("");

        // The single child is the plate; no bolt was added, and nothing was cached.
        Assert.Equal(1, bench.Assembly.Product.Products.Count);
        Assert.Empty(bench.ViewModel.CachedBoltInfos);
    }

    [Fact]
    public void Settings_TakeTheNewBoltLibraryOnTheFirstRun_OrTheAuthorsClassicOne()
    {
        using var bench = new BoltBench();
        var vm = bench.ViewModel;
        vm.UserBoltLibraryFilePath = "user.xlsx";
        vm.UserNewBoltLibraryFilePath = "new.xlsx";

        // On a fresh bench the new-library flag starts true, so this first read takes the user's
        // new library, not "user.xlsx".
        vm.ReadBoltInformation();
        Assert.Equal("new.xlsx", vm.Settings.BoltLibraryFilePath);

        vm.IsUseNewBoltLib = false;
        vm.ReadBoltInformation();
        // With the flag off, the author's library path wins over UserBoltLibraryFilePath, and the
        // classic flag is set.
        Assert.Equal(vm.Settings.AuthorBoltLibraryFilePath, vm.Settings.BoltLibraryFilePath);
        Assert.True(vm.Settings.IsUseClassicBoltLib);
    }

    [Fact]
    public void NutAndWasher_AreStackedOutwardsFromThePickedPlane_OnThePickedBolt_AfterARestart()
    {
        using var bench = new BoltBench();
        bench.Plate("PlateA", 0, 9, 10);
        // The nut/washer library was picked before the program was closed; the page is made again.
        bench.ViewModel.SetUserNutWasherLibraryPath(bench.NutWasherLibrary(("Nut", "M8", 6.5, "N8.CATPart"), ("Washer", "M8", 1.6, "W8.CATPart")));
        // A second view model over the same assembly and events plays the restarted page. It never
        // sees the library path directly, only what the first one left in the settings file under
        // the bench folder.
        var vm = new BoltInsertViewModel(bench.Events, null) { Document = bench.Assembly };
        vm.UserNewBoltLibraryFilePath = bench.BoltLibrary(("M8", 20));
        bench.Selection.Add(bench.Assembly.Product);
        vm.STDInsertCommand.Execute("");
        // Shims are left out, so only a washer and a nut are placed.
        vm.IsInsertShim = false;

        // The hole's far end: the plane z = -10.
        bench.Selection.Clear();
        bench.Selection.Add(new StandInPlane { Origin = [0, 0, -10], FirstAxis = [1, 0, 0], SecondAxis = [0, 1, 0] });
        // The plane must be picked first, then the bolt's model part, for the "BoltThreadAndPlane"
        // mode.
        bench.Selection.Add(vm.CachedBoltInfos[0].RefBoltModelPart);
        vm.NutWasherInsertCommand.Execute("BoltThreadAndPlane");

        // The first two children are the plate and the inserted bolt.
        var placed = bench.Assembly.Product.Products.Cast<StandInProduct>().Skip(2).ToList();
        Assert.Equal(new[] { "W8", "N8" }, placed.Select(p => p.PartNumber));
        // Component 11 is origin Z. The washer sits on the plane at -10, and the nut goes a washer
        // thickness further out: -10 - 1.6 = -11.6.
        Assert.Equal(new[] { -10.0, -11.6 }, placed.Select(p => Math.Round(p.Position.Components[11], 3)));
    }

    [Fact]
    public void QuickInsert_UsesTheClassicLibraryPickedOnTheSettingsPage_AndKeepsThePickedPaths()
    {
        using var bench = new BoltBench();
        bench.Plate("PlateA", 0, 9, 10);
        var vm = bench.ViewModel;
        // With the new library off, the path is read from Settings.AuthorBoltLibraryFilePath.
        vm.IsUseNewBoltLib = false;
        // What the settings page's pickers write.
        var nuts = bench.NutWasherLibrary();
        vm.Settings.AuthorBoltLibraryFilePath = bench.BoltLibrary(("M8", 20));
        vm.Settings.AuthorShimLibraryFilePath = vm.Settings.AuthorNutWasherLibraryFilePath = nuts;
        vm.SetUserNutWasherLibraryPath(nuts);
        bench.Selection.Add(bench.Assembly.Product);

        vm.STDInsertCommand.Execute("");

        Assert.Equal("M8", Assert.Single(vm.CachedBoltInfos).Designation);
        // Unlike the run with the new library, where the author nut/washer path gained "-New",
        // these picked author paths are kept as set.
        Assert.Equal((nuts, nuts), (vm.Settings.AuthorShimLibraryFilePath, vm.Settings.AuthorNutWasherLibraryFilePath));
    }

    [Fact]
    public void PickedPaths_ShowOnThePage()
    {
        using var bench = new BoltBench();
        var vm = bench.ViewModel;
        var raised = new List<string>();
        vm.PropertyChanged += (_, e) => raised.Add(e.PropertyName);
        vm.Settings.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        // What the pickers set.
        vm.UserBoltLibraryFilePath = vm.UserNewBoltLibraryFilePath = vm.UserShimLibraryFilePath = vm.TheBoltSavePath = vm.TheShimSavePath = "p";
        // This setter raises "NutWasherLibraryFilePath", the name in the list below.
        vm.SetUserNutWasherLibraryPath("p");
        vm.Settings.AuthorBoltLibraryFilePath = vm.Settings.AuthorShimLibraryFilePath = vm.Settings.AuthorNutWasherLibraryFilePath = "p";

        // Except leaves the names that were never raised on either object, so an empty result
        // means every picker's property notified.
        Assert.Empty(new[]
        {
            "UserBoltLibraryFilePath", "UserNewBoltLibraryFilePath", "UserShimLibraryFilePath", "TheBoltSavePath", "TheShimSavePath",
            "NutWasherLibraryFilePath", "AuthorBoltLibraryFilePath", "AuthorShimLibraryFilePath", "AuthorNutWasherLibraryFilePath"
        }.Except(raised));
    }

    [Fact]
    public void QuickInsert_GivesAHoleOverAThreadedHoleOneBoltOfTheThreadsSize()
    {
        using var bench = new BoltBench();
        // Ø9 and Ø11 clearance holes, each over an M8 tapped hole (drill Ø6.8) in the plate below.
        bench.Plate("Top", 0, 9, 10);
        bench.Plate("Top2", 50, 11, 10);
        // Under each top hole a separate "Bottom" plate gets a tapped hole starting where the top
        // hole ends, at z = -10.
        foreach (var x in new[] { 0.0, 50 })
        {
            var thread = bench.Plate("Bottom", x, 6.8, 15);
            thread.Origin = [x, 0, -10];
            thread.ThreadingMode = PARTITF.CatHoleThreadingMode.catThreadedHoleThreading;
            thread.ThreadDiameter.Value = 8;
        }
        var vm = bench.ViewModel;
        // Each size has one 25 mm row, so only the chosen size varies.
        vm.UserNewBoltLibraryFilePath = bench.BoltLibrary(("M6", 25), ("M8", 25), ("M10", 25));
        vm.SetUserNutWasherLibraryPath(bench.NutWasherLibrary());
        bench.Selection.Add(bench.Assembly.Product);

        vm.STDInsertCommand.Execute("");

        // No M6 by the tapped hole's drill, no M10 by the Ø11 hole: M8 into each thread.
        Assert.Equal(new[] { ("M8", 25.0), ("M8", 25.0) }, vm.CachedBoltInfos.Select(b => (b.Designation, b.Length)));
    }

    [Fact]
    public void CaaTools_ListTheProgramsAddInVersions_AndUninstallRemovesTheDeployedContainer()
    {
        using var bench = new BoltBench();
        // The version list is read from folders next to the test binaries that hold
        // CaaCommand.dll. A folder R99 is made there and removed in the finally, even if the
        // assertion fails.
        var version = Path.Combine(AppContext.BaseDirectory, "R99");
        Directory.CreateDirectory(version);
        File.WriteAllText(Path.Combine(version, "CaaCommand.dll"), "");
        try
        {
            Assert.Contains("R99", new BoltInsertViewModel(bench.Events, null).CaaAvailableVersions);
        }
        finally
        {
            Directory.Delete(version, true);
        }

        // The uninstall command needs the application container built first.
        AppContainer.Instance.Build();
        var container = Directory.CreateDirectory(Path.Combine(bench.Dir, "CaaCommand.CAA", "R99")).FullName;
        // The uninstall command deletes the folder named in the config key CAA:ContainerName, here
        // one inside the bench folder.
        ConfigHelper.SetValue("CAA:ContainerName", container);
        bench.ViewModel.UninstallCaaCommand.Execute();
        Assert.False(Directory.Exists(container));
    }
}
