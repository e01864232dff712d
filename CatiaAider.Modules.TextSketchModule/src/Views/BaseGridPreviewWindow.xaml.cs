/*
 * Dialog around the preview: the primary button closes it as accepted when the plan allows
 * creation, the secondary button refits the board, and cancel closes it with a false result.
 */
using CatiaAider.Modules.TextSketchModule.ViewModels;
using System.Windows;

namespace CatiaAider.Modules.TextSketchModule.Views
{
    public partial class BaseGridPreviewWindow : Window
    {
        public BaseGridPreviewWindow()
        {
            InitializeComponent();
        }

        private BaseGridPreviewViewModel? ViewModel => DataContext as BaseGridPreviewViewModel;

#pragma warning disable IDE0060
        private void OnPrimaryClick(object sender, RoutedEventArgs e)
        {
            // Closes as accepted only when CanCreate is true, so a true result means the plan
            // succeeded.
            if (ViewModel is null || !ViewModel.CanCreate)
                return;

            DialogResult = true;
        }

        private void OnSecondaryClick(object sender, RoutedEventArgs e)
        {
            // Only reframes the whole board; the dialog stays open.
            ViewModel?.FitBoard();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
#pragma warning restore IDE0060
    }
}
