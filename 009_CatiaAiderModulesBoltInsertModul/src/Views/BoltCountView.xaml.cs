using System.Windows;
using System.Windows.Controls;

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

        }

        /// <summary>
        /// Wired to projectCombox in the XAML, not to the text box.
        /// </summary>
        private void newProjectNameTbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {

        }
    }
}
