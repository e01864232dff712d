using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;

namespace CatiaAider.Modules.DrawingModule.Views;

/// <summary>Shows rows of title → value in a grid, a text column per title.</summary>
public static class BomGrid
{
    public static void Show(DataGrid grid, IEnumerable<string> columns, IEnumerable rows)
    {
        grid.AutoGenerateColumns = false;
        grid.Columns.Clear();
        foreach (var column in columns) grid.Columns.Add(new DataGridTextColumn { Header = column, Binding = new Binding($"[{column}]") });
        grid.ItemsSource = rows;
    }
}
