/*
 * Checks which keyboard cells are enabled by calling the private static cell factories through
 * reflection. Also checks the keyway tolerances and the shaft range of the 8 × 7 sunk key for each
 * grade.
 */
using System.Linq;
using System.Reflection;
using CatiaAider.Modules.PrdOpModule.Models;
using Xunit;

namespace CatiaAider.Tests.PrdOp;

public class KeyboardAndKeyTests
{
    // The keyboard tables end in WPF brushes, so the cells are checked through the cell factories
    // that the tables call for every key.
    private static ToleranceZoneKeyModel Cell(string factory, params object[] args) =>
        (ToleranceZoneKeyModel)typeof(ToleranceZoneKeyModel).GetMethod(factory, BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, args)!;

    [Fact]
    public void BaseFitCells_AreEnabledExactlyForTheFitsTheListsHold()
    {
        // Joins, in input order, the labels of the cells that are not empty.
        string Enabled(string factory, (int grade, string label)[] cells) =>
            string.Join(" ", cells.Where(c => !Cell(factory, c.grade, c.label, 1).IsEmpty).Select(c => c.label));

        // Of these seven cells, only H7/K, H7/N and H7/P are enabled.
        Assert.Equal("H7/K H7/N H7/P", Enabled("CreateHoleBaseFitCell",
            [(7, "H7/K"), (7, "H7/M"), (7, "H7/N"), (7, "H7/P"), (8, "H8/K"), (9, "H9/K"), (9, "N")]));
        Assert.Equal("h6/k h6/n h7/k h8/k", Enabled("CreateShaftBaseFitCell",
            [(6, "h6/k"), (6, "h6/m"), (6, "h6/n"), (7, "h7/k"), (7, "h7/m"), (8, "h8/k"), (9, "h9/k"), (9, "m")]));
    }

    [Fact]
    public void ZoneCells_LabelledLetterPlusGrade_AreEnabledForEachKeyOfTheLists()
    {
        // CreateCell needs the private HoleZones field, which is read by reflection.
        var holeZones = typeof(ToleranceZoneKeyModel).GetField("HoleZones", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;
        foreach (var key in ToleranceZoneKeyModel.HoleKeyboard)
            Assert.False(Cell("CreateCell", holeZones, key.Grade, key.Label!).IsEmpty);
        // H at grade 6 gives an empty cell.
        Assert.True(Cell("CreateCell", holeZones, 6, "H").IsEmpty);
        Assert.Equal(38, ToleranceZoneKeyModel.HoleKeyboard.Count);
    }

    [Theory]
    [InlineData(KeywayGrade.Sliding, "+0.036/0", "+0.058/+0.031")]
    [InlineData(KeywayGrade.Normal, "-0.007/-0.043", "±0.018")]
    [InlineData(KeywayGrade.Precision, "-0.008/-0.044", "-0.008/-0.044")]
    public void SunkKey_GradeSelectsTheKeywayTolerances(KeywayGrade grade, string shaft, string hub)
    {
        // Single also checks that the catalog holds exactly one 8 × 7 row.
        var key = SunkKeyModel.Catalog.Single(k => k.Designation == "8 × 7");
        Assert.Equal((shaft, hub), (key.GetB1Tolerance(grade), key.GetB2Tolerance(grade)));
        Assert.Equal("22~30", key.ShaftRange);
    }
}
