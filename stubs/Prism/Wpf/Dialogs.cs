// Stand-in for Prism's dialog service (Prism is not served here): shows the view registered under a
// name as a modal window and answers with the button the user closed it by.
using System;
using System.Windows;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Services.Dialogs
{
    public enum ButtonResult
    {
        None = 0,
        OK = 1,
        Cancel = 2
    }

    public interface IDialogResult
    {
        ButtonResult Result { get; }
    }

    public interface IDialogService
    {
        IDialogResult ShowDialog(string name, object parameters, Action<IDialogResult> callback);
    }

    public class DialogService(IContainerProvider container) : IDialogService
    {
        private sealed record DialogResult(ButtonResult Result) : IDialogResult;

        public IDialogResult ShowDialog(string name, object parameters, Action<IDialogResult> callback)
        {
            var view = container.Resolve(typeof(object), name);
            var window = view as Window ?? new Window { Content = view, SizeToContent = SizeToContent.WidthAndHeight };
            window.DataContext = parameters ?? (ViewModelLocationProvider.GetViewModelType(view.GetType()) is { } type ? container.Resolve(type) : null);
            var shown = window.ShowDialog();
            IDialogResult result = new DialogResult(shown == true ? ButtonResult.OK : shown == false ? ButtonResult.Cancel : ButtonResult.None);
            callback?.Invoke(result);
            return result;
        }
    }
}
