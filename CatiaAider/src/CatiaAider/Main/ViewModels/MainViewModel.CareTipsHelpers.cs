/*
 * Starts the care-tip service and routes its triggered and ended events to the status-line
 * handlers. It also keeps the three menu check properties in step with one stored mode. A startup
 * failure is only logged, and a failing logger is ignored.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Windows.Xaml;
using System.Windows.Xaml.CareTips;
using System.Windows.Xaml.Service;

namespace CatiaAider.Main.ViewModels;

public partial class MainViewModel
{
    private void RefreshCareTipItems()
    {
        try
        {
            _careTipService = AppContainer.Instance!.SP!.GetRequiredService<ICareTipService>();
            // The handlers are added each time this runs; the constructor calls it once.
            _careTipService.TipTriggered += OnCareTipsTriggered;
            _careTipService.TipEnded += OnCareTipsEnded;
            _careTipService.Start();

            // The mode is read back from the service after Start, so the menu shows the service's
            // own mode.
            _careTipMode = _careTipService.Mode;
            RaisePropertyChanged(nameof(CareTipNormalChecked));
            RaisePropertyChanged(nameof(CareTipReducedChecked));
            RaisePropertyChanged(nameof(CareTipOffChecked));
        }
        catch (Exception ex)
        {
            try
            {
                AppContainer.Instance.SP!.GetRequiredService<ILogService>().Warning($"关怀提示初始化失败：{ex.Message}", "程序初始化");
            }
            catch { }
        }
    }

    private void SetCareTipModeFromMenu(CareTipMode mode)
    {
        // Choosing the current mode again does nothing. If the service never resolved, only the
        // local mode and checks change.
        if (_careTipMode == mode) return;
        _careTipMode = mode;
        if (_careTipService != null)
        {
            _careTipService.Mode = mode;
        }
        RaisePropertyChanged(nameof(CareTipNormalChecked));
        RaisePropertyChanged(nameof(CareTipReducedChecked));
        RaisePropertyChanged(nameof(CareTipOffChecked));
    }
}
