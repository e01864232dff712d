/*
 * Checks that a library spreadsheet's header row contains the columns a bolt or shim library
 * needs, and builds the prompt shown when some are missing. GetMissingColumns reads the headers
 * with MiniExcel, trims them and tests each required name by exact, case-sensitive match. It
 * returns the missing names in their required order, and a blank or absent path reports every
 * required name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using MiniExcelLibs;

namespace CatiaAider.Modules.BoltInsertModule.Service;

public static class StandardLibraryValidator
{
    /// <summary>
    /// 螺栓标准库必须包含的位置列
    /// </summary>
    public static readonly string[] PositionColumnHeaders =
    {
        "XTranslationVal", "YTranslationVal", "ZTranslationVal",
        "00-3x3-CoeffValR", "10-3x3-CoeffValR", "20-3x3-CoeffValR",
        "01-3x3-CoeffValR", "11-3x3-CoeffValR", "21-3x3-CoeffValR",
        "02-3x3-CoeffValR", "12-3x3-CoeffValR", "22-3x3-CoeffValR"
    };

    public static List<string> GetBoltLibraryMissingColumns(string filePath)
    {
        var required = new[] { "RootPath", "Suffix", "RootHolePath", "RootPath+Suffix", "RootHolePath+Suffix" };
        return GetMissingColumns(filePath, required);
    }

    public static List<string> GetShimLibraryMissingColumns(string filePath)
    {
        var required = new[] { "Type", "Specification", "Specification2", "Specification3", "RootPath", "RootPath2", "RootPath3" };
        return GetMissingColumns(filePath, required);
    }

    public static List<string> GetMissingColumns(string filePath, IEnumerable<string> requiredHeaders)
    {
        if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            return new List<string>(requiredHeaders);

        var headers = MiniExcel.GetColumns(filePath, useHeaderRow: true);
        // Repeated headers and surrounding spaces in the header row do no harm, and blank headers
        // are dropped.
        var set = new HashSet<string>();
        foreach (var h in headers)
            if (!string.IsNullOrWhiteSpace(h))
                set.Add(h.Trim());

        var missing = new List<string>();
        foreach (var h in requiredHeaders)
        {
            var key = h?.Trim();
            if (string.IsNullOrEmpty(key))
                continue;

            if (!set.Contains(key))
                missing.Add(key);
        }

        return missing;
    }

    /// <summary>
    /// 构建库文件缺少关键列时的统一提示
    /// </summary>
    /// <returns>提示标题和提示内容</returns>
    public static (string Title, string Message) BuildMissingColumnsMessage(string libraryCnName, string libraryEnName, List<string> missingColumns, string filePath)
    {
        // The library's Chinese name is the title. The message joins the missing columns with 、,
        // adds the path (blank when null) and asks whether to carry on with the default logic.
        var msg = $"{libraryCnName}（{libraryEnName}）缺少列：{string.Join("、", missingColumns)}\n文件：{filePath ?? ""}\n\n是否继续按默认逻辑处理？";
        return (libraryCnName, msg);
    }
}
