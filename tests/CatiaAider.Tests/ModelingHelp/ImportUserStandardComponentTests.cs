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
    private readonly string _dir = Directory.CreateTempSubdirectory("stdcomp").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    [Fact]
    public void Components_ReadFromWorkbook_OneInsertedWithItsParameters()
    {
        File.WriteAllText(Path.Combine(_dir, "Bolt.CATPart"), "part");
        var bolt = new Dictionary<string, object>
        {
            ["STDComponentName"] = "Bolt M10", ["STDType"] = "Bolt", ["PartPath"] = "Bolt.CATPart", ["IsBreakLink"] = "TRUE",
            ["D"] = 10, ["L"] = 40, ["K"] = 6.4, ["S"] = 16, ["P"] = 1.5, ["B"] = 26, ["E"] = 17.8, ["R"] = 0.4, ["Material"] = "Steel",
        };
        var blank = bolt.Keys.ToDictionary(k => k, _ => (object)null);
        var book = Path.Combine(_dir, "components.xlsx");
        MiniExcel.SaveAs(book, new[] { bolt, blank });

        var app = new StandInApplication();
        var root = ((StandInProductDocument)app.Documents.Add("Product")).Product;
        var vm = new ImportUserStandardComponentViewModel(new Catia { App = app }) { UserComponentsInformationExcelFilePath = book };
        vm.FinalAction();

        vm.ReadExcelFileCommand.Execute();
        var component = Assert.Single(vm.STDComponents);
        Assert.Equal(("Bolt M10", "Bolt", Path.Combine(_dir, "Bolt.CATPart"), true),
            (component.STDComponentName, component.STDType, component.PartPath, component.IsBreakLink));
        Assert.Equal("Steel", component.Properties["Material"]);

        vm.STDListSelectionChangedCommand.Execute(component);
        Assert.Equal(("D", 10d, "R", 0.4), (vm.ParameterName1, vm.ParameterValue1, vm.ParameterName8, vm.ParameterValue8));

        vm.ParameterValue2 = 55;
        vm.InsertPlanBlockCommand.Execute(component);

        var inserted = Assert.Single(root.Products.Cast<Product>());
        Assert.Same(inserted, vm.CurrentInsertedProduct);
        Assert.Equal("Bolt", inserted.PartNumber);
        string valueOf(string name) => inserted.UserRefProperties.Item(name).ValueAsString();
        Assert.Equal(("10", "55", "Steel"), (valueOf("D"), valueOf("L"), valueOf("Material")));
        Assert.Equal(55, vm.ParameterValue2);

        vm.ParameterValue1 = 12;
        vm.EnsureCommand.Execute(null);
        Assert.Equal("12", valueOf("D"));
    }
}
