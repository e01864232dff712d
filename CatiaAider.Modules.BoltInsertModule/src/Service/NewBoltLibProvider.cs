/*
 * Reads bolt library rows from a spreadsheet through MiniExcel and filters them for a bolt choice.
 * Load never throws: a blank or absent path, or any read failure, writes a console line and
 * returns an empty list. Find trims both criteria, treats a blank specification or type as
 * matching every record, and compares them case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniExcelLibs;
using CatiaAider.Modules.BoltInsertModule.Models;

namespace CatiaAider.Modules.BoltInsertModule.Service;

public static class NewBoltLibProvider
{
    public static List<NewBoltLibRecord> Load(string filePath)
    {
        if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
        {
            Console.WriteLine("NewBoltLibProvider.Load: File not found.");
            return new List<NewBoltLibRecord>();
        }

        try
        {
            // Query maps each data row to a NewBoltLibRecord by the names in the header row;
            // ToList forces the read inside the try, so read errors are caught here and not later
            // by the caller.
            var rows = MiniExcel.Query<NewBoltLibRecord>(filePath);
            return rows.ToList();
        }
        catch (Exception ex)
        {
            Console.WriteLine($"NewBoltLibProvider.Load Failed: {ex.Message}");
            return new List<NewBoltLibRecord>();
        }
    }

    /// <summary>
    /// 根据规格、类型、最大长度查找符合条件的螺栓库记录
    /// 类型为空时仅按规格+长度匹配，按长度排序返回全部候选项
    /// </summary>
    public static List<NewBoltLibRecord> Find(List<NewBoltLibRecord> records, string specification, string boltType, double maxLength)
    {
        var spec = (specification ?? "").Trim();
        var type = (boltType ?? "").Trim();

        // Lengths equal to maxLength are kept, and the result is longest first: lengths 30, 40 and
        // 45 with maxLength 40 give 40, then 30.
        var filtered = records.Where(x =>
            (string.IsNullOrWhiteSpace(spec) ||
             string.Equals((x.Specification ?? "").Trim(), spec, StringComparison.OrdinalIgnoreCase)) &&
            (string.IsNullOrWhiteSpace(type) ||
             string.Equals((x.Type ?? "").Trim(), type, StringComparison.OrdinalIgnoreCase)) &&
            x.Length <= maxLength
        ).OrderByDescending(x => x.Length);

        return filtered.ToList();
    }
}
