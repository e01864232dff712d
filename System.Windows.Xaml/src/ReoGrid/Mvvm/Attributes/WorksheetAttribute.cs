/*
 * Attribute holding a worksheet title and row count; Id has a private setter.
 */
namespace System.Windows.Xaml.ReoGrid.Mvvm.Attributes;

public class WorksheetAttribute : Attribute
{
    public string Title { get; set; }
    public int RowCount { get; set; }
    public string Id { get; private set; }

}
