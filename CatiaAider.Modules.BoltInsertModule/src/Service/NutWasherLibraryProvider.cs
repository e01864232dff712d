/*
 * Loads the nut/washer spreadsheet through MiniExcel and finds the record for a specification and
 * part type. A missing file or any read failure writes a console line and returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniExcelLibs;
using CatiaAider.Modules.BoltInsertModule.Models;

namespace CatiaAider.Modules.BoltInsertModule.Service;

public static class NutWasherLibraryProvider
{
    public static List<NutWasherLibraryRecord> Load(string filePath)
    {
        if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
        {
            Console.WriteLine("NutWasherLibraryProvider.Load: File not found.");
            return new List<NutWasherLibraryRecord>();
        }

        try
        {
            var rows = MiniExcel.Query<NutWasherLibraryRecord>(filePath);
            return rows.ToList();
        }
        catch (Exception ex)
        {
            Console.WriteLine($"NutWasherLibraryProvider.Load Failed: {ex.Message}");
            return new List<NutWasherLibraryRecord>();
        }
    }

    public static NutWasherLibraryRecord Find(List<NutWasherLibraryRecord> records, string specification, NutWasherComponentType componentType)
    {
        // Specifications are trimmed and compared case-insensitively, and the first matching
        // record wins.
        var normalizedType = NormalizeType(componentType.ToString());

        return records.FirstOrDefault(x =>
            string.Equals((x.Specification ?? "").Trim(), (specification ?? "").Trim(), StringComparison.OrdinalIgnoreCase) &&
            NormalizeType(x.Type) == normalizedType);
    }

    public static string NormalizeType(string type)
    {
        // Only Shim is folded into Washer, case-insensitively; other values are just trimmed. The
        // later == comparison is case-sensitive, so a record typed "washer" never matches Washer,
        // while one typed "shim" does.
        var value = (type ?? "").Trim();
        if (string.Equals(value, "Shim", StringComparison.OrdinalIgnoreCase))
            return "Washer";
        return value;
    }
}
