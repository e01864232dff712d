/*
 * Window that shows a SaveTreeResultViewModel. Confirming sets DialogResult, opening the log hands
 * the file to the shell, and the title bar lets the user drag the window.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Automation;
using System.Windows.Shell;

using CatiaAider.Modules.RePartNumberModule.ViewModels;

namespace CatiaAider.Modules.RePartNumberModule.Views;

public partial class SaveTreeResultView : Window
{
    public SaveTreeResultView()
    {
        InitializeComponent();
    }

    private void Ensure_Click(object sender, RoutedEventArgs e)
    {
        // Setting DialogResult closes a window opened with ShowDialog; on a window not shown as a
        // dialog, WPF throws instead.
        DialogResult = true;
    }

    /// <summary>Opens the log file with the program the system gives its type.</summary>
    private void OpenLog_Click(object sender, RoutedEventArgs e)
    {
        // Does nothing when the DataContext is not that view model, the path is empty, or the file
        // does not exist. UseShellExecute must be true for a document path to open in its
        // associated program.
        if (DataContext is SaveTreeResultViewModel { LogPath: { Length: > 0 } logPath } && System.IO.File.Exists(logPath))
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(logPath) { UseShellExecute = true });
    }

    private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // DragMove throws unless the left mouse button is down, hence the check.
        if (e.LeftButton == MouseButtonState.Pressed)
            DragMove();
    }

    private void BtnClose_Click(object sender, RoutedEventArgs e)
    {
        // Closes without setting DialogResult.
        Close();
    }
}
