/*
 * Attribute that holds a grid column's index, header text, visibility and width as plain settable
 * properties.
 */
using System.Windows.Xaml.ReoGrid.Mvvm.Interfaces;
using unvell.ReoGrid.DataFormat;
using unvell.ReoGrid.Utility;

namespace System.Windows.Xaml.ReoGrid.Mvvm.Attributes;

public class ColumnHeaderAttribute : Attribute
{
    public int Index { get; set; }
    public string Text { get; set; }
    public bool IsVisible { get; set; }
    public int Width { get; set; }
}
