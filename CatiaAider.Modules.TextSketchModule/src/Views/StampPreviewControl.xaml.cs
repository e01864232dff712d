/*
 * Creates the stamp preview control; the constructor only loads the layout defined in its XAML and
 * adds nothing else.
 */
using CatiaAider.Modules.TextSketchModule.ViewModels;
using CatiaAider.Modules.TextSketchModule.ViewModels.Configuration;
using System.Windows.Controls;

namespace CatiaAider.Modules.TextSketchModule.Views
{
    /// <summary>
    /// StampPreviewControl.xaml 的交互逻辑
    /// </summary>
    public partial class StampPreviewControl : UserControl
    {
        public StampPreviewControl()
        {
            InitializeComponent();
        }
    }
}
