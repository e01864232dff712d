/*
 * Runs the hole-check page, which fills the bolt view model's CachedHoleInfos with the holes of a
 * product the user picks. Catia.Instance.App points at the bench's application only while a check
 * runs and is reset to null in a finally, so later tests start without it. Selection.UserPick
 * answers the page's pick request: null cancels it, a product is picked.
 */
using System;
using System.Linq;
using System.Windows.Xaml.Models;
using CatiaAider.Modules.BoltInsertModule.ViewModels;
using CatiaInterop.Shared.Connection;
using CatiaStandIn;
using Xunit;

namespace CatiaAider.Tests.BoltInsert;

[Collection("CATIA session")]
public class HoleCheckTests
{
    [Fact]
    public void HoleCheck_ListsThePickedProductsHoles_AndMarksAHoleFoundTwice()
    {
        using var bench = new BoltBench();
        // Two plates drilled from the same point: the shallow hole covers the deep one's start.
        bench.Plate("PlateA", 0, 9, 10);
        bench.Plate("PlateB", 0, 9, 20);
        var check = new HoleCheckViewModel(bench.Events, bench.ViewModel);
        var picks = 0;
        // Counts each pick request and cancels it.
        bench.Selection.UserPick = _ => { picks++; return null; };
        Catia.Instance.App = bench.App;
        try
        {
            // An unknown kind of check asks for nothing; a cancelled pick checks nothing.
            check.CheckHoleCommand.Execute("Holes");
            check.CheckHoleCommand.Execute("WithParameterModel");
            // One pick shows that only the second command asked. The cancel left the cache empty.
            Assert.Equal((1, 0), (picks, bench.ViewModel.CachedHoleInfos.Count));

            bench.Selection.UserPick = _ => bench.Assembly.Product;
            check.CheckHoleCommand.Execute("WithParameterModel");
        }
        finally
        {
            Catia.Instance.App = null;
        }

        var holes = bench.ViewModel.CachedHoleInfos;
        Assert.Equal(new[] { "PlateA", "PlateB" }, holes.Select(h => h.PartNumber));
        // The hole reached twice is kept once as Origin and once as Removed, in plate order.
        Assert.Equal(new[] { HoleInfo.UpdateStates.Origin, HoleInfo.UpdateStates.Removed }, holes.Select(h => h.UpdateState));
        // The removed entry still carries PlateB's depth of 20.
        Assert.Equal(20, holes[1].Height);
    }

    /// <summary>Runs the page's check of the given kind on the bench's assembly, picked when asked.</summary>
    private static void Check(BoltBench bench, string kind)
    {
        bench.Selection.UserPick = _ => bench.Assembly.Product;
        Catia.Instance.App = bench.App;
        try
        {
            new HoleCheckViewModel(bench.Events, bench.ViewModel).CheckHoleCommand.Execute(kind);
        }
        finally
        {
            Catia.Instance.App = null;
        }
    }

    [Fact]
    public void HoleCheck_MergesAHoleThatContinuesIntoTheNextPlate()
    {
        using var bench = new BoltBench();
        // Ø9 from z 0 to -10 in Top, Ø9 from -10 to -22 in Bottom.
        bench.Plate("Top", 0, 9, 10);
        // Bottom's hole starts at -10, exactly where Top's ends, so the second entry is marked
        // Removed.
        bench.Plate("Bottom", 0, 9, 12).Origin = [0, 0, -10];
        Check(bench, "WithParameterModel");

        Assert.Equal(new[] { HoleInfo.UpdateStates.Origin, HoleInfo.UpdateStates.Removed }, bench.ViewModel.CachedHoleInfos.Select(h => h.UpdateState));
    }

    [Fact]
    public void HoleCheckWithoutFeatures_MakesAHoleOfEachCylindricalFace()
    {
        using var bench = new BoltBench();
        // Worked values: height = area / (2π × 4) = 10. The centre sits at z = -5, so the axis
        // ends lie at -10 and 0. The planar face has no radius and yields no hole.
        var cylinder = new StandInFace { Measure = new MeasureData { Cog = [5, 5, -5], Axis = [0, 0, 2], Radius = 4, Area = 2 * Math.PI * 4 * 10 } };
        var planar = new StandInFace { Measure = new MeasureData { Cog = [0, 0, 0] } };
        bench.Selection.SearchResolver = _ => new[] { cylinder, planar };
        Check(bench, "WithoutParameterModel");

        // The faces come from this search, run on the selection.
        Assert.Contains("Search Topology.CGMFace & Visibility=Shown,sel", bench.Selection.Operations);
        var hole = Assert.Single(bench.ViewModel.CachedHoleInfos);
        Assert.Equal((4, 10), (hole.Radius, Math.Round(hole.Height, 6)));
        Assert.Equal((-10f, 0f), (hole.Pt1.Z, hole.Pt2.Z));
    }
}
