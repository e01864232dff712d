namespace CatiaAider.Modules.CreateHolesModule.Views;

/// <summary>
/// Interaction logic for HphhphDimEditor.xaml
/// </summary>
public partial class HphhphDimEditor
{
    /// <summary>
    /// InitializeComponent loads the XAML markup. Named elements are null until it has run.
    /// </summary>
    public HphhphDimEditor()
    {
        InitializeComponent();
    }
}
