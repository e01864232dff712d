// Stand-in for Excel's automation library (Microsoft.Office.Interop.Excel; Excel is the host program and is not
// rebuilt): an application with workbooks, worksheets, cells and pictures held in memory. SaveAs writes the cell
// values to a real .xlsx through NPOI; pictures stay in Shapes (their place and size), they are not written.
namespace Microsoft.Office.Interop.Excel;

using System.Collections.Generic;
using System.IO;
using NPOI.XSSF.UserModel;

public enum MsoTriState
{
    msoFalse = 0,
    msoTrue = -1
}

public class Application
{
    public Workbooks Workbooks { get; } = new();
    public bool DisplayAlerts { get; set; } = true;
    public bool Visible { get; set; }
    public void Quit() => Workbooks.List.Clear();
}

public class Workbooks
{
    internal List<Workbook> List { get; } = new();

    /// <summary>A new workbook with one sheet, "Sheet1".</summary>
    public Workbook Add()
    {
        var workbook = new Workbook();
        workbook.Worksheets.Add();
        List.Add(workbook);
        return workbook;
    }
}

public class Workbook
{
    public Sheets Worksheets { get; } = new();

    public void SaveAs(string Filename)
    {
        var book = new XSSFWorkbook();
        foreach (var sheet in Worksheets.List)
        {
            var target = book.CreateSheet(sheet.Name);
            foreach (var ((row, column), range) in sheet.Cells.List)
            {
                var cell = (target.GetRow(row - 1) ?? target.CreateRow(row - 1)).CreateCell(column - 1);
                if (range.Value2 is double or int or float or long) cell.SetCellValue(System.Convert.ToDouble(range.Value2));
                else if (range.Value2 != null) cell.SetCellValue(range.Value2.ToString());
            }
        }
        using var stream = File.Create(Filename);
        book.Write(stream);
    }

    public void Close(bool SaveChanges = false) { }
}

public class Sheets
{
    internal List<Worksheet> List { get; } = new();

    public int Count => List.Count;

    /// <summary>1-based.</summary>
    public Worksheet this[int index] => List[index - 1];

    private Worksheet _active;

    /// <summary>
    /// A new sheet named "Sheet" and its number, placed before Before, else after After, else before the active sheet;
    /// the new sheet becomes the active one.
    /// </summary>
    public Worksheet Add(object Before = null, object After = null)
    {
        var sheet = new Worksheet { Name = "Sheet" + (List.Count + 1) };
        var index = Before is Worksheet before ? List.IndexOf(before)
            : After is Worksheet after ? List.IndexOf(after) + 1
            : _active == null ? List.Count : List.IndexOf(_active);
        List.Insert(index, sheet);
        _active = sheet;
        return sheet;
    }
}

public class Worksheet
{
    public Worksheet() => Cells = new CellRange(this);

    public string Name { get; set; }
    public CellRange Cells { get; }
    public Shapes Shapes { get; } = new();
    internal Dictionary<int, double> ColumnWidths { get; } = new();
    internal Dictionary<int, double> RowHeights { get; } = new();
}

/// <summary>The sheet's cells: Cells[row, column] (1-based) is the range of one cell.</summary>
public class CellRange
{
    private readonly Worksheet _sheet;

    internal CellRange(Worksheet sheet) => _sheet = sheet;

    internal SortedDictionary<(int Row, int Column), Range> List { get; } = new();

    public Range this[int row, int column] => List.TryGetValue((row, column), out var range)
        ? range
        : List[(row, column)] = new Range(_sheet, row, column);
}

/// <summary>One cell. Widths are in characters (about 5.25 points each), heights and places in points.</summary>
public class Range
{
    private const double DefaultWidth = 8.43, DefaultHeight = 15, PointsPerCharacter = 5.25;
    private readonly Worksheet _sheet;
    private readonly int _row, _column;

    internal Range(Worksheet sheet, int row, int column) => (_sheet, _row, _column) = (sheet, row, column);

    public object Value2 { get; set; }

    public double ColumnWidth
    {
        get => _sheet.ColumnWidths.GetValueOrDefault(_column, DefaultWidth);
        set => _sheet.ColumnWidths[_column] = value;
    }

    public double RowHeight
    {
        get => _sheet.RowHeights.GetValueOrDefault(_row, DefaultHeight);
        set => _sheet.RowHeights[_row] = value;
    }

    public double Width => ColumnWidth * PointsPerCharacter;
    public double Height => RowHeight;

    public double Left
    {
        get
        {
            double left = 0;
            for (var c = 1; c < _column; c++) left += _sheet.ColumnWidths.GetValueOrDefault(c, DefaultWidth) * PointsPerCharacter;
            return left;
        }
    }

    public double Top
    {
        get
        {
            double top = 0;
            for (var r = 1; r < _row; r++) top += _sheet.RowHeights.GetValueOrDefault(r, DefaultHeight);
            return top;
        }
    }
}

public class Shapes
{
    public List<Shape> List { get; } = new();

    public Shape AddPicture(string Filename, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height)
    {
        var shape = new Shape { FileName = Filename, Left = Left, Top = Top, Width = Width, Height = Height };
        List.Add(shape);
        return shape;
    }

    /// <summary>An embedded file (an object made from the file's content); only the file name is kept.</summary>
    public Shape AddOLEObject(object ClassType = null, string Filename = null)
    {
        var shape = new Shape { FileName = Filename };
        List.Add(shape);
        return shape;
    }
}

public class Shape
{
    public string FileName { get; set; }
    public float Left { get; set; }
    public float Top { get; set; }
    public float Width { get; set; }
    public float Height { get; set; }
}
