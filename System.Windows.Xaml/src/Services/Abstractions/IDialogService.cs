using System.Windows.Xaml.Events;

namespace System.Windows.Xaml.Services.Abstractions;

/// <summary>The pages' messages and confirmations.</summary>
public interface IDialogService
{
    void ShowMessage(string title, string message);

    /// <summary>
    /// Asks the user to confirm the run, then runs the action registered in ProviderContainer as
    /// Func&lt;EventAggregator.CancelEventArgs, bool&gt;; a refusal, or a run that answers false, calls CancelAction.
    /// </summary>
    void Publish(BoltOrShimParameter parameter);
}
