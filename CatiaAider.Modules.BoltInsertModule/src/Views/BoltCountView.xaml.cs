using System.Windows;
using System.Windows.Controls;
using CatiaAider.Modules.BoltInsertModule.ViewModels;

namespace CatiaAider.Modules.BoltInsertModule.Views
{
    /// <summary>
    /// BoltCountView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BoltCountView : UserControl
    {
        public BoltCountView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// These handler names are referenced from BoltCountView.xaml, so renaming one means
        /// changing the XAML too.
        /// </summary>
        private void fastenersListCombox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel?.SelectedFastenerChangedCommand.Execute(fastenersListCombox.SelectedItem as FastenerInfo);
        }

        /// <summary>
        /// Wired to projectCombox in the XAML, not to the text box.
        /// </summary>
        private void newProjectNameTbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (projectCombox.SelectedItem is string project && project != ViewModel?.SelectedProjectName)
                ViewModel?.SelectedProjectChangedCommand.Execute(project);
        }

        /// <summary>The edited value is written to the row after this event, so the table is kept once that is done.</summary>
        private void CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction == DataGridEditAction.Commit)
                Dispatcher.BeginInvoke(new System.Action(() => ViewModel?.GetContentForTable()), System.Windows.Threading.DispatcherPriority.Background);
        }

        private BoltCountViewModel ViewModel => DataContext as BoltCountViewModel;
    }
}
