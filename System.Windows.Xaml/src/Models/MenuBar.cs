/*
 * Plain data holder for one menu entry's icon, icon geometry, title, namespace and tool tip text.
 */
namespace System.Windows.Xaml.Models
{
    public  class MenuBar
    {
        public string Icon { get; set; }
        public  string Title { get; set; } 
        public  string NameSpace { get; set; } 
        public  string IconGeometry { get; set; }
        public string ToolTip { get; set; }
        public MenuBar() { }
    }
}
