using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CatiaAider.Modules.ModelingHelpModule.ViewModels;
using CatiaInterop.Shared.Connection;
using CatiaStandIn;
using MiniExcelLibs;
using ProductStructureTypeLib;
using Xunit;

namespace CatiaAider.Tests.ModelingHelp;

// Importing user standard components: read from a workbook, one inserted into the product with its parameters.
public sealed class ImportUserStandardComponentTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder, and Dispose
    /// removes it with its contents.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("stdcomp").FullName;
    private readonly StandInApplication _app = new();

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>The page with a workbook of these rows (a blank cell where a row lacks a column) read.</summary>
    private ImportUserStandardComponentViewModel Read(params Dictionary<string, object>[] rows)
    {
        var book = Path.Combine(_dir, "components.xlsx");
        // Every row is written with the union of all rows' columns, and a key that a row lacks
        // becomes null, a blank cell. So Read(bolt, {STDComponentName = null}) writes a second row
        // that is blank throughout.
        var columns = rows.SelectMany(r => r.Keys).Distinct().ToList();
        MiniExcel.SaveAs(book, rows.Select(r => columns.ToDictionary(c => c, r.GetValueOrDefault)));
        var vm = new ImportUserStandardComponentViewModel(new Catia { App = _app }) { UserComponentsInformationExcelFilePath = book };
        vm.FinalAction();
        vm.ReadExcelFileCommand.Execute();
        return vm;
    }

    /// <summary>
    /// Name, type and part file share one name. Row("Pin", ("D", 6)) gives STDComponentName and
    /// STDType "Pin", PartPath "Pin.CATPart" and then D, and parameters keep the order they are
    /// given in.
    /// </summary>
    private static Dictionary<string, object> Row(string name, params (string Key, object Value)[] parameters) =>
        new[] { ("STDComponentName", (object)name), ("STDType", name), ("PartPath", name + ".CATPart") }.Concat(parameters)
            .ToDictionary(p => p.Item1, p => p.Item2);

    /// <summary>
    /// Eight numeric parameters plus Material, enough to fill every slot.
    /// </summary>
    private static readonly Dictionary<string, object> Block = Row("Block", ("Width", 40), ("Thick", 12), ("Length", 100),
        ("HoleD", 8), ("HoleX", 20), ("HoleY", 10), ("Pitch", 50), ("Radius", 2), ("Material", "Steel"));

    [Fact]
    public void Components_ReadFromWorkbook_OneInsertedWithItsParameters()
    {
        File.WriteAllText(Path.Combine(_dir, "Bolt.CATPart"), "part");
        var bolt = new Dictionary<string, object>
        {
            ["STDComponentName"] = "Bolt M10", ["STDType"] = "Bolt", ["PartPath"] = "Bolt.CATPart", ["IsBreakLink"] = "TRUE",
            ["D"] = 10, ["L"] = 40, ["K"] = 6.4, ["S"] = 16, ["P"] = 1.5, ["B"] = 26, ["E"] = 17.8, ["R"] = 0.4, ["Material"] = "Steel",
        };
        var root = ((StandInProductDocument)_app.Documents.Add("Product")).Product;
        // The blank second row yields no component.
        var vm = Read(bolt, new Dictionary<string, object> { ["STDComponentName"] = null });

        var component = Assert.Single(vm.STDComponents);
        // The relative PartPath comes back joined to the workbook's folder, and the text "TRUE"
        // reads as true.
        Assert.Equal(("Bolt M10", "Bolt", Path.Combine(_dir, "Bolt.CATPart"), true),
            (component.STDComponentName, component.STDType, component.PartPath, component.IsBreakLink));
        Assert.Equal("Steel", component.Properties["Material"]);

        vm.STDListSelectionChangedCommand.Execute(component);
        // Slots follow column order: D lands in slot 1, and R, the eighth number, lands in slot 8.
        Assert.Equal(("D", 10d, "R", 0.4), (vm.ParameterName1, vm.ParameterValue1, vm.ParameterName8, vm.ParameterValue8));

        vm.ParameterValue2 = 55;
        vm.InsertPlanBlockCommand.Execute(component);

        var inserted = Assert.Single(root.Products.Cast<Product>());
        Assert.Same(inserted, vm.CurrentInsertedProduct);
        Assert.Equal("Bolt", inserted.PartNumber);
        string valueOf(string name) => inserted.UserRefProperties.Item(name).ValueAsString();
        // D keeps its workbook value, L takes the slot edited before inserting, and Material is
        // copied as text.
        Assert.Equal(("10", "55", "Steel"), (valueOf("D"), valueOf("L"), valueOf("Material")));
        Assert.Equal(55, vm.ParameterValue2);

        vm.ParameterValue1 = 12;
        // Ensure writes the edited slot to the product that the insert recorded.
        vm.EnsureCommand.Execute(null);
        Assert.Equal("12", valueOf("D"));
    }

    [Fact]
    public void Insert_ReadsThePartsLengthsAsNumbers_AndEnsureKeepsThem()
    {
        File.WriteAllText(Path.Combine(_dir, "Block.CATPart"), "part");
        var vm = Read(Block);
        _app.Documents.Add("Product");
        var part = (StandInPartDocument)_app.Documents.Read(Path.Combine(_dir, "Block.CATPart"));
        var width = new StandInLength("Width", 0);
        var thick = new StandInLength("Thick", 0);
        ((StandInParameters)part.Product.UserRefProperties).Append(width);
        ((StandInParameters)part.Product.UserRefProperties).Append(thick);

        vm.STDListSelectionChangedCommand.Execute(vm.STDComponents[0]);
        vm.InsertPlanBlockCommand.Execute(vm.STDComponents[0]);
        // After inserting, the workbook's Width and Thick show as numbers in slots 1 and 2.
        Assert.Equal((40d, 12d), (vm.ParameterValue1, vm.ParameterValue2));

        vm.ParameterValue2 = 15;
        vm.EnsureCommand.Execute(null);
        // Ensure sets the numeric values of the length parameters: Width stays 40 and Thick takes
        // the edited 15.
        Assert.Equal((40d, 15d), (width.Value, thick.Value));
    }

    [Fact]
    public void Slots_TakeTheShownComponentsNames_AndTheUnusedOnesAreCleared()
    {
        var vm = Read(Block, Row("Pin", ("D", 6), ("L", 30), ("Chamfer", 0.5)));

        vm.STDListSelectionChangedCommand.Execute(vm.STDComponents[0]);
        // Block fills all eight slots first, so Pin's three values must leave slots 4 to 8 with a
        // null name and a zero value.
        vm.STDListSelectionChangedCommand.Execute(vm.STDComponents[1]);

        Assert.Equal(["D", "L", "Chamfer", null, null, null, null, null], new[] { vm.ParameterName1, vm.ParameterName2,
            vm.ParameterName3, vm.ParameterName4, vm.ParameterName5, vm.ParameterName6, vm.ParameterName7, vm.ParameterName8 });
        Assert.Equal((6, 0.5, 0), (vm.ParameterValue1, vm.ParameterValue3, vm.ParameterValue4));
    }
}
