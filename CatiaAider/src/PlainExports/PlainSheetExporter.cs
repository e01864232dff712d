using CatiaAider.Modules.ToExcelModule.Service;
using MiniExcelLibs;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.Streaming;
using NPOI.XSSF.UserModel;
using SheetExports;
using System;
using System.Collections.Generic;
using System.Windows;
using Excel = Microsoft.Office.Interop.Excel;

namespace PlainExports;

/// <summary>
/// Writer variant that adds no state of its own. The file name and entries are kept by the base
/// class. Writes titles and rows through NPOI.
/// </summary>
internal class PlainSheetExporter : SheetExportBase
{
    public PlainSheetExporter(string fileName, List<Tuple<string, List<Dictionary<string, object>>>> entries)
        : base(fileName, entries)
    {
    }

    public override void Save()
    {
        WriteWithNpoi(true);
    }
}
