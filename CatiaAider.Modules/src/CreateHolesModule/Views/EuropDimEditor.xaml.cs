namespace CatiaAider.Modules.CreateHolesModule.Views;

/// <summary>
/// Interaction logic for EuropDimEditor.xaml
/// </summary>
public partial class EuropDimEditor
{
    /// <summary>
    /// InitializeComponent loads the XAML markup. Named elements are null until it has run.
    /// </summary>
    public EuropDimEditor()
    {
        InitializeComponent();
    }
}
