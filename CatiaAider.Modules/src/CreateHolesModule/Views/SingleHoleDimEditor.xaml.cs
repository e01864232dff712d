/*
 * Code-behind of this editor; its constructor only loads the XAML markup.
 */
namespace CatiaAider.Modules.CreateHolesModule.Views;

/// <summary>
/// SingleHoleDimEditor.xaml 的交互逻辑
/// </summary>
public partial class SingleHoleDimEditor
{
    public SingleHoleDimEditor()
    {
        InitializeComponent();
    }
}
