namespace CatiaAider.UserControls.Controls
{
    /// <summary>A component of a page whose place the user can change: components are laid out by Order.</summary>
    public class Control
    {
        public int Order { get; set; }
    }
}
