using System.Windows.Xaml.Events;
using System.Windows.Xaml.Providers;
using System.Windows.Xaml.Services.Abstractions;
using CatiaInterop.Shared;

namespace System.Windows.Xaml.Services;

/// <summary>Messages and confirmations in the program's message box.</summary>
public class DialogService : IDialogService
{
    public void ShowMessage(string title, string message) => MsgWrapper.Show(message, title);

    public void Publish(BoltOrShimParameter parameter)
    {
        var confirmed = MsgWrapper.Confirm(parameter.Title, "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK;
        var run = ProviderContainer.GetInstance().Resolve<Func<Prism.Events.EventAggregator.CancelEventArgs, bool>>();
        // A refused run still goes to the action, which reports the cancel on its progress bar.
        var args = new Prism.Events.EventAggregator.CancelEventArgs { Cancel = !confirmed };
        if (run == null || !run(args)) parameter.CancelAction?.Invoke();
    }
}
