namespace CatiaAider.UserControls.Controls
{
    /// <summary>A panel of a page whose place the user can change: panels are laid out by Order.</summary>
    public class Control : System.Windows.Controls.ContentControl
    {
        public int Order { get; set; }
    }
}
