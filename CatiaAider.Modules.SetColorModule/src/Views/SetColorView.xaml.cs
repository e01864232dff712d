/*
 * Code-behind of the set colour view; it only loads the markup.
 */
using System.Windows.Controls;

namespace CatiaAider.Modules.SetColorModule.Views
{
    public partial class SetColorView : UserControl
    {
        public SetColorView() => InitializeComponent();
    }
}
