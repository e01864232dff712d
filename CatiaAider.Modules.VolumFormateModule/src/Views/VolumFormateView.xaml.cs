/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout.
 */
using Prism.Commands;
using System.Windows;
using System.Windows.Controls;
using CatiaAider.Modules.VolumFormateModule.Service;
using Application = System.Windows.Application;
using DataGrid = System.Windows.Controls.DataGrid;
using MessageBox = System.Windows.MessageBox;
using MECMOD;
using System.Data.SqlTypes;

namespace CatiaAider.Modules.VolumFormateModule.Views
{
    /// <summary>
    /// VolumFormateView.xaml 的交互逻辑
    /// </summary>
    public partial class VolumFormateView : UserControl
    {
        private bool _isSaveClicked = false;

        public VolumFormateView()
        {
            // Builds the elements declared in XAML; named elements are not available until this
            // call has run.
            InitializeComponent();
        }
    }
}
