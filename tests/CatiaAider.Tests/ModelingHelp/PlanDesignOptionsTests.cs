using System;
using System.IO;
using System.Threading.Tasks;
using CatiaAider.Modules.ModelingHelpModule.ViewModels;
using CatiaAider.Shared;
using CatiaStandIn;
using CatiaInterop.Shared.Connection;
using Xunit;

namespace CatiaAider.Tests.ModelingHelp;

// The plan-design options: kept in the user's settings (config API stand-in) under their own names.
[Collection("Servers")]
public sealed class PlanDesignOptionsTests : ServerStandInTests
{
    public PlanDesignOptionsTests()
    {
        // The URL is a static shared by all tests, and the Servers collection keeps xUnit from
        // running those tests in parallel.
        WpfStaticConstants.MY_CONFIG_API_URL = _server.BaseUrl + "/api/MyConfig";
    }

    [Fact]
    public async Task Options_AreSavedUnderTheirNames_AndLoadTypedInTheNextSession()
    {
        var config = Loaded();
        var vm = new PlanDesignViewModel(config, new Catia());
        // With nothing saved, the options are false, zero and null.
        Assert.Equal((false, 0d, 0, 0f, null), (vm.IsGun, vm.RotateStep, vm.ShiftStep, vm.SpotBallRadius, vm.WeldGunExcelFilePath));

        vm.IsGun = true;
        vm.IsClamp = true;
        vm.RotateStep = 2.5;
        vm.ShiftStep = 3;
        vm.SpotBallRadius = 2.1f;
        vm.WeldGunExcelFilePath = @"C:\plan\gun.xlsx";
        await config.SaveToFileAsync();

        var next = Loaded();
        // The value is stored as text under the property's own name.
        Assert.Equal("2.5", next.GetValue(nameof(PlanDesignViewModel.RotateStep)));
        vm = new PlanDesignViewModel(next, new Catia());
        Assert.Equal((true, true, false, 2.5, 3, 2.1f, @"C:\plan\gun.xlsx"),
            (vm.IsGun, vm.IsClamp, vm.IsLocator, vm.RotateStep, vm.ShiftStep, vm.SpotBallRadius, vm.WeldGunExcelFilePath));
    }

    [Fact]
    public void WeldGunModel_OpensInCatia()
    {
        var file = Path.Combine(Path.GetTempPath(), $"gun{Guid.NewGuid():N}.CATPart");
        File.WriteAllText(file, "part");
        var app = new StandInApplication();
        var vm = new PlanDesignViewModel(Loaded(), new Catia { App = app }) { WeldGunModelFilePath = file };
        vm.FinalAction();

        vm.OpenWeldGunModelFileCommand.Execute();
        // The file is gone before the check, so only the path the application recorded is
        // compared.
        File.Delete(file);

        Assert.Equal(file, app.ActiveDocument.FullName);
    }
}
