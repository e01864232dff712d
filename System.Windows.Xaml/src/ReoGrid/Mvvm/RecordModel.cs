/*
 * Defines the record type a ReoGrid worksheet is bound to: nineteen nullable string properties and
 * a worksheet title each carry a `ColumnHeader` attribute that binds them to a column, and
 * `RowIndex` places the record on a worksheet row. The class-level `Worksheet` attribute supplies
 * the sheet's name.
 */
namespace System.Windows.Xaml.ReoGrid.Mvvm;

using System.Windows.Xaml.ReoGrid.Mvvm.Attributes;
using System.Windows.Xaml.ReoGrid.Mvvm.Interfaces;

/// <summary>
/// When this type is passed to `WorksheetModel`, `Title` renames the current worksheet; a null
/// title keeps the existing name.
/// </summary>
[Worksheet(Title = "Wode")]
public class RecordModel : IRecordModel
{
	/// <summary>
	/// `Index` is 1-based: `WorksheetModel` tags column header `Index - 1`, so `Column1` binds to
	/// column 0, and `Text` becomes that header's label.
	/// </summary>
	[ColumnHeader(Index = 1, Text = "A")]
	public string? Column1 { get; set; }

	[ColumnHeader(Index = 2, Text = "B")]
	public string? Column2 { get; set; }

	[ColumnHeader(Index = 3, Text = "C")]
	public string? Column3 { get; set; }

	[ColumnHeader(Index = 4, Text = "D")]
	public string? Column4 { get; set; }

	[ColumnHeader(Index = 5, Text = "E")]
	public string? Column5 { get; set; }

	[ColumnHeader(Index = 6, Text = "F")]
	public string? Column6 { get; set; }

	[ColumnHeader(Index = 7, Text = "G")]
	public string? Column7 { get; set; }

	[ColumnHeader(Index = 8, Text = "H")]
	public string? Column8 { get; set; }

	[ColumnHeader(Index = 9, Text = "I")]
	public string? Column9 { get; set; }

	[ColumnHeader(Index = 10, Text = "J")]
	public string? Column10 { get; set; }

	[ColumnHeader(Index = 11, Text = "K")]
	public string? Column11 { get; set; }

	[ColumnHeader(Index = 12, Text = "L")]
	public string? Column12 { get; set; }

	[ColumnHeader(Index = 13, Text = "M")]
	public string? Column13 { get; set; }

	[ColumnHeader(Index = 14, Text = "N")]
	public string? Column14 { get; set; }

	[ColumnHeader(Index = 15, Text = "O")]
	public string? Column15 { get; set; }

	[ColumnHeader(Index = 16, Text = "P")]
	public string? Column16 { get; set; }

	[ColumnHeader(Index = 17, Text = "Q")]
	public string? Column17 { get; set; }

	[ColumnHeader(Index = 18, Text = "R")]
	public string? Column18 { get; set; }

	[ColumnHeader(Index = 19, Text = "S")]
	public string? Column19 { get; set; }

	/// <summary>
	/// `WorksheetModel` removes the property named `RowIndex` before tagging columns, so this never
	/// binds to column T; it only selects the row the record is drawn on.
	/// </summary>
	[ColumnHeader(Index = 20, Text = "T")]
	public int RowIndex { get; set; }

	/// <summary>
	/// Bound only when the worksheet has at least 21 columns, since indices above `ColumnCount` are
	/// skipped.
	/// </summary>
	[ColumnHeader(Index = 21, Text = "U")]
	public string? WorkSheetTitle { get; set; }
}
