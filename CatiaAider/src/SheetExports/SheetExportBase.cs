using CatiaAider.Domain.Constant;
using CatiaAider.Modules.ToExcelModule.Service;
using MiniExcelLibs;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Excel = Microsoft.Office.Interop.Excel;

namespace SheetExports;

/// <summary>
/// Shared base for the sheet writers. It holds a file name and entries, each pairing a string with
/// a list of dictionary rows.
/// </summary>
internal abstract class SheetExportBase : DocumentExport.IDocumentWriter
{
    private string _fileName;

    private List<Tuple<string, List<Dictionary<string, object>>>> _entries;

    public abstract void Save();

    /// <summary>
    /// Neither argument is checked, so a null name or list is stored as given.
    /// </summary>
    public SheetExportBase(string fileName, List<Tuple<string, List<Dictionary<string, object>>>> entries)
        : base()
    {
        _fileName = fileName;
        _entries = entries;
    }

    public string FileName
    {
        get => _fileName;
        set => _fileName = value;
    }

    public List<Tuple<string, List<Dictionary<string, object>>>> GetEntries()
    {
        // Returns the stored list itself, not a copy, so changes made by callers are seen by this
        // writer.
        return _entries;
    }

    public void SetEntries(List<Tuple<string, List<Dictionary<string, object>>>> entries)
    {
        _entries = entries;
    }

    /// <summary>The column titles of a sheet: every key of its rows, in the order they first appear.</summary>
    protected static List<string> GetTitles(List<Dictionary<string, object>> rows) =>
        rows.SelectMany(row => row.Keys).Distinct().ToList();

    /// <summary>
    /// Writes the entries through NPOI, one sheet each with its titles in the first row; the rows follow when
    /// withRows is set. A ".xls" name gets the old binary format, any other a .xlsx. An image (byte[]) is placed
    /// in its cell in a .xlsx.
    /// </summary>
    protected void WriteWithNpoi(bool withRows)
    {
        IWorkbook workbook = FileName.EndsWith(".xls", StringComparison.OrdinalIgnoreCase) ? new HSSFWorkbook() : new XSSFWorkbook();
        foreach (var (name, rows) in GetEntries())
        {
            var sheet = workbook.CreateSheet(WorkbookUtil.CreateSafeSheetName(name));
            var titles = GetTitles(rows);
            var header = sheet.CreateRow(0);
            for (int c = 0; c < titles.Count; c++) header.CreateCell(c).SetCellValue(titles[c]);
            for (int r = 0; withRows && r < rows.Count; r++)
            {
                var row = sheet.CreateRow(r + 1);
                for (int c = 0; c < titles.Count; c++)
                {
                    rows[r].TryGetValue(titles[c], out var value);
                    if (value is byte[] image && workbook is XSSFWorkbook xssf)
                        ExcelImageHelper.AddNpoiImage(xssf, sheet, WorkbookExports.WorkbookExporter.SaveImageToTempFile(image, ".png"), r + 1, c, 12, 60);
                    else if (value is double or float or int or long or decimal)
                        row.CreateCell(c).SetCellValue(Convert.ToDouble(value));
                    else
                        row.CreateCell(c).SetCellValue(value?.ToString());
                }
            }
        }
        using var stream = File.Create(FileName);
        workbook.Write(stream);
    }
}
