/*
 * Code-behind of the add-product page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace CatiaAider.Modules.AddProductModule.Views;

public partial class AddProductView : UserControl
{
    public AddProductView() => InitializeComponent();
}
