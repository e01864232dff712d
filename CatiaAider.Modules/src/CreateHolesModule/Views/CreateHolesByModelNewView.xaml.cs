/*
 * Code-behind of this view; its constructor only loads the XAML markup through
 * InitializeComponent.
 */
namespace CatiaAider.Modules.CreateHolesModule.Views;

/// <summary>
/// CreateHolesByModelNewView.xaml 的交互逻辑
/// </summary>
public partial class CreateHolesByModelNewView
{
    public CreateHolesByModelNewView()
    {
        InitializeComponent();
    }
}
