/*
 * Turns the static zone and fit lists into table descriptions for a WPF keyboard: column headers,
 * rows of cell models and colored group spans over the columns. The four public builders pass
 * letters and a row spec to BuildTable, which asks a cell factory for one cell per column and then
 * replaces cells named by the row's overrides with slash labels such as "H7/K". Zone cells are
 * empty when their text is no zone label, fit cells when HoldsFit finds no matching fit. Each call
 * builds new objects and changes no shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace CatiaAider.Modules.PrdOpModule.Models;

public partial class ToleranceZoneKeyModel
{
    /// <summary>
    /// One header of a keyboard table; Group selects the span title, the background color and the
    /// label prefix from StrokePrefix.
    /// </summary>
    public class ToleranceKeyboardColumn
    {
        public string Header { get; set; } = null!;
        public int Group { get; set; }
    }

    /// <summary>
    /// One table row: its label and one cell per column, in column order.
    /// </summary>
    public class ToleranceKeyboardRow
    {
        public string Label { get; set; } = null!;
        public IList<ToleranceZoneKeyModel> Cells { get; set; } = null!;
    }

    /// <summary>
    /// A titled, colored band over the columns of one group, as wide as those columns together.
    /// </summary>
    public class KeyboardGroupSpan
    {
        public string Title { get; set; } = null!;
        public double Width { get; set; }
        public Brush? Background { get; set; }
    }

    public class ToleranceKeyboardTable
    {
        /// <summary>
        /// Width of one cell column; a group span's Width is its column count times this, so 4
        /// columns give 120.
        /// </summary>
        public const double CellWidth = 30;
        public const double LabelWidth = 40;

        public IList<ToleranceKeyboardColumn> Columns { get; set; } = null!;
        public IList<ToleranceKeyboardRow> Rows { get; set; } = null!;
        public IList<KeyboardGroupSpan> Groups { get; set; } = null!;
    }

    /// <summary>
    /// Background of a group span; groups outside 1 to 6 throw ArgumentOutOfRangeException, as
    /// AddGroupSpan's titles do.
    /// </summary>
    private static Brush GroupColor(int group) => group switch
    {
        1 => (Brush)new BrushConverter().ConvertFromString("#FFE8E8E8")!,
        2 => (Brush)new BrushConverter().ConvertFromString("#FFD8E8F0")!,
        3 => (Brush)new BrushConverter().ConvertFromString("#FFD8E8D0")!,
        4 => (Brush)new BrushConverter().ConvertFromString("#FFE8F0D8")!,
        5 => (Brush)new BrushConverter().ConvertFromString("#FFF0E8D0")!,
        6 => (Brush)new BrushConverter().ConvertFromString("#FFF0E0D0")!,
        _ => throw new ArgumentOutOfRangeException(nameof(group))
    };

    /// <summary>
    /// Text put before every cell label of a column. Only groups 1 and 2 are accepted, so
    /// BuildTable throws ArgumentOutOfRangeException for a column in any other group.
    /// </summary>
    private static string StrokePrefix(int group) => group switch
    {
        1 => string.Empty,
        2 => "f",
        _ => throw new ArgumentOutOfRangeException(nameof(group))
    };

    /// <summary>
    /// IsEmpty is true when no entry of zones has exactly this label, so a cell for a zone missing
    /// from the list is blank.
    /// </summary>
    private static ToleranceZoneKeyModel CreateCell(IReadOnlyList<ToleranceZoneKeyModel> zones, int grade, string label) => new()
    {
        Priority = (grade == 4) ? 2 : 1,
        Label = label,
        IsHoleZone = grade == 2,
        IsEmpty = zones.All(zone => zone.Label != label),
        Grade = grade
    };

    /// <summary>
    /// Zone rows carry no overrides, so every cell label is the column header followed by the
    /// row's IT grade from rowsSpec, for example "H" in row 6 gives "H6".
    /// </summary>
    private static ToleranceKeyboardTable BuildZoneTable(string[] headers, (int, string)[] rowsSpec, IReadOnlyList<ToleranceZoneKeyModel> zones) =>
        BuildTable(CreateColumns(headers), rowsSpec.Select(row => (row.Item2, row.Item1, new (string, int)[] { })).ToArray(), (grade, label, _) => CreateCell(zones, grade, label + grade));

    /// <summary>
    /// createCell receives the row grade, the cell text and the column group, in that order; each
    /// rowsSpec entry is (row label, grade, overrides) and each override is (code, column index).
    /// </summary>
    private static ToleranceKeyboardTable BuildTable(IReadOnlyList<ToleranceKeyboardColumn> columns, (string, int, (string, int)[])[] rowsSpec, Func<int, string, int, ToleranceZoneKeyModel> createCell)
    {
        List<ToleranceKeyboardRow> rows = new(rowsSpec.Length);

        for (var i = 0; i < rowsSpec.Length; i++)
        {
            var (rowLabel, grade, overrides) = rowsSpec[i];
            // Default fill: prefix plus header for every column, e.g. "K" for column 0 of the hole
            // base fit table.
            var cells = columns.Select(column => createCell(grade, $"{StrokePrefix(column.Group)}{column.Header}", column.Group)).ToArray();

            // Overrides run after the default fill and replace the cell at their column index with
            // one labelled prefix, row label, slash and code, so row "H7" with ("K", 0) gives
            // "H7/K"; the code, not the column header, goes into the label.
            for (var j = 0; j < overrides.Length; j++)
            {
                var (code, index) = overrides[j];
                // An index outside the columns is skipped rather than throwing.
                if (index >= 0 && index < cells.Length)
                    cells[index] = createCell(grade, $"{StrokePrefix(columns[index].Group)}{rowLabel}/{code}", columns[index].Group);
            }

            rows.Add(new ToleranceKeyboardRow { Label = rowLabel, Cells = cells });
        }

        // One span per distinct group, in the order GroupBy first meets each group. CreateColumns
        // sets Group 1 on every column, so each table built here gets a single "Backlash" span
        // across all its columns.
        List<KeyboardGroupSpan> groups = new();
        foreach (var group in columns.GroupBy(column => column.Group))
            AddGroupSpan(groups, group.Key, group.Count());

        // Columns is a new list copied from the argument.
        return new ToleranceKeyboardTable { Columns = columns.ToList(), Rows = rows, Groups = groups };
    }

    /// <summary>
    /// Width is columnCount times CellWidth; the brush comes from GroupColor, which parses a new
    /// one on each call.
    /// </summary>
    private static void AddGroupSpan(List<KeyboardGroupSpan> spans, int group, int columnCount) => spans.Add(new KeyboardGroupSpan
    {
        Title = group switch
        {
            1 => "Backlash",
            2 => "Clearance",
            3 => "Transition",
            4 => "Press/shrink",
            5 => "Interference",
            6 => "Multiple",
            _ => throw new ArgumentOutOfRangeException(nameof(group))
        },
        Width = columnCount * ToleranceKeyboardTable.CellWidth,
        Background = GroupColor(group)
    });

    /// <summary>
    /// A base-fit cell is empty unless its fit list holds a fit of the row's grade (the hole grade
    /// here) whose shaft letters are the cell's column letter, so "H7/K" is kept by "H7/k6". The
    /// last argument, which BuildTable passes as the column group, becomes Priority.
    /// </summary>
    private static ToleranceZoneKeyModel CreateHoleBaseFitCell(int grade, string label, int priority) => new()
    {
        Priority = priority,
        Label = label,
        Code = label,
        IsHoleZone = false,
        IsEmpty = !HoldsFit(HoleBaseFits, fit => fit.HoleGrade, grade, label),
        Grade = grade
    };

    /// <summary>
    /// The same rule against ShaftBaseFits, matched on the shaft grade, so "h6/k" is kept by "H7/k6".
    /// </summary>
    private static ToleranceZoneKeyModel CreateShaftBaseFitCell(int grade, string label, int priority) => new()
    {
        Priority = priority,
        Label = label,
        Code = label,
        IsHoleZone = true,
        IsEmpty = !HoldsFit(ShaftBaseFits, fit => fit.ShaftGrade, grade, label),
        Grade = grade
    };

    /// <summary>
    /// Takes the text after the first slash of label, or the whole label when it has none, since
    /// IndexOf then gives -1 and Substring(0). It then looks for a fit of the given grade whose
    /// Label part after the slash, trailing digits trimmed, equals that text ignoring case: "H7/u6"
    /// yields "u", which matches "U" as well as "u". Every fit label needs a slash, or
    /// Split('/')[1] throws.
    /// </summary>
    private static bool HoldsFit(IReadOnlyList<ToleranceZoneKeyModel> fits, Func<ToleranceZoneKeyModel, int> fitGrade, int grade, string label)
    {
        var letter = label.Substring(label.IndexOf('/') + 1);
        return fits.Any(fit => fitGrade(fit) == grade &&
            string.Equals(fit.Label!.Split('/')[1].TrimEnd("0123456789".ToCharArray()), letter, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Every column gets Group 1, which gives an empty StrokePrefix, a "Backlash" span title and
    /// the first background color.
    /// </summary>
    private static List<ToleranceKeyboardColumn> CreateColumns(string[] headers)
    {
        return headers.Select(header => new ToleranceKeyboardColumn
        {
            Header = header,
            Group = 1
        }).ToList();
    }

    /// <summary>
    /// One row per IT grade that the zone lists hold, one column per letter.
    /// </summary>
    public static ToleranceKeyboardTable BuildHoleZoneTable() => BuildZoneTable(HoleLetters, [
        (6, "6"), (7, "7"), (8, "8"), (9, "9"), (10, "10"), (11, "11")
    ], HoleZones);

    /// <summary>
    /// Shaft zone keyboard: ShaftLetters columns and rows 5 to 11, checked against ShaftZones.
    /// </summary>
    public static ToleranceKeyboardTable BuildShaftZoneTable() => BuildZoneTable(ShaftLetters, [
        (5, "5"), (6, "6"), (7, "7"), (8, "8"), (9, "9"), (10, "10"), (11, "11")
    ], ShaftZones);

    /// <summary>
    /// Rows H7 and H8 override all four columns, H9 to H11 only column K; cells not overridden keep
    /// a bare letter such as "M", which HoldsFit still reads as that letter.
    /// </summary>
    public static ToleranceKeyboardTable BuildHoleBaseFitTable() => BuildTable(CreateColumns(HoleFitLetters), [
        ("H7", 7, [("K", 0), ("M", 1), ("N", 2), ("P", 3)]),
        ("H8", 8, [("K", 0), ("M", 1), ("N", 2), ("P", 3)]),
        ("H9", 9, [("K", 0)]),
        ("H10", 10, [("K", 0)]),
        ("H11", 11, [("K", 0)])
    ], CreateHoleBaseFitCell);

    /// <summary>
    /// Shaft base fit keyboard built the same way from ShaftFitLetters, with rows h6 to h11 checked
    /// by CreateShaftBaseFitCell against ShaftGrade.
    /// </summary>
    public static ToleranceKeyboardTable BuildShaftBaseFitTable() => BuildTable(CreateColumns(ShaftFitLetters), [
        ("h6", 6, [("k", 0), ("m", 1), ("n", 2), ("p", 3)]),
        ("h7", 7, [("k", 0), ("m", 1), ("n", 2), ("p", 3)]),
        ("h8", 8, [("k", 0), ("m", 1), ("n", 2), ("p", 3)]),
        ("h9", 9, [("k", 0)]),
        ("h10", 10, [("k", 0)]),
        ("h11", 11, [("k", 0)])
    ], CreateShaftBaseFitCell);
}
