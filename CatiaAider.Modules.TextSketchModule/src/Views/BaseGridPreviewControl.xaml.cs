/*
 * Creates the base grid preview control, whose constructor only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using CatiaAider.Modules.TextSketchModule.Service;
using CatiaAider.Modules.TextSketchModule.ViewModels;

namespace CatiaAider.Modules.TextSketchModule.Views
{
    public partial class BaseGridPreviewControl
    {
        public BaseGridPreviewControl()
        {
            InitializeComponent();
            }
    }
}
