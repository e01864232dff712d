/*
 * Exports each entry as a sheet holding only its column titles, taken from the keys of its rows,
 * so a blank form is written.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using CatiaAider.Domain.Constant;
using CatiaAider.Modules.ToExcelModule.Service;
using MiniExcelLibs;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using SheetExports;

namespace EmptyExports;

internal class EmptySheetExporter : SheetExportBase
{
    public EmptySheetExporter(string fileName, List<Tuple<string, List<Dictionary<string, object>>>> entries)
        : base(fileName, entries)
    {
    }

    /// <summary>An empty form: each sheet with its titles and no rows.</summary>
    public override void Save()
    {
        // Passing false makes WriteWithNpoi skip every data row.
        WriteWithNpoi(false);
    }
}
