/*
 * Hosts the text sketch page, which the module registers for navigation together with
 * TextSketchViewModel; its constructor only loads the XAML layout.
 */
using CatiaAider.Modules.TextSketchModule.ViewModels;
using CatiaAider.Modules.TextSketchModule.ViewModels.Configuration;
using System.Windows.Controls;
using CatiaAider.Modules.TextSketchModule.Models;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace CatiaAider.Modules.TextSketchModule.Views
{
    public partial class TextSketchView : UserControl
    {
        public TextSketchView()
        {
            InitializeComponent();
        }
    }
}
