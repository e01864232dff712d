/*
 * Builds paths for a per-day folder inside a fixed folder on the user's desktop and deletes old
 * day folders from it. Root is recomputed from the desktop path on every read, and TodayFolder
 * adds the current local date as yyyy_MM_dd. CleanupExpiredFolders looks only at Root's direct
 * subfolders whose names parse in that exact format and deletes those at least 92 days old.
 * Nothing here creates any folder.
 */
using System.IO;
using System.Diagnostics;

namespace System.Windows.Xaml.Infrastructure;

/// <summary>
/// 桌面临时文件夹统一管理工具。
/// 提供 CYTAREX_catiaaider 主临时文件夹路径，并在应用启动时清理过期的日期子文件夹。
/// </summary>
public static class AppTempFolder
{
    /// <summary>
    /// 主临时文件夹名称
    /// </summary>
    public const string RootName = "CYTAREX_catiaaider";

    /// <summary>
    /// 桌面下主临时文件夹的完整路径。
    /// </summary>
    public static string Root
    {
        get
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), RootName);
            return path;
        }
    }

    /// <summary>
    /// 返回今天日期对应的子文件夹完整路径。
    /// 文件夹命名格式：yyyy_MM_dd（如 2026_06_18）。
    /// </summary>
    public static string TodayFolder()
    {
        var folderName = DateTime.Now.ToString("yyyy_MM_dd");
        var path = Path.Combine(Root, folderName);
        return path;
    }

    /// <summary>
    /// 应用启动时遍历 Root 下所有子文件夹（命名格式 yyyy_MM_dd），
    /// 删除名称日期早于92天（约3个月）的文件夹。
    /// </summary>
    public static void CleanupExpiredFolders()
    {
        if (!Directory.Exists(Root))
            return;

        var expireTimeSpan = TimeSpan.FromDays(92);
        var now = DateTime.Now;

        DirectoryInfo rootDir = new DirectoryInfo(Root);
        foreach (DirectoryInfo dir in rootDir.GetDirectories())
        {
            // 只处理日期命名格式的文件夹（yyyy_MM_dd）
            DateTime folderDate;
            // Names that do not match yyyy_MM_dd exactly, such as "backup", are skipped, so other
            // folders under Root are never touched.
            if (!DateTime.TryParseExact(dir.Name, "yyyy_MM_dd", null, System.Globalization.DateTimeStyles.None, out folderDate))
                continue;

            // The parsed date is midnight, so at 10:00 a folder dated 92 days back is 92 days 10
            // hours old and is deleted, while one dated 91 days back is kept.
            if (now - folderDate >= expireTimeSpan)
            {
                try
                {
                    // This deletes the folder with all its contents; any failure is swallowed and
                    // the loop moves on to the next folder.
                    Directory.Delete(dir.FullName, true);
                    Debug.WriteLine($"txxIVmmNrmnlXhDjHLl: {dir.FullName}");
                }
                catch
                {
                    // 忽略删除失败，避免影响正常启动流程
                }
            }
        }
    }
}
