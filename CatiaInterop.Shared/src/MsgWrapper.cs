/*
 * Shows WPF message boxes from any thread. Every public overload ends in InvokeMessageBox. That
 * method runs ShowMessageBox directly when already on the application's dispatcher thread or when
 * no WPF Application exists, and otherwise marshals it through Dispatcher.Invoke. ShowMessageBox
 * gives the box the main window as owner when that window is visible, and returns the default
 * result if showing throws. Show overloads discard the result; Confirm overloads return it.
 */
namespace CatiaInterop.Shared;
using System.Windows;

public static class MsgWrapper
{
    public static void ErroMsg(string message) => Show(message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);

    public static void WarningMsg(string message) => Show(message, "警告", MessageBoxButton.OK, MessageBoxImage.Warning);

    /// <summary>
    /// Returns true only for Yes. No, a closed box, or a swallowed failure (default result None)
    /// all give false.
    /// </summary>
    public static bool QuestionMsg(string message) => Confirm(message, "提示", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;

    public static void Show(string message) => Show(message, "提示");

    public static void Show(string message, string caption) => Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);

    public static void Show(string message, string caption, MessageBoxButton button) => Show(message, caption, button, MessageBoxImage.Information);

    public static void Show(string message, string caption, MessageBoxButton button, MessageBoxImage icon) => Show(message, caption, button, icon, MessageBoxResult.OK, MessageBoxOptions.None);

    public static void Show(string message, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
        => InvokeMessageBox(message, caption, button, icon, defaultResult, options);

    public static MessageBoxResult Confirm(string message, string caption, MessageBoxButton button)
        => InvokeMessageBox(message, caption, button, MessageBoxImage.None);

    public static MessageBoxResult Confirm(string message, string caption, MessageBoxButton button, MessageBoxImage icon)
        => InvokeMessageBox(message, caption, button, icon);

    public static MessageBoxResult Confirm(string message, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
    {
        return InvokeMessageBox(message, caption, button, icon, defaultResult, options);
    }

    private static MessageBoxResult InvokeMessageBox(string message, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult = MessageBoxResult.None, MessageBoxOptions options = MessageBoxOptions.None)
    {
        var dispatcher = System.Windows.Application.Current?.Dispatcher;
        // With no Application, the box is shown on the calling thread without an owner.
        if (dispatcher is null || dispatcher.CheckAccess())
        {
            return ShowMessageBox(message, caption, button, icon, defaultResult, options);
        }

        // Invoke blocks the caller until the user closes the box, then returns its result.
        return dispatcher.Invoke(() => ShowMessageBox(message, caption, button, icon, defaultResult, options));
    }

    private static MessageBoxResult ShowMessageBox(string message, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
    {
        try
        {
            if (System.Windows.Application.Current is not null)
            {
                var current = System.Windows.Application.Current;
                // A main window that is null or hidden is skipped, so the box is shown without an
                // owner.
                if (current.MainWindow is { IsVisible: true } mainWindow)
                {
                    return System.Windows.MessageBox.Show(mainWindow, message, caption, button, icon, defaultResult, options);
                }
            }

            return System.Windows.MessageBox.Show(message, caption, button, icon, defaultResult, options);
        }
        catch
        {
            // Any exception is swallowed and defaultResult is returned, which is None unless the
            // caller passed another value.
            return defaultResult;
        }
    }
}
