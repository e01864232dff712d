namespace CatiaAider.Modules.CreateHolesModule.Views;

/// <summary>
/// Interaction logic for DoubleHoleDimEditor.xaml
/// </summary>
public partial class DoubleHoleDimEditor
{
    /// <summary>
    /// InitializeComponent loads the XAML markup. Named elements are null until it has run.
    /// </summary>
    public DoubleHoleDimEditor()
    {
        InitializeComponent();
    }
}
