/*
 * Message box window in which the confirm button closes with DialogResult true. The show-log
 * button closes with false and then raises the static ShowLogRequested event, so subscribers
 * elsewhere can open the log.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace CatiaAider.UserControls.Views;

public static class MessageBoxEvents
{
    /// <summary>
    /// Static event: subscribers stay attached until they unsubscribe themselves.
    /// </summary>
    public static event Action? ShowLogRequested;

    public static void RaiseShowLogRequested()
    {
        ShowLogRequested?.Invoke();
    }
}

public partial class MyMessageBoxView : Window
{
    public MyMessageBoxView()
    {
        InitializeComponent();
        btnMinimize.Click += (s, e) => WindowState = WindowState.Minimized;
        btnClose.Click += (s, e) => Close();
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Close();
    }

    private void ShowLog_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
        // Raised only after the window has closed.
        MessageBoxEvents.RaiseShowLogRequested();
    }

    private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed)
            DragMove();
    }
}
