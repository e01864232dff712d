using CatiaAider.Domain.Constant;
using CatiaAider.Domain.Entities;
using CatiaAider.Domain.Enums;
using CatiaAider.Modules.ToExcelModule.Service;
using CatiaAider.Shared.Helper;
using MiniExcelLibs;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Windows;
using static CatiaAider.Domain.Entities.ProductProperty;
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
}
