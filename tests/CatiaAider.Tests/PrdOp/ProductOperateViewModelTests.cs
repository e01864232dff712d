using CatiaAider.Modules.PrdOpModule.Models;
using CatiaAider.Modules.PrdOpModule.ViewModels;
using Prism.Events;
using Xunit;

namespace CatiaAider.Tests.PrdOp;

// The product-operate page's view model: the key for a shaft diameter, and the deviations of a keyboard key.
public class ProductOperateViewModelTests
{
    [Theory]
    [InlineData(25, "8 × 7")]     // 7 × 7 (20~25) is deprecated
    [InlineData(22, "6 × 6")]     // 22 ends 6 × 6 and starts 8 × 7: the narrower row
    [InlineData(501, null)]
    public void ShaftDiameter_PicksTheFirstCurrentKeyWhoseRangeHoldsIt(double diameter, string expected)
    {
        var vm = new ProductOperateViewModel(new EventAggregator()) { ShaftDiameter = diameter };
        Assert.Equal(expected, vm.SelectedSunkKey?.Designation);
        Assert.Equal(KeywayGrade.Normal, vm.SelectedKeywayGrade);
    }

    [Fact]
    public void KeyboardKey_QueriesEachZoneOfItsLabel_AtTheBasicSize()
    {
        var vm = new ProductOperateViewModel(new EventAggregator()) { BasicSize = 25 };
        vm.QueryToleranceCommand.Execute(new ToleranceZoneKeyModel { Label = "H7/k6" });
        Assert.Equal("H7: ES 0.021  EI 0.000\nk6: es 0.015  ei 0.002", vm.ToleranceResult.Replace("\r", ""));

        vm.QueryToleranceCommand.Execute(new ToleranceZoneKeyModel { Label = "AB7" });
        Assert.Equal("AB7: Unsupported hole code", vm.ToleranceResult);
    }
}
