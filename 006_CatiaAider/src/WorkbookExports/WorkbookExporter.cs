using CatiaAider.Domain.Entities;
using CatiaAider.Domain.Enums;
using Microsoft.Office.Interop.Excel;
using SheetExports;
using System;
using System.Collections.Generic;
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

    public override void Save()
    {
    }

    internal static string NormalizeFileName(string fileName)
    {
        return null;
    }

    internal static string SaveImageToTempFile(byte[] data, string ext)
    {
        return null;
    }

    internal static void SetCellValue(Excel.Worksheet sheet, int row, int column, object value)
    {
    }
}
