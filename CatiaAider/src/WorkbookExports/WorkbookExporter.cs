using CatiaAider.Modules.ToExcelModule.Service;
using Microsoft.Office.Interop.Excel;
using SheetExports;
using System;
using System.Collections.Generic;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;

namespace WorkbookExports;

/// <summary>
/// Writer variant whose helpers work on Excel interop worksheets. Construction only passes the file
/// name and entries to the base.
/// </summary>
internal class WorkbookExporter : SheetExportBase
{
    private readonly Excel.Workbook _workbook;

    public WorkbookExporter(string fileName, List<Tuple<string, List<Dictionary<string, object>>>> entries)
        : base(fileName, entries)
    {
    }

    /// <summary>
    /// Writes through Excel: one sheet per entry, titles in the first row, then the rows; an image (byte[]) is
    /// placed in its cell. Excel is closed afterwards, also when writing fails.
    /// </summary>
    public override void Save()
    {
        var app = new Excel.Application { DisplayAlerts = false };
        var workbook = app.Workbooks.Add();
        try
        {
            int index = 0;
            foreach (var (name, rows) in GetEntries())
            {
                var sheet = ++index == 1 ? workbook.Worksheets[1] : workbook.Worksheets.Add(After: workbook.Worksheets[workbook.Worksheets.Count]);
                sheet.Name = name;
                var titles = GetTitles(rows);
                for (int c = 0; c < titles.Count; c++) SetCellValue(sheet, 1, c + 1, titles[c]);
                for (int r = 0; r < rows.Count; r++)
                    for (int c = 0; c < titles.Count; c++)
                    {
                        rows[r].TryGetValue(titles[c], out var value);
                        if (value is byte[] image)
                            ExcelImageHelper.InsertImageToCell(sheet, r + 2, c + 1, SaveImageToTempFile(image, ".png"));
                        else
                            SetCellValue(sheet, r + 2, c + 1, value);
                    }
            }
            workbook.SaveAs(NormalizeFileName(FileName));
        }
        finally
        {
            workbook.Close(false);
            app.Quit();
        }
    }

    /// <summary>Excel needs a full path; a name without .xlsx or .xls gets .xlsx.</summary>
    internal static string NormalizeFileName(string fileName)
    {
        var fullName = Path.GetFullPath(fileName);
        return Path.GetExtension(fullName).ToLowerInvariant() is ".xlsx" or ".xls" ? fullName : fullName + ".xlsx";
    }

    /// <summary>Writes the image to a new file in the temp folder; ext may come with or without its dot.</summary>
    internal static string SaveImageToTempFile(byte[] data, string ext)
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + ext.TrimStart('.'));
        File.WriteAllBytes(path, data);
        return path;
    }

    /// <summary>Numbers, text and flags go in as they are, anything else as its text.</summary>
    internal static void SetCellValue(Excel.Worksheet sheet, int row, int column, object value)
    {
        sheet.Cells[row, column].Value2 = value is IConvertible ? value : value?.ToString();
    }
}
