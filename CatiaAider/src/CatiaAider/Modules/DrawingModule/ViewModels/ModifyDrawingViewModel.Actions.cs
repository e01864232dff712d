using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using CatiaAider.Modules.DrawingModule.Views;
using CatiaInterop.Shared.Interfaces;
using DRAFTINGITF;
using MiniExcelLibs;
using Prism.Commands;

namespace CatiaAider.Modules.DrawingModule.ViewModels
{
    public partial class ModifyDrawingViewModel
    {
        private readonly ICatia _catia;

        public ModifyDrawingViewModel(ICatia catia)
        {
            _catia = catia;
            ViewName = "DrawingView";
            CreateDrawingTableCommand = new DelegateCommand(() => ExcuteAction(CreateDrawingTable));
        }

        /// <summary>The commands that take the WPF grid (made in FinalAction, so the view model builds without WPF).</summary>
        private void CreateGridCommands()
        {
            SelectBomForDataGridCommand = new DelegateCommand<DataGrid>(grid => ExcuteActionWithoutCATIA(() => SelectBom(grid)));
            ClearBomCommand = new DelegateCommand<DataGrid>(grid => ExcuteActionWithoutCATIA(ClearBom));
            RemoveItemFromGridCommand = new DelegateCommand<DataGrid>(grid => ExcuteActionWithoutCATIA(() =>
            {
                foreach (var row in grid.SelectedItems.OfType<IDictionary<string, string>>().ToList()) GridList.Remove(row);
            }));
        }

        /// <summary>The workbook the user picks, read into the grid.</summary>
        private void SelectBom(DataGrid grid)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Excel (*.xlsx)|*.xlsx" };
            if (dialog.ShowDialog() != true) return;
            ExcelPath = dialog.FileName;
            LoadBom();
            BomGrid.Show(grid, GridList.SelectMany(r => r.Keys).Distinct(), GridList);
        }

        /// <summary>
        /// The rows of ExcelPath's first sheet: with IsHeaderFromFirstRow the first row gives the titles, else the
        /// columns are named A, B, …
        /// </summary>
        public void LoadBom()
        {
            GridList.Clear();
            foreach (IDictionary<string, object> row in MiniExcel.Query(ExcelPath, useHeaderRow: IsHeaderFromFirstRow))
                GridList.Add(row.ToDictionary(cell => cell.Key, cell => Convert.ToString(cell.Value, CultureInfo.InvariantCulture) ?? ""));
            IsHaveBOMData = GridList.Count > 0;
        }

        private void ClearBom()
        {
            GridList.Clear();
            IsHaveBOMData = false;
        }

        /// <summary>
        /// The grid as a table in the active view of the active drawing: a title row and a row per grid row, rows
        /// DrawingTableMinHight high, columns DrawingTableColumnWidth1..7 wide (the last width for any further
        /// column). A forward table has its title row on top; otherwise the title row is at the bottom and the
        /// rows run upwards from it, as a parts list above a title block.
        /// </summary>
        private void CreateDrawingTable()
        {
            var drawing = _catia.App?.ActiveDocument as DrawingDocument ?? throw new InvalidOperationException("请先打开一个工程图");
            var titles = GridList.SelectMany(r => r.Keys).Distinct().ToList();
            if (titles.Count == 0) throw new InvalidOperationException("表格没有数据");
            var widths = new[] { DrawingTableColumnWidth1, DrawingTableColumnWidth2, DrawingTableColumnWidth3, DrawingTableColumnWidth4,
                DrawingTableColumnWidth5, DrawingTableColumnWidth6, DrawingTableColumnWidth7 };
            var rowHeight = double.Parse(DrawingTableMinHight, CultureInfo.InvariantCulture);

            var rows = new List<IList<string>> { titles };
            rows.AddRange(GridList.Select(r => titles.Select(t => r.TryGetValue(t, out var v) ? v : "").ToList()));
            if (!IsForwardDetailTable) rows.Reverse();

            var table = drawing.Sheets.ActiveSheet.Views.ActiveView.Tables.Add(0, 0, rows.Count, titles.Count, rowHeight,
                double.Parse(widths[0], CultureInfo.InvariantCulture));
            for (int c = 1; c <= titles.Count; c++)
                table.SetColumnSize(c, double.Parse(widths[Math.Min(c, widths.Length) - 1], CultureInfo.InvariantCulture));
            for (int r = 1; r <= rows.Count; r++)
                for (int c = 1; c <= titles.Count; c++)
                    table.SetCellString(r, c, rows[r - 1][c - 1]);
        }
    }
}
