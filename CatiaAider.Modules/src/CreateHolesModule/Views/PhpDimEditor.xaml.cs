namespace CatiaAider.Modules.CreateHolesModule.Views;

/// <summary>
/// PhpDimEditor.xaml 的交互逻辑
/// </summary>
public partial class PhpDimEditor
{
    /// <summary>
    /// InitializeComponent loads the XAML markup. Named elements are null until it has run.
    /// </summary>
    public PhpDimEditor()
    {
        InitializeComponent();
    }
}
