/*
 * Creates the text preview control, whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace CatiaAider.Modules.TextSketchModule.Views
{
    /// <summary>
    /// TextPreviewControl.xaml 的交互逻辑
    /// </summary>
    public partial class TextPreviewControl : UserControl
    {
        public TextPreviewControl()
        {
            InitializeComponent();
        }
    }
}
