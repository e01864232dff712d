/*
 * Dialog window whose minimize and close buttons are wired in the constructor. It drags while the
 * left mouse button is held, and its confirm button closes it with DialogResult true.
 */
using System.Windows;
using System.Windows.Input;

namespace CatiaAider.UserControls.Views;

public partial class ColorInputDialogView : Window
{
    public ColorInputDialogView()
    {
        InitializeComponent();
        btnMinimize.Click += (s, e) => WindowState = WindowState.Minimized;
        btnClose.Click += (s, e) => Close();
    }

    private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed)
            DragMove();
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Close();
    }
}
