namespace CatiaAider.Modules.CreateHolesModule.Views;

/// <summary>
/// PhHpDimEditor.xaml 的交互逻辑
/// </summary>
public partial class PhHpDimEditor
{
    /// <summary>
    /// InitializeComponent loads the XAML markup. Named elements are null until it has run.
    /// </summary>
    public PhHpDimEditor()
    {
        InitializeComponent();
    }
}
