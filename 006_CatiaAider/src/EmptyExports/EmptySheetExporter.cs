using System;
using System.Collections.Generic;
using System.Windows;
using CatiaAider.Domain.Constant;
using CatiaAider.Domain.Entities;
using CatiaAider.Domain.Enums;
using CatiaAider.Modules.ToExcelModule.Service;
using CatiaAider.Shared.Helper;
using MiniExcelLibs;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using SheetExports;
using static CatiaAider.Domain.Entities.ProductProperty;

namespace EmptyExports;

internal class EmptySheetExporter : SheetExportBase
{
    /// <summary>
    /// Adds no state of its own. The file name and entries are stored unchanged by the base
    /// constructor.
    /// </summary>
    public EmptySheetExporter(string fileName, List<Tuple<string, List<Dictionary<string, object>>>> entries)
        : base(fileName, entries)
    {
    }

    public override void Save()
    {
    }
}
