/*
 * Copies user data from an older SQLite database file into a newer one, opening a separate context
 * on each path. Up to six tables are replaced wholesale, each with its own SaveChanges.
 * MyConfigModel values are merged only into rows the new database already has. A table that fails
 * to read or write is skipped and its message collected; all collected messages are joined with
 * newlines into one failure response.
 */
using CatiaAider.Domain.Context;
using CatiaAider.Domain.IService;
using CatiaAider.Shared;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CatiaAider.Domain.Service;

public class DatabaseImportService : IDatabaseImportService
{
    public ApiResponse ImportFromOldDatabase(string oldDbPath, string newDbPath)
    {
        var errors = new List<string>();

        var oldOptions = new DbContextOptionsBuilder<CatiaAiderDataContext>()
            .UseSqlite("Data Source=" + oldDbPath).Options;
        using var oldDb = new CatiaAiderDataContext(oldOptions);

        var newOptions = new DbContextOptionsBuilder<CatiaAiderDataContext>()
            .UseSqlite("Data Source=" + newDbPath).Options;
        using var newDb = new CatiaAiderDataContext(newOptions);

        ReplaceDbSet(oldDb.MatchInfoModels, newDb.MatchInfoModels, newDb, ref errors);
        ImportHoleDimensionTemplatesIfPresent(oldDb, newDb, ref errors);
        ReplaceDbSet(oldDb.HoleColorModels, newDb.HoleColorModels, newDb, ref errors);
        ReplaceDbSet(oldDb.SetColorConfigModels, newDb.SetColorConfigModels, newDb, ref errors);
        ReplaceDbSet(oldDb.PropertyModels, newDb.PropertyModels, newDb, ref errors);
        ReplaceDbSet(oldDb.BomItemModels, newDb.BomItemModels, newDb, ref errors);
        MergeMyConfigModels(oldDb, newDb, ref errors);

        // Persists the MyConfigModel edits, which MergeMyConfigModels only stages on newDb.
        newDb.SaveChanges();

        if (errors.Count > 0)
        {
            return new ApiResponse(string.Join("\n", errors));
        }
        return new ApiResponse(true, "");
    }

    static void ReplaceDbSet<T>(DbSet<T> oldDbSet, DbSet<T> newDbSet, DbContext db, ref List<string> errors) where T : class
    {
        try
        {
            // Enumerating every row proves the old table is readable, so a damaged table is
            // skipped before any new row is deleted.
            foreach (var _ in oldDbSet) { }
        }
        catch (Exception ex)
        {
            errors.Add($"数据类型为{typeof(T).Name}的用户配置出现错误（旧数据库可能损坏），已跳过：{ex.Message}");
            return;
        }

        try
        {
            // Deletes every current row and inserts every old row, then saves this table on its
            // own.
            newDbSet.RemoveRange(newDbSet);
            newDbSet.AddRange(oldDbSet);
            db.SaveChanges();
        }
        catch (Exception ex)
        {
            errors.Add($"在更新【{typeof(T).Name}】类型的数据时出错，已跳过：{ex.Message}");
            // Drops the failed removals and additions so later SaveChanges calls on newDb do not
            // retry them.
            db.ChangeTracker.Clear();
        }
    }

    static void MergeMyConfigModels(CatiaAiderDataContext oldDb, CatiaAiderDataContext newDb, ref List<string> errors)
    {
        try
        {
            foreach (var _ in oldDb.MyConfigModels) { }
        }
        catch (Exception ex)
        {
            errors.Add($"数据类型为MyConfigModel的用户配置出现错误（旧数据库可能损坏），已跳过：{ex.Message}");
            return;
        }

        try
        {
            foreach (var oldItem in oldDb.MyConfigModels)
            {
                // Only names already present in the new database take the old value; names found
                // only in the old database are ignored and no rows are added.
                var newItem = newDb.MyConfigModels.FirstOrDefault(x => x.PropName == oldItem.PropName);
                if (newItem is not null)
                {
                    newItem.PropValue = oldItem.PropValue;
                }
            }
        }
        catch (Exception ex)
        {
            errors.Add("在更新MyConfigModel数据时出错：" + ex.Message);
        }
    }

    /// <summary>旧库缺少 HoleDimensionTemplateModels 表时跳过。</summary>
    static void ImportHoleDimensionTemplatesIfPresent(CatiaAiderDataContext oldDb, CatiaAiderDataContext newDb, ref List<string> errors)
    {
        try
        {
            // Any() queries the table without loading rows. SQLite reports a missing table as "no
            // such table", which is skipped silently, while other errors are recorded.
            _ = oldDb.HoleDimensionTemplateModels.Any();
        }
        catch (Exception ex) when (ex.Message.Contains("no such table", StringComparison.OrdinalIgnoreCase))
        {
            return;
        }
        catch (Exception ex)
        {
            errors.Add($"数据类型为HoleDimensionTemplateModel的用户配置出现错误（旧数据库可能损坏），已跳过：{ex.Message}");
            return;
        }

        ReplaceDbSet(oldDb.HoleDimensionTemplateModels, newDb.HoleDimensionTemplateModels, newDb, ref errors);
    }
}
