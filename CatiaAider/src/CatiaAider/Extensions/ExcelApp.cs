using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Interop.Excel;

namespace CatiaAider.Extensions;

/// <summary>Excel, driven through its automation library.</summary>
public class ExcelApp
{
    private ExcelApp() { }

    public Application Application { get; } = new();

    public static ExcelApp New() => new();

    /// <summary>
    /// One new workbook holding the PDFs, one sheet each (named after the file, in the order given), and shows Excel.
    /// No PDFs give no workbook.
    /// </summary>
    public Workbook AddPdfSheets(IReadOnlyList<string> files)
    {
        if (files.Count == 0) return null;
        var workbook = Application.Workbooks.Add();
        for (int i = 0; i < files.Count; i++)
        {
            var sheet = i == 0 ? workbook.Worksheets[1] : workbook.Worksheets.Add(After: workbook.Worksheets[workbook.Worksheets.Count]);
            sheet.Name = Path.GetFileNameWithoutExtension(files[i]);
            sheet.Shapes.AddOLEObject(Filename: files[i]);
        }
        Application.Visible = true;
        return workbook;
    }
}
