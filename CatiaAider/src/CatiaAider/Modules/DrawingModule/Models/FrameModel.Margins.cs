using System.Globalization;
using System.Windows.Xaml.ProgramConfig;
using System.Windows.Xaml.Using;
using CatiaAider.Modules.DrawingModule.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace CatiaAider.Modules.DrawingModule.Models;

public partial class FrameModel
{
    /// <summary>
    /// Distances (mm) of the inner frame line from the paper's edges: the drawing settings
    /// InnerLineDistanceToFrame*Edge, else 25 on the binding (left) side and 5 on the others.
    /// </summary>
    internal static float leftMargin => Margin(nameof(DrawingSettingViewModel.InnerLineDistanceToFrameLeftEdge), 25);
    internal static float rightMargin => Margin(nameof(DrawingSettingViewModel.InnerLineDistanceToFrameRightEdge), 5);
    internal static float topMargin => Margin(nameof(DrawingSettingViewModel.InnerLineDistanceToFrameTopEdge), 5);
    internal static float bottomMargin => Margin(nameof(DrawingSettingViewModel.InnerLineDistanceToFrameBottomEdge), 5);

    private static float Margin(string setting, float fallback) =>
        float.TryParse(Global.CurrentServiceProvider?.GetService<IAppConfig>()?.GetValue(setting), NumberStyles.Float,
            CultureInfo.InvariantCulture, out var value) ? value : fallback;
}
