/*
 * Code-behind of this view; its constructor only loads the XAML markup.
 */
namespace CatiaAider.Modules.CreateHolesModule.Views;

/// <summary>
/// CreateHolesModuleView.xaml 的交互逻辑
/// </summary>
public partial class CreateHolesModuleView
{
    public CreateHolesModuleView()
    {
        InitializeComponent();
    }
}
