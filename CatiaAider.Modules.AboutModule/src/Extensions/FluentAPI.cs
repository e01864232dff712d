using System.Windows;
using System.Windows.Controls;
using System.Windows.Xaml;

namespace CatiaAider.FluentAPI;

public static class DialogViewExtension
{
    /// <summary>Shows the view in a modal window over the main window; a parameter becomes its data context.</summary>
    public static bool? ShowDialogView(this FrameworkElement view, string title, object parameter, double width = 420, double height = 360, bool resize = true)
    {
        var window = new Window
        {
            Title = title, Content = view, Width = width, Height = height,
            ResizeMode = resize ? ResizeMode.CanResize : ResizeMode.NoResize,
            Owner = Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner
        };
        if (parameter != null) window.DataContext = parameter;
        return window.ShowDialog();
    }
}

public static class MassageExtension
{
    /// <summary>Shows the message in the program's message box, from any thread.</summary>
    public static void ShowDialog(string message) => MessageDialog.MsgShow("#FF2196F3", message, message);

    /// <summary>Closes the loading window, from any thread; closing it twice does nothing.</summary>
    public static void HideDialog(BaseThemedWindow window) => window.Dispatcher.Invoke(() => { if (window.IsLoaded) window.Close(); });
}

public static class MessageBoxExtension
{
    /// <summary>Shows the loading window until HideDialog closes it.</summary>
    public static BaseThemedWindow ShowLoading()
    {
        var window = new BaseThemedWindow();
        window.Show();
        return window;
    }
}

/// <summary>The loading window: one line of text, no buttons.</summary>
public class BaseThemedWindow : Window
{
    public BaseThemedWindow()
    {
        Content = new TextBlock { Text = "请稍候… / Please wait…", Margin = new Thickness(24) };
        SizeToContent = SizeToContent.WidthAndHeight;
        WindowStyle = WindowStyle.ToolWindow;
        Owner = Application.Current.MainWindow;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
    }
}
